/*
 * Encrypts strings for a Java or JavaScript peer with an RSA public key given as hex modulus and
 * exponent. The hex is turned into Base64 inside the XML key format that RSACryptoServiceProvider
 * reads, the key is handed to BouncyCastle, and the Base64 ciphertext is converted back to hex.
 * EncryptUIInputText feeds this path with the key held in Global, and a private-key variant takes
 * a full XML key instead.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MELTATIX.shuitongapp.Utils.BouncyCastleRSAUtils
{
    public class BouncyCastle_RSAHelper
    {
        /// <summary>
        /// Runs the hex-key path once on a fixed test password and a hard-coded key. The ciphertext
        /// is not kept.
        /// </summary>
        public static void TestDecry()
        {
            string pubkey_Modules = "00c743e227b9e90d7449e05b1119f5a4a2c8b0a68018060893073cbed32f2055cb5e25d8d0cd67f2134f520c8fe0d699d5a565582153cf62779210d37719b89a8b5e13ae361489dd1024345ea91d60e8e1b6edbfe20a813114fc2e59a1b35b18db8a3cec467cf46fcd4d3388bab84e9947d9d6a8855dcecb8dc8ee07bda1771dd9";
            string pubkey_Exponent = "010001";
            String userpsw = "YOUR_TEST_PASSWORD";
            BouncyCastle_RSAHelper.EncryptStringForJava(userpsw, pubkey_Modules, pubkey_Exponent, true);
        }


        //建议操作员输入的内容
        public static string EncryptUIInputText(String usercode)
        {
            //倒叙 然后加密
            char[] chars = usercode.ToCharArray();
            // The characters are reversed here. Because isforjs is passed as true, the result goes
            // through RSAStringUtils.ReverseString once more inside EncryptStringForJava.
            Array.Reverse(chars);
            string usercode_r = new string(chars);


            return BouncyCastle_RSAHelper.EncryptStringForJava(usercode_r, Global.java_pubkey_modules, Global.java_pubkey_exponent,true);


        }

        public static string EncryptStringForJava(string usercode, string pubkey_modules,string pubkey_exponent, bool isforjs) 
        {

            //1.转换
            string pubmodules = RSAStringUtils.HexStrToBase64(pubkey_modules);
            string pubexponent= RSAStringUtils.HexStrToBase64(pubkey_exponent);

            // FromXmlString expects Base64 for Modulus and Exponent, which is why the hex inputs
            // are converted first.
            string pubxml  = string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", pubmodules, pubexponent);

            //js中是反序的
            if(isforjs)
            {
                usercode = RSAStringUtils.ReverseString(usercode);

            }

            //3.加密
            String  encrypt_base64= 
                RSAEncryptByPublicKey(pubxml, usercode);

            //4转化成16进制
            String  encrypt_hex = RSAStringUtils.Base64ToHexStr(encrypt_base64);

            return encrypt_hex;
        }
        /// <summary>  
        ///     公钥加密, 给java用  
        /// </summary>   
        public static string RSAEncryptByPublicKey(string xmlPublicKey, string strEncryptString)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlPublicKey);
            // DotNetUtilities turns the .NET key into BouncyCastle key parameters, so the
            // BouncyCastle cipher below can use it.
            RsaKeyParameters publicKey = (RsaKeyParameters)DotNetUtilities.GetRsaPublicKey(rsa);

            IBufferedCipher c = CipherUtilities.GetCipher("RSA");
            c.Init(true, publicKey);
            var DataToEncrypt = Encoding.UTF8.GetBytes(strEncryptString);//获取字节  
            // The whole UTF-8 input goes through a single DoFinal, so it has to fit in one RSA
            // block of this key. Longer strings make the cipher throw.
            byte[] outBytes = c.DoFinal(DataToEncrypt);//加密  
            string strBase64 = Convert.ToBase64String(outBytes);

            return strBase64;
        }  
        /// <summary>  
        ///     私钥加密  
        /// </summary>  
        public static string RSAEncryptByPrivateKey(string xmlPrivateKey, string strEncryptString)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(xmlPrivateKey);
            // GetKeyPair needs the private parameters in the XML, so a public-only key cannot be
            // used here. Encryption is done with the private half.
            AsymmetricCipherKeyPair kp = DotNetUtilities.GetKeyPair(rsa);

            IBufferedCipher c = CipherUtilities.GetCipher("RSA");

            c.Init(true, kp.Private);
            var DataToEncrypt = Encoding.UTF8.GetBytes(strEncryptString);//获取字节  
            byte[] outBytes = c.DoFinal(DataToEncrypt);//加密  
            string strBase64 = Convert.ToBase64String(outBytes);

            return strBase64;
        }

    }
}
