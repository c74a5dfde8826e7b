using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace System
{
    public static class Ut
    {
        static readonly string unsetSPKey = Guid.NewGuid().ToString();

        /// <summary>
        /// The caller's address, which keys and logins are tied to.
        /// </summary>
        public static string Host()
        {
            return HttpContext.Current.Request.UserHostAddress;
        }

        /// <summary>
        /// The MD5 of the input's UTF-8 bytes as lower-case hex (as the stored "!hash" passwords have it).
        /// </summary>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            var sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
                sBuilder.Append(data[i].ToString("x2"));
            return sBuilder.ToString();
        }

        /// <summary>
        /// appSettings["SPKey"]: the key an XObjs search must give to read UserPass. Unset, no key matches.
        /// </summary>
        public static string SPKey
        {
            get
            {
                var key = ConfigurationManager.AppSettings["SPKey"];
                return string.IsNullOrEmpty(key) ? unsetSPKey : key;
            }
        }
    }
}
