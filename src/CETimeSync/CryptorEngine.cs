using System;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace CETimeSync
{
    public class CryptorEngine
    {
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray = default(byte[]);
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            String decrypted = "ENCRYPTION_KEY_PLACEHOLDER";
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.UTF8Encoding.UTF8.GetBytes(decrypted));
                hashmd5.Clear();
            }
            else
            {
                keyArray = System.Text.UTF8Encoding.UTF8.GetBytes(decrypted);
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            ICryptoTransform tdesEncrypt = tdes.CreateEncryptor();
            byte[] resultArray = tdesEncrypt.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
    }
}
