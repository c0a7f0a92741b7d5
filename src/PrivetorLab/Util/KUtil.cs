using System.Security.Cryptography;
using System.Text;

namespace PrivetorLab.Util
{
    /// <summary>
    /// Hashes for the account and help-centre requests.
    /// </summary>
    public static class KUtil
    {
        /// <summary>
        /// The MD5 of the UTF-8 text, as 32 lower-case hex digits.
        /// </summary>
        public static string getMD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
