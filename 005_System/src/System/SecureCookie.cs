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
                var ssck = (new SecureCookie()).Read("states");
                if (ssck == null) { ssck = new SecureCookie(); }
                if (!ssck.Mobile)
                {
                    ssck = (new SecureCookie()).Get("states");
                }
                if (ssck == null) { ssck = new SecureCookie(); }
                return ssck.Mobile;
            }
        }

        public static string Lang(string p1, string p2)
        {
            if (IsSecoundLang) {
                return string.IsNullOrWhiteSpace(p2)? p1:p2;
            }
            return p1;
        }
        public static string Url(string url)
        {
            if (IsSecoundLang)
            {
                return "/En" +"/"+ url;
            }
            return url;
        }
        public static bool IsSecoundLang
        {
            get
            {
                var ssck = (new SecureCookie()).Read("lang");
                if (ssck == null) { ssck = new SecureCookie(); }
                if (!ssck.Lang)
                {
                    ssck = (new SecureCookie()).Get("lang");
                }
                if (ssck == null) { ssck = new SecureCookie(); }
                return ssck.Lang;
            }
        }
    }
}
