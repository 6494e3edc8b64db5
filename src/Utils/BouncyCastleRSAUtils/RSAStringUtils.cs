using System;
using Org.BouncyCastle.Utilities.Encoders;

namespace MELTATIX.shuitongapp.Utils.BouncyCastleRSAUtils
{
    public static class RSAStringUtils
    {
        public static string HexStrToBase64(string hex)
        {
            // Output from Hex.ToHexString is lowercase.
            return Convert.ToBase64String(Hex.Decode(hex));
        }

        public static string Base64ToHexStr(string base64)
        {
            return Hex.ToHexString(Convert.FromBase64String(base64));
        }

        public static string ReverseString(string str)
        {
            // Reverses UTF-16 code units, so surrogate pairs are split.
            char[] chars = str.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
    }
}
