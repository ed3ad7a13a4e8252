using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    public static class Encryption
    {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 text; null or empty input is returned as it is.
        /// </summary>
        public static string Md5Sum(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            var builder = new StringBuilder();
            foreach (var b in MD5.HashData(Encoding.UTF8.GetBytes(input)))
            {
                builder.Append(b.ToString("x2"));
            }

            return builder.ToString();
        }
    }
}
