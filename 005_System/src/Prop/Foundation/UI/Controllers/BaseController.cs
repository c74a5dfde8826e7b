/*
 * Routes a request by splitting its path into up to six segments and turning the host name into a
 * site area, then returns a partial view holding the rebuilt URL. The constructor runs first: it
 * may redirect to "/en", writes a mobile flag to the "states" cookie, and sets Area from the host
 * by matching it against the DomainsList names. Each action (Single to Sixfold) then fills the
 * shared route properties, writes the "lang" cookie and calls GetUrl, which reads those
 * properties. A segment equal to "en" marks the second language and is not kept as a parameter.
 * GetServerContent passes the current request on to another URL with header and cookie handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Web;
using System.Web.Mvc;
using System.Drawing;
using System.Net.NetworkInformation;
using System.IO;
using System.Net.Http;
using System.Drawing.Imaging;
using System.Net;
using System.Timers;
using System.Web.Http;
using System.Web.Http.Cors;

namespace Prop.Foundation.UI.Controllers
{
    /// <summary>
    /// Each controller instance holds one request's route pieces (Area, Controller, Action,
    /// Parameter1-3, PostFix), and every action only fills these before GetUrl builds the result
    /// from them.
    /// </summary>
    public class BaseController : SecureController
    {
        /// <summary>
        /// Area values are the domain codes divided by 100, so adding a site means keeping the two
        /// enums' numbers in step.
        /// </summary>
        public enum AreaList
        {
            Calteno = 2,
            Bomb = 26,
            Quavatix = 3,
            Helix = 4,
            Blog = 5,
            Evdefen = 6,
            Pelnoto = 7,
            Dortavio = 8,
            Lorlevel = 9,
            Ralvito = 21,
            RalvitoGroup = 31,
            RalvitoStore = 32,
            ASME = 22,
            DradaLio = 23,
            Meldabex = 25,
            /// <summary>
            /// GB has the same value as Meldabex, so the two names are aliases of one number.
            /// </summary>
            GB = 25
        }
        /// <summary>
        /// Member names are host names with dots turned into underscores; several names share a
        /// value, and a value divided by 100 and truncated gives the AreaList value.
        /// </summary>
        public enum DomainsList
        {
            calteno_ir = 200,
            www_calteno_ir = 201,

            pub_calteno_ir = 401,
            quavatix_space = 300,
            www_quavatix_space = 301,
            pub_quavatix_space = 402,
            helix_space = 400,
            www_helix_space = 401,
            pub_helix_space = 403,

            www_lannotra_com = 500,
            beta_lannotra_com = 500,
            beta_calteno_ir = 500,
            istar_lannotra_com = 501,
            modamstudio_com = 2100,
            istar_modamstudio_com = 2101,
            www_modamstudio_com = 2101,
            beta_ralvito_cc = 2101,
            istar_modamstudio_ir = 2101,
            www_modamstudio_ir = 2101,
            beta_modamstudio_ir = 2103,
            beta_modamstudio_com = 2103,
            modamstudio_ir = 2101,

            www_modamgroup_com = 3100,
            modamgroup_com = 3100,
            istar_modamgroup_com = 3100,
            www_ralvito_cc = 3100,
            ralvito_cc = 3100,
            istar_ralvito_cc = 3100,



            www_modamconceptstore_com = 3200,
            modamconceptstore_com = 3200,
            istar_modamconceptstore_com = 3200,



            www_pelnoto_com = 700,
            istar_pelnoto_com = 701,

            www_dortavio_ir = 800,
            dortavio_ir = 802,
            istar_dortavio_ir = 801,

            www_priterio_ir = 800,
            priterio_ir = 802,
            istar_priterio_ir = 801,

            asme_welvevo_me = 2201,
            bomb_welvevo_me = 2601,
            /// <summary>
            /// The "ip" prefix exists because an enum name cannot start with a digit; the
            /// constructor adds the same prefix to matching hosts.
            /// </summary>
            ip168_1_222 = 3200,
            /// <summary>
            /// "_u_" is replaced by "-" when the name list is built, so this entry matches a host
            /// name that contains a hyphen.
            /// </summary>
            meldabex_u_studio_com = 2500,

            www_meldabex_u_studio_com = 2500,
            www_talbevex_com = 2300,
            talbevex_com = 2300,
            /// <summary>
            /// 10100 / 100 gives 101, which has no AreaList member, so a localhost request gets
            /// Area "101".
            /// </summary>
            localhost = 10100,


        }
        /// <summary>
        /// A final path segment equal to this term (compared lower-cased) switches the request to
        /// the second language.
        /// </summary>
        public string SecondLanguageTerm = "en";
        public bool SecondLanguage { get; set; }

        public string Area { get; set; }
        public string Controller { get; set; }
        public string Action { get; set; }
        public string Parameter1 { get; set; }
        public string Parameter3 { get; set; }
        public string Parameter2 { get; set; }

        /// <summary>
        /// Holds the raw query string without its '?', re-added to the end of the URL GetUrl
        /// builds.
        /// </summary>
        public string PostFix { get; set; }

        /// <summary>
        /// Static, so these name lists are built once and shared by all requests.
        /// </summary>
        public static List<string> Areas { get; set; }
        public static List<string> Domains { get; set; }

        /// <summary>
        /// The user agent is lower-cased before the lookups so the match ignores case; a missing
        /// user agent becomes an empty string and gives false.
        /// </summary>
        public bool IsMobile()
        {
            string userAgent = (System.Web.HttpContext.Current.Request.UserAgent ?? "").ToLower();
            if (userAgent.IndexOf("android") > 0 ||
                userAgent.IndexOf("webos") > 0 ||
                userAgent.IndexOf("iphone") > 0 ||
                userAgent.IndexOf("ipad") > 0 ||
                userAgent.IndexOf("ipod") > 0 ||
                userAgent.IndexOf("blackberry") > 0
                || userAgent.IndexOf("windows phone") > 0
                )

                return true;
            else
                return false;
        }



        /// <summary>
        /// base(false) turns off the Security header check in SecureController for this controller.
        /// </summary>
        public BaseController()
            : base(false)
        {

            // The redirect is skipped for URLs containing "submit", for requests that have a
            // referrer, and for URLs already ending in "/en".
            if (System.Web.HttpContext.Current.Request.Url.ToString().IndexOf("submit") == -1 && System.Web.HttpContext.Current.Request.UrlReferrer == null && (!System.Web.HttpContext.Current.Request.Url.OriginalString.ToLower().EndsWith("/en")))
            {
                System.Web.HttpContext.Current.Response.Redirect("/en".Replace("//", "/"));
            }

            // The "states" cookie is read, or created when absent, and written back so the Mobile
            // flag is refreshed on every request.
            if (IsMobile())
            {
                SecureCookie states = new SecureCookie().Read("states");
                if (states == null) states = new SecureCookie();
                states.Mobile = true;
                states.Create("states");
            }
            else
            {
                SecureCookie states = new SecureCookie().Read("states");
                if (states == null) states = new SecureCookie();
                states.Mobile = false;
                states.Create("states");
            }
            // Opens the "Default" profile that each action adds a point to through
            // Profiler.SetPoint.
            Profiler.Begin("Default");


            // Both lists are filled together, so checking Areas alone is enough.
            if (Areas == null)
            {
                Domains = Enum.GetNames(typeof(DomainsList)).Select(x => x.Replace("_u_", "-")).ToList();
                Areas = Enum.GetNames(typeof(AreaList)).ToList();
            }
            var hostParts = System.Web.HttpContext.Current.Request.Url.Host.ToLower().Split('.');
            var currentDomain = "localhost";
            if (hostParts.Length > 1)
            {
                currentDomain = (hostParts.Length > 2 ? hostParts[hostParts.Length - 3] + "_" : "") + hostParts[hostParts.Length - 2] + "_" + hostParts[hostParts.Length - 1];
            }
            if (currentDomain.StartsWith("168_1")) currentDomain = "ip" + currentDomain;
            if (currentDomain.StartsWith("88_152")) currentDomain = "ip" + currentDomain;
            if (currentDomain.StartsWith("44_248")) currentDomain = "ip" + currentDomain;
            if (currentDomain.StartsWith("4-57")) currentDomain = "ip" + currentDomain;
            // A bare "lannotra.com" host maps to "istar_lannotra_com".
            if (currentDomain.StartsWith("lannotra")) currentDomain = "istar_" + currentDomain;

            // Only the text after the first '?' is kept.
            if (System.Web.HttpContext.Current.Request.Url.ToString().Contains("?")) PostFix = System.Web.HttpContext.Current.Request.Url.ToString().Split('?')[1];

            // When the host key matches no name, Area stays null and GetUrl builds its URL with an
            // empty area segment.
            var areaAssign = Domains.Where(x => x == currentDomain).ToList();
            if (areaAssign.Count > 0)
            {
                // The name is parsed back to its DomainsList value and divided by 100, e.g.
                // "www_calteno_ir" is 201, 201 / 100 = 2.01, truncated to 2, which is Calteno.
                Area = ((AreaList)(int)((int)(DomainsList)Enum.Parse(typeof(DomainsList), areaAssign.FirstOrDefault()) / 100d)).ToString();

            }
        }



        /// <summary>
        /// Handles one path segment: "captcha" returns an image, "signup" routes to the mobile
        /// login, "en" picks the second language, and anything else becomes the controller name.
        /// </summary>
        public ActionResult Single(string id)
        {
            Profiler.SetPoint("Default", "Single", true);
            // The id is compared lower-cased, so "Captcha" and "CAPTCHA" also match.
            if (id != null && id.ToLower() == "captcha")
            {
                var random = new Random((int)DateTime.Now.Ticks);
                // Next's upper bound is excluded, so the first addend is 10 to 98 and the second 0
                // to 8.
                int addend1 = random.Next(10, 99);
                int addend2 = random.Next(0, 9);
                var code = string.Format("{0} + {1} = ?", addend1, addend2);
                // The answer is kept only in the "CaptchaCode" cookie, e.g. 42 + 7 stores "49".
                var cookie = new SecureCookie() { Helper = (addend1 + addend2).ToString() };
                cookie.Create("CaptchaCode");
                FileContentResult image = null;

                MemoryStream ms = new MemoryStream();
                // 130 by 30 pixels; the ellipse positions below use these same limits.
                Bitmap bitmap = new Bitmap(130, 30);

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.FillRectangle(Brushes.White, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    Pen pen = new Pen(Color.Yellow);
                    // Runs for i = 1 and 2, drawing two random ellipses behind the text.
                    for (int i = 1; i < 3; i++)
                    {
                        pen.Color = Color.FromArgb(random.Next(0, 255), random.Next(0, 255), random.Next(0, 255));
                        int r = random.Next(0, 43); int x = random.Next(0, 130); int y = random.Next(0, 30);

                        // Each ellipse is r by r in size with its corner shifted by r up and to
                        // the left of the random point.
                        g.DrawEllipse(pen, x - r, y - r, r, r);
                    }
                    g.DrawString(code, new Font("Tahoma", 15), Brushes.Gray, 2, 3);



                    // The JPEG is written inside the using block, while the Graphics object is
                    // still open.
                    bitmap.Save(ms, ImageFormat.Jpeg);

                    image = File(ms.GetBuffer(), "image/Jpeg");
                }


                return image;

            }
            else if (id != null && id.ToLower() == "signup")
            {

                // These values fall through to GetUrl(false) at the end of the method.
                Parameter1 = "";
                Action = "loginMobile";
                Controller = "Login";
                Area = "Lorvebex";
            }
            else
                if (!string.IsNullOrEmpty(id) && id.ToLower() == SecondLanguageTerm)
                {
                    // Controller is fixed to "dashboard" here, since the only segment was the
                    // language term.
                    SecondLanguage = true;
                    Controller = "dashboard";

                    var cookie = new SecureCookie().Read("lang");
                    if (cookie == null)
                        cookie = new SecureCookie();
                    cookie.Lang = true;
                    cookie.Create("lang");

                    return GetUrl();
                }
            else
            {
                // Any other id, null included, resets the language cookie to false.
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = false;
                cookie.Create("lang");

                // GetUrl(true) skips the SecondLanguage request item, which is set only for the
                // "en" routes.
                Controller = id;
                return GetUrl(true);
            }
            return GetUrl(false);
        }

        /// <summary>
        /// For two segments, a second segment of "en" keeps only the first as controller; otherwise
        /// they are controller and action.
        /// </summary>
        public ActionResult Double(string a, string id)
        {

            Profiler.SetPoint("Default", "Double", true);
            if ((!string.IsNullOrEmpty(id) && id.ToLower() == SecondLanguageTerm))
            {
                SecondLanguage = true;
                Controller = a;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = true;
                cookie.Create("lang");

                return GetUrl();
            }
            else
            {
                Controller = a;
                Action = id;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = false;
                cookie.Create("lang");

                return GetUrl(true);
            }
        }

        /// <summary>
        /// For three segments the last one is either the language term or Parameter1.
        /// </summary>
        public ActionResult Treble(string c, string a, string id)
        {
            Profiler.SetPoint("Default", "Treble", true);
            if (!string.IsNullOrEmpty(id) && id.ToLower() == SecondLanguageTerm)
            {
                SecondLanguage = true;
                Controller = c;
                Action = a;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = true;
                cookie.Create("lang");
                return GetUrl();
            }
            else
            {
                Controller = c;
                Action = a;
                Parameter1 = id;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = false;
                cookie.Create("lang");
                return GetUrl(true);
            }
        }

        /// <summary>
        /// For four segments a final "en" is dropped and the rest shift into controller, action and
        /// Parameter1.
        /// </summary>
        public ActionResult Fourfold(string e, string c, string a, string id)
        {
            Profiler.SetPoint("Default", "Fourfold", true);
            if (!string.IsNullOrEmpty(id) && id.ToLower() == SecondLanguageTerm)
            {
                SecondLanguage = true;
                Controller = e;
                Action = c;
                Parameter1 = a;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = true;
                cookie.Create("lang");

                return GetUrl();
            }
            else
            {
                Controller = e;
                Action = c;
                Parameter1 = a;
                Parameter2 = id;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = false;
                cookie.Create("lang");

                return GetUrl(true);
            }
        }

        /// <summary>
        /// For five segments a first segment of "submit" becomes the area and the others move one
        /// place to the right.
        /// </summary>
        public ActionResult Fivefold(string e, string c, string a, string id, string id2)
        {
            Profiler.SetPoint("Default", "Fivefold", true);
            if (!string.IsNullOrEmpty(id2) && id2.ToLower() == SecondLanguageTerm)
            {
                SecondLanguage = true;
                Controller = e;
                Action = c;
                Parameter1 = a;
                Parameter2 = id;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = true;
                cookie.Create("lang");
                return GetUrl();
            }
            else
            {
                // The "submit" test is case-sensitive, unlike the language test.
                if (e == "submit")
                {
                    Area = "submit";
                    Controller = c;
                    Action = a;
                    Parameter1 = id;
                    Parameter2 = id2;
                }
                else
                {
                    Controller = e;
                    Action = c;
                    Parameter1 = a;
                    Parameter2 = id;
                    Parameter3 = id2;
                }
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = false;
                cookie.Create("lang");

                return GetUrl(true);
            }
        }

        /// <summary>
        /// Six segments are the only case where the first segment is taken as the area, and only
        /// when the last one is not "en".
        /// </summary>
        public ActionResult Sixfold(string e, string c, string a, string id, string id2, string id3)
        {
            Profiler.SetPoint("Default", "Fivefold", true);
            if (!string.IsNullOrEmpty(id3) && id3.ToLower() == SecondLanguageTerm)
            {
                SecondLanguage = true;
                Controller = e;
                Action = c;
                Parameter1 = a;
                Parameter2 = id;
                Parameter3 = id2;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = true;
                cookie.Create("lang");
                return GetUrl();
            }
            else
            {
                Area = e;
                Controller = c;
                Action = a; Parameter1 = id; Parameter2 = id2; Parameter3 = id3;
                var cookie = new SecureCookie().Read("lang");
                if (cookie == null)
                    cookie = new SecureCookie();
                cookie.Lang = false;
                cookie.Create("lang");
                return GetUrl(true);
            }
        }


        /// <summary>
        /// Callers pass true for the default-language routes, so the "SecondLanguage" item is set
        /// only when sLan is false, which is the "en" routes and signup.
        /// </summary>
        public ActionResult GetUrl(bool sLan = false)
        {
            // The flag goes into HttpContext.Items and lasts only for the current request.
            if (!sLan)
            {
                System.Web.HttpContext.Current.Items["SecondLanguage"] = "true"; // request headers are read-only outside IIS integrated mode
            }
            var url = "http://" + System.Web.HttpContext.Current.Request.Url.Authority + "/" + Area + (string.IsNullOrEmpty(Controller) ? "/Dashboard" : "/" + Controller) + (string.IsNullOrEmpty(Action) ? "/Index" : "/" + Action) + (string.IsNullOrEmpty(Parameter1) ? "" : "/" + Parameter1) +
              (string.IsNullOrEmpty(Parameter2) ? "" : "/" + Parameter2) + (string.IsNullOrEmpty(Parameter3) ? "" : "/" + Parameter3) + (string.IsNullOrEmpty(PostFix) ? "" : "?" + PostFix);
            // The view gets eight items in fixed order: area, controller, action, three
            // parameters, query string and full URL, so the view depends on that order.
            return PartialView("GetUrl", new List<object>().AddToList(Area)
              .AddToList(Controller == null ? "Dashboard" : Controller).AddToList(Action == null ? "Index" : Action)
              .AddToList(Parameter1).AddToList(Parameter2).AddToList(Parameter3)
              .AddToList(PostFix).AddToList(url));

        }

        /// <summary>
        /// Fetches the given URL on the server and returns its text, posting the current request's
        /// body when it has one and no uploaded files.
        /// </summary>
        public string GetServerContent(string url, bool sLan = false)
        {
            var client = new WebClient();
            client.Encoding = Encoding.UTF8;
            client.Headers["User-Agent"] = "Mozilla/4.0 (Compatible; Windows NT 5.1; MSIE 6.0) (compatible; MSIE 6.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            // The same Security header is what SecureController checks on incoming requests.
            client.Headers["Security"] = Securitykey;
            client.Headers["SPIP"] = System.Web.HttpContext.Current.Request.UserHostAddress;
            // The key is prepared on first use only and then reused for later calls.
            if (ApiUtility.CKey == null) ApiUtility.PrepareSecurity();
            // A fresh "propskey" cookie is sent back to the browser on every call, set to expire a
            // hundred years out.
            var keyCookie = new HttpCookie("propskey")
            {
                Value =Prop.Foundation.Keys.TimeCreditKey.GenerateCKey(ApiUtility.CKey),
                Expires = DateTime.Now.AddYears(100)
            };
            System.Web.HttpContext.Current.Response.SetCookie(keyCookie);
            // Request cookies named "SCKE…" are sent on as headers of the same name, and a name
            // already present among the headers is not added twice.
            foreach (var key in System.Web.HttpContext.Current.Request.Cookies.AllKeys.Where(x => x.StartsWith("SCKE")))
            {

                if (!client.Headers.AllKeys.Contains(key))
                    client.Headers.Add(key, System.Web.HttpContext.Current.Request.Cookies.Get(key).Value);
            }
            // Here true adds the header, the opposite of GetUrl's flag.
            if (sLan)
            {
                client.Headers.Add("SecondLanguage", "true");
            }
            string result;
            try
            {
                // This replaces the UTF-8 encoding set above with the incoming request's encoding.
                client.Encoding = System.Web.HttpContext.Current.Request.ContentEncoding;
                result = "";
                // A request with uploaded files is fetched with GET and its body is not sent.
                if (System.Web.HttpContext.Current.Request.ContentLength > 0 && System.Web.HttpContext.Current.Request.Files.Count == 0)
                {
                    // The body is decoded as UTF-8 and posted with the original Content-Type.
                    var body = Encoding.UTF8.GetString(System.Web.HttpContext.Current.Request.BinaryRead(System.Web.HttpContext.Current.Request.ContentLength));
                    client.Headers.Add("Content-Type", System.Web.HttpContext.Current.Request.ContentType);
                    result = client.UploadString(new Uri(url), "POST", body);
                }
                else
                {
                    result = client.DownloadString(new Uri(url));
                }
                // "SCKE…" response headers travel back the other way, becoming browser cookies
                // with a hundred-year expiry.
                if (client.ResponseHeaders.AllKeys.Any(x => x.StartsWith("SCKE")))
                {
                    foreach (var key in client.ResponseHeaders.AllKeys.Where(x => x.StartsWith("SCKE")))
                    {
                        var responseCookie = new HttpCookie(key)
                        {
                            Value = client.ResponseHeaders[key],
                            Expires = DateTime.Now.AddYears(100)
                        };
                        System.Web.HttpContext.Current.Response.SetCookie(responseCookie);
                    }
                }

            }
            catch (Exception e)
            {
                // Failures are returned as HTML text with the URL and error messages, so callers
                // receive a string rather than an exception.
                result = url + " not found <hr/>" + e.Message + "<hr/>" + (e.InnerException != null ? e.InnerException.Message : "No Internal Error");
            }
            return result;
        }
    }
}
