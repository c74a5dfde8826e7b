/*
 * SecureCookie is a plain property bag that the SCKE extensions serialize as JSON. States reads
 * two flags from it. Each flag first tries the header form (Read) and, only when that gives false
 * or nothing, the cookie form (Get); a missing value counts as false. Lang and Url use
 * IsSecoundLang to pick the second-language text or an "/En/" prefix.
 */
using System.Web;

namespace System
{
    public class SecureCookie
    {
        public long UserId { get; set; }
        public string Helper { get; set; }
        public bool Mobile { get; set; }
        public bool Lang { get; set; }

        public bool RememberMe { get; set; }
        public string MobileRememberMe { get; set; }
        public string PassRememberMe { get; set; }
    }

    public static class States
    {
        public static bool IsMobile
        {
            get
            {
                var cookie = (new SecureCookie()).Read("states");
                if (cookie == null) { cookie = new SecureCookie(); }
                // Get also falls back to Read, so when no SCKE cookie exists the header is read
                // again.
                if (!cookie.Mobile)
                {
                    cookie = (new SecureCookie()).Get("states");
                }
                if (cookie == null) { cookie = new SecureCookie(); }
                return cookie.Mobile;
            }
        }

        public static string Lang(string text, string secondLanguageText)
        {
            if (IsSecoundLang) {
                // A blank or whitespace second-language text falls back to the first text.
                return string.IsNullOrWhiteSpace(secondLanguageText)? text:secondLanguageText;
            }
            return text;
        }
        public static string Url(string url)
        {
            if (IsSecoundLang)
            {
                // "home" becomes "/En/home".
                return "/En" +"/"+ url;
            }
            return url;
        }
        public static bool IsSecoundLang
        {
            get
            {
                var cookie = (new SecureCookie()).Read("lang");
                if (cookie == null) { cookie = new SecureCookie(); }
                if (!cookie.Lang)
                {
                    cookie = (new SecureCookie()).Get("lang");
                }
                if (cookie == null) { cookie = new SecureCookie(); }
                return cookie.Lang;
            }
        }
    }
}
