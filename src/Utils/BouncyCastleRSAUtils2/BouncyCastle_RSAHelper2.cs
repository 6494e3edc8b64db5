/*
 * Encrypts and decrypts text of any length with RSA PKCS#1 keys read from PEM files in the working
 * directory, by splitting the text into chunks. EncryptRSA Base64-encodes the UTF-8 text, cuts it
 * into 117-character pieces, encrypts each with PublicKey.pem and joins the Base64 ciphertexts.
 * DecryptRSA cuts its input at 172 characters, decrypts each piece with PrivateKey.pem unlocked by
 * the text of Password.pem, and undoes the Base64. Failures are shown in a message box rather than
 * thrown.
 */
using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;

namespace MELTATIX.shuitongapp.Utils.BouncyCastleRSAUtils2
{
    /// <summary>
    /// Supplies the PEM passphrase to PemReader. It stores its own copy of the characters and hands
    /// out a fresh copy on each call, so neither the caller's array nor the reader's can change the
    /// stored one.
    /// </summary>
    public class Password : IPasswordFinder
    {
        private char[] password;
        public Password(char[] word)
        {
            this.password = (char[])word.Clone();
        }
        public char[] GetPassword()
        {
            return (char[])password.Clone();
        }
    }


    public class BouncyCastle_RSAHelper2
    {
        
        public static string EncryptRSA(string text)
        {
            string return_data = "";
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    string publicKey = "PublicKey.pem";
                    text = System.Convert.ToBase64String(System.Text.Encoding.GetEncoding("utf-8").GetBytes(text));
                    text = text.Replace("\r", "").Replace("\n", "");
                    int len = 117;
                    // Rounds the piece count up. For example, 250 Base64 characters give 250/117 =
                    // 2; since 2*117 is not 250, n becomes 3, with pieces of 117, 117 and 16
                    // characters.
                    int n = text.Length / len;
                    if (n * len != text.Length) n++;
                    for (int i = 0; i < n; i++)
                    {
                        string sub_text = "";

                        if (i < n - 1)
                        {
                            sub_text = text.Substring(i * len, len);
                        }
                        else
                        {
                            sub_text = text.Substring(i * len);
                        }
                        // Base64 text is ASCII, so each piece is at most 117 bytes before
                        // encryption. If Encrypt fails it returns null, ToBase64String then
                        // throws, and the outer catch returns only the pieces joined so far.
                        sub_text = System.Convert.ToBase64String(Encrypt(System.Text.Encoding.GetEncoding("utf-8").GetBytes(sub_text), publicKey));
                        sub_text = sub_text.Replace("\r", "").Replace("\n", "");
                        return_data += sub_text;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return return_data;
        }


        public static string DecryptRSA(string text)
        {
            string return_data = "";
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    string password = "Password.pem";
                    string privateKey = "PrivateKey.pem";
                    // The split only lines up if every encrypted piece from EncryptRSA came out as
                    // exactly 172 Base64 characters. Otherwise the pieces straddle chunk
                    // boundaries and decryption fails.
                    int len = 172;
                    int n = text.Length / len;
                    if (n * len != text.Length) n++;
                    for (int i = 0; i < n; i++)
                    {
                        string sub_text = "";

                        if (i < n - 1)
                        {
                            sub_text = text.Substring(i * len, len);
                        }
                        else
                        {
                            sub_text = text.Substring(i * len);
                        }
                        // decode64 only inserts line breaks every 64 characters.
                        // Convert.FromBase64String skips whitespace, so the piece still decodes.
                        sub_text = decode64(sub_text);
                        sub_text = System.Text.Encoding.UTF8.GetString(Decrypt(System.Convert.FromBase64String(sub_text), privateKey, password));
                        return_data += sub_text;
                    }
                    // The joined plaintext is the Base64 produced at the start of EncryptRSA, so
                    // it is decoded once more to get the original UTF-8 text.
                    return_data = decode64(return_data);
                    return_data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(return_data));
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return return_data;
        }

        private static byte[] Encrypt(byte[] DataToEncrypt, string publicKey)
        {
            try
            {
                PemReader reader = new PemReader(new StreamReader(publicKey));
                Object pemObject = reader.ReadObject();
                AsymmetricKeyParameter rkp = (AsymmetricKeyParameter)pemObject;

                IBufferedCipher c = CipherUtilities.GetCipher("RSA/ECB/PKCS1Padding");
                c.Init(true, rkp);
                byte[] outBytes = c.DoFinal(DataToEncrypt);
                return outBytes;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return null;
        }

        private static byte[] Decrypt(byte[] input, string privateKey, string password)
        {
            try
            {
                // The whole content of Password.pem, including any trailing newline, becomes the
                // passphrase.
                PemReader pr = new PemReader(new StreamReader(privateKey), new Password(new StreamReader(password).ReadToEnd().ToCharArray()));
                Object pemObject = pr.ReadObject();
                AsymmetricKeyParameter rkp = (AsymmetricKeyParameter)pemObject;
                IBufferedCipher c = CipherUtilities.GetCipher("RSA/ECB/PKCS1Padding");
                c.Init(false, rkp);
                byte[] outBytes = c.DoFinal(input);
                return outBytes;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Breaks text into lines of 64 characters joined by CRLF, with no break after the last
        /// line. For example, 150 characters give lines of 64, 64 and 22. Null or empty input
        /// returns an empty string.
        /// </summary>
        public static string decode64(string text)
        {
            string return_data = "";
            try
            {
                text = string.IsNullOrEmpty(text) ? "" : text;
                int len = 64;
                int n = text.Length / len;
                if (n * len != text.Length) n++;
                for (int i = 0; i < n; i++)
                {
                    string sub_text = "";

                    if (i < n - 1)
                    {
                        sub_text = text.Substring(i * len, len);
                        return_data = return_data + sub_text + "\r\n";
                    }
                    else
                    {
                        sub_text = text.Substring(i * len);
                        return_data += sub_text;
                    }
                }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return return_data;
        }
        
    }


}
