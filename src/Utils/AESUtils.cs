/*
 * Encrypts bytes into hex text and decrypts hex text back into a UTF-8 string with AES in CBC mode
 * and PKCS7 padding, using a key and IV held in static fields. updateByUser derives both from an
 * MD5 hash of a string, so it has to run before Encrypt and Decrypt for both sides to use the same
 * key.
 */
using Org.BouncyCastle.Utilities.Encoders;
using System;
using System.Security.Cryptography;
using System.Text;

namespace MELTATIX.shuitongapp.Utils
{
    class AESUtils
    {
        private static int keySize = 16; // 128/8

        /// <summary>
        /// Replaced as a whole by updateByUser with the 16-byte MD5 hash, so Encrypt and Decrypt
        /// use whatever key was set last.
        /// </summary>
        private static byte[] keys = new byte[keySize]; 
        
        private static byte[] iv = new byte[keySize];

        public static string Encrypt(byte[] toEncryptArray)
        {
            byte[] key = keys;
            byte[] ivs = iv;

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.BlockSize = 128;
            rDel.KeySize = 256;
            rDel.FeedbackSize = 128;
            rDel.Padding = PaddingMode.PKCS7;

            rDel.Key = key;
            rDel.IV = ivs;
            rDel.Mode = CipherMode.CBC;
            ICryptoTransform cTransform = rDel.CreateEncryptor();

            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(Hex.Encode(resultArray));
        }

        public static string Decrypt(string toDecrypt)
        {
            byte[] key = keys;
            byte[] ivs = iv;

            // Expects the hex text that Encrypt produces. The block size is left at the
            // RijndaelManaged default of 128 bits, which matches the block size Encrypt sets
            // explicitly.
            byte[] toEncryptArray = Hex.Decode(toDecrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.IV = ivs;
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateDecryptor();

            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray,0, resultArray.Length);
        }

        public static void updateByUser(string str)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                MD5 mD5 = new MD5CryptoServiceProvider();
                byte[] hashALL = mD5.ComputeHash(bytes);

                // The IV is written in place as the same hash reversed. For example, hash byte 0
                // lands in iv[15] and hash byte 15 lands in iv[0].
                keys = hashALL;//把hash的16位 作为keys
                for (int i = 0; i < keySize; i++)
                {
                    iv[keySize - i - 1] = hashALL[i];//把hash的16位 反序作为 向量
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("出错:" + e.Message);
            }
        }

    }
}
