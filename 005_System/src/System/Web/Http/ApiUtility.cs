/*
 * Guards requests with shared keys tied to time buckets. CheckSecurity reloads the two configured
 * secrets and then takes one of two paths. A request carrying the propskey cookie is checked
 * against a URL-encoded key on a one-day window, and its referrer origin must be on a fixed list
 * or the request must be local. Any other request must send a SecurityKey header, which is checked
 * against a key on a 6000-second window. TimeCreditKey builds each key as two hashed halves joined
 * by '&', one for the current bucket and one for the next, and CheckKey accepts a drift of one
 * bucket either way.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using Newtonsoft.Json;
using Prop.Foundation.Keys;

namespace System.Web.Http
{
    public static class ApiUtility
    {

        /// <summary>
        /// Secret mixed into the header key, together with the Ut.Host value.
        /// </summary>
        public static string Key { get; set; }

        public static string CKey { get; set; }

        /// <summary>
        /// Passes the message and any exception to Logs.Error, then throws a new Exception that
        /// carries only the message.
        /// </summary>
        public static void ThrowEx(string message, Exception ex = null)
        {
            System.Logs.Error(ex, message);
            throw new Exception(message);
        }

        /// <summary>
        /// Created once when the class initializes, so a missing setting yields a random value that
        /// changes on every restart.
        /// </summary>
        static readonly string unsetKey = Guid.NewGuid().ToString();

        // appSettings["ApiKey"] and ["ApiCKey"]: the keys of the SecurityKey header and the propskey cookie. Unset, no key matches.
        public static void PrepareSecurity()
        {
            Key = System.Configuration.ConfigurationManager.AppSettings["ApiKey"] ?? unsetKey;
            CKey = System.Configuration.ConfigurationManager.AppSettings["ApiCKey"] ?? unsetKey;
        }

        public static bool CheckSecurity()
        {
            // Secrets are reread from appSettings on each call, so a changed setting applies at
            // the next check.
            ApiUtility.PrepareSecurity();
              
            #region Server Security
            if (HttpContext.Current == null)
            {
                ThrowEx("Not Normal Bridge.");
                return false;
            }
            #endregion
            #region Client Side Security
            if (HttpContext.Current.Request.Cookies.Get("propskey") != null)
            {
                // Compares against a key built from CKey on an 86400-second window; passing true
                // makes CheckKey URL-decode both strings, which undoes the encoding applied by
                // GenerateCKey.
                var ss = TimeCreditKey.CheckKey(HttpContext.Current.Request.Cookies.Get("propskey").Value, TimeCreditKey.GenerateCKey(CKey), true);
                if (!ss)
                {
                    ThrowEx("{\"message\":\"Not Safe Bridge.\"}", null);

                    return false;
                }
                else
                {
                    // Only the referrer's scheme and host, without port or path, are compared. A
                    // missing referrer fails even for a local request, because the null test is
                    // combined with AND ahead of the IsLocal alternative.
                    ss =
                            HttpContext.Current.Request.UrlReferrer != null
                                &&
                                (
                                    (
                                             HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://192.168.1.17"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://192.168.1.120"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://www.partner-site.example"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://203.0.113.218"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://203.0.113.45"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://203.0.113.44"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://203.0.113.248"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://203.0.113.137"
                                          || HttpContext.Current.Request.UrlReferrer.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped) == "http://partner-site.example"
                                    )
                                    || HttpContext.Current.Request.IsLocal
                                );
                    if (!ss)
                    {
                        ThrowEx("{\"message\":\"Not Allowed Bridge for " + (HttpContext.Current.Request.UrlReferrer != null ? HttpContext.Current.Request.UrlReferrer.AbsolutePath : "") + ".\" }", null);

                        return false;
                    }
                    else
                    {

                        return true;
                    }

                }
            } 
            #endregion
            else
            {
                #region System
                // A header without '&' cannot hold two key halves, so it is rejected before
                // CheckKey splits it.
                if (
                    HttpContext.Current.Request.Headers["SecurityKey"] == null
                    || !HttpContext.Current.Request.Headers["SecurityKey"].Contains("&")
                 )
                {
                    ThrowEx("Not Normal Tunnel.");
                    return false;
                }
                else
                {
                    // Uses GenerateKey's default 6000-second window; false leaves the header text
                    // undecoded.
                    var ss = TimeCreditKey.CheckKey(
                        HttpContext.Current.Request.Headers["SecurityKey"],
                        TimeCreditKey.GenerateKey(System.Ut.Host(),Key),
                        false
                    );

                    if (!ss)
                    {
                        // The message embeds a ClientServerIntegration snapshot: the server's
                        // current ticks and the Ut.Host value.
                        ThrowEx(
                            "{\"message\":\"Not Safe Tunnel.\""
                            + ",\"Integration\":"+new ClientServerIntegration().ToString()
                            + "}"
                        );
                        return false;
                    }
                    else
                        return true;
                }
            }

            #endregion
        }
    }
    /// <summary>
    /// Captures its values at construction; ToString writes them as a JSON object whose time field
    /// is the tick count as a string.
    /// </summary>
    public class ClientServerIntegration
    {
        public DateTime ServerLiveTime { get; set; }
        public string ClientId { get; set; }

        public ClientServerIntegration()
        {
            ServerLiveTime = DateTime.Now;
            ClientId = Ut.Host();
        }
        public override string ToString()
        {
            return "{\"time\":\"" + ServerLiveTime.Ticks + "\",\"ip\":\"" + ClientId + "\"}";
        }
    }
    public class Nan
    {
        public string Value { get; set; }
    }
}

namespace Prop.Foundation.Keys
{
    public static class TimeCreditKey
    {
        /// <summary>
        /// Returns which sec-long bucket holds now, shifted by ms seconds. end minus start is sec ×
        /// 10^7 ticks, so with sec = 6000 the divisor is 6 × 10^10 and the result is
        /// floor(start.Ticks / 6 × 10^10).
        /// </summary>
        public static string GenerateKeyTimeCreditLevel1(int sec, long ms = 0)
        {
            var start = DateTime.Now.AddSeconds(ms);
            var end = start.AddSeconds(sec);
            var ctrl = end.AddSeconds(sec);
            return (Math.Floor((double)start.Ticks / (double)(end.Ticks - start.Ticks))).ToString();
        }
        /// <summary>
        /// Divides end's ticks instead of start's, so the result is normally the level 1 bucket
        /// plus one; for example, bucket 105 gives 106.
        /// </summary>
        public static string GenerateKeyTimeCreditLevel2(int sec, long ms = 0)
        {
            var start = DateTime.Now.AddSeconds(ms);
            var end = start.AddSeconds(sec);
            var ctrl = end.AddSeconds(sec);
            return (Math.Floor((double)end.Ticks / (double)(ctrl.Ticks - end.Ticks))).ToString();
        }

        /// <summary>
        /// Shifts each char code by one: even codes go up and odd codes go down, so "ab" (97, 98)
        /// becomes "`c" (96, 99). An apostrophe (39) maps to '&amp;' (38), so every '&amp;' is then
        /// stripped, leaving GenerateKey's separator as the only one. Convert.ToByte throws
        /// OverflowException for chars above 255.
        /// </summary>
        public static string HashKey(string s)
        {
            return String.Join(String.Empty, s.ToList().Select(x => Convert.ToByte(x) % 2 == 0 ? Convert.ToChar(Convert.ToByte(x) + 1).ToString() : Convert.ToChar(Convert.ToByte(x) - 1).ToString()).ToArray()).Replace("&", "");
        }
        /// <summary>
        /// Joins two hashes of clientId + key + bucket number, the first for the current bucket and
        /// the second for the next.
        /// </summary>
        public static string GenerateKey(string clientId,string key, int sec=6000,long timemg=0)
        {
            return HashKey(clientId + key + GenerateKeyTimeCreditLevel1(sec,timemg)) + "&" + HashKey(clientId + key + GenerateKeyTimeCreditLevel2(sec,timemg));

           
        }
        /// <summary>
        /// Uses a one-day window and URL-encodes the result so it can be compared with a cookie
        /// value.
        /// </summary>
        public static string GenerateCKey(string key)
        {
            return HttpUtility.UrlEncode(GenerateKey(System.Ut.Host(), key,86400,0));
             
        }

        /// <summary>
        /// key2 must contain '&amp;' because s2[1] is read unguarded; GenerateKey always supplies
        /// it. Trace with server buckets 105&amp;106: a key from bucket 104 is 104&amp;105 and
        /// passes via s1[1] == s2[0], and a key from 106 is 106&amp;107 and passes via s1[0] ==
        /// s2[1]. A key two buckets off fails.
        /// </summary>
        public static bool CheckKey(string key1, string key2, bool hde = false)
        {

            if (hde)
            {
                key1 = HttpUtility.UrlDecode(key1);
                key2 = HttpUtility.UrlDecode(key2);
            }
            var s1 = key1.Split('&');
            var s2 = key2.Split('&');
            return (s1[0] == s2[0] || s1[0] == s2[1] || s1.Length > 1 && s1[1] == s2[0]   );
        }
    }
}
