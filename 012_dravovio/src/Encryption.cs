namespace dravovio
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    class Encryption
    {
        public static string EncryptString(string data)
        {
            MemoryStream ms = new MemoryStream();

            // encrypt using AES
            RijndaelManaged RMCrypto = new System.Security.Cryptography.RijndaelManaged();
            RMCrypto.Padding = PaddingMode.ISO10126;
            RMCrypto.Mode = CipherMode.CBC;

            byte[] key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] iv = new byte[] { 0x01, 0x02, 0x07, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x10, 0x15, 0x12, 0x13, 0x14, 0x15, 0x16 };

            UnicodeEncoding uE = new UnicodeEncoding();
            byte[] dataclear = uE.GetBytes(data);
            CryptoStream cs = new CryptoStream(ms, RMCrypto.CreateEncryptor(key, iv), CryptoStreamMode.Write);
            cs.Write(dataclear, 0, dataclear.Length);
            cs.Close();
            ms.Close();

            RMCrypto.Clear();
            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
