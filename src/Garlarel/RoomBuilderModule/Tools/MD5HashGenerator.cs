/*
 * Returns the MD5 digest of bytes or of a string as lowercase hex. GetMd5HashBytes gives two
 * digits per byte, 32 characters in all. GetMd5HashANSI hashes the string's UTF-8 bytes and strips
 * each byte's leading zero, so its result can be shorter.
 */
using System.Security.Cryptography;
using System.Text;

namespace Garlarel.RoomBuilderModule.Tools
{
    public static class MD5HashGenerator
    {
        public static string GetMd5HashBytes(byte[] bytes)
        {
            MD5 md5 = MD5.Create();
            byte[] data = md5.ComputeHash(bytes);

            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }

        public static string GetMd5HashANSI(string input)
        {
            MD5 md5 = MD5.Create();
            Encoding enc = Encoding.UTF8;
            byte[] data = md5.ComputeHash(enc.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                string result = data[i].ToString("x2");
                // Example: byte 0x0a gives "a" and 0x00 gives "0", while 0xa0 stays "a0".
                result = CleanFromZerosAtStart(result);
                sBuilder.Append(result);
            }

            return sBuilder.ToString();
        }

        private static string CleanFromZerosAtStart(string value)
        {
            // The recursion drops leading zeros but always keeps one character, so "00" ends as
            // "0".
            if (value.Length == 1)
            {
                return value;
            }
            else if (value[0] == '0')
            {
                return CleanFromZerosAtStart(value.Remove(0, 1));
            }
            else
            {
                return value;
            }
        }
    }
}
