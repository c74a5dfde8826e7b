using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Prop.Common
{
    public static class Utility
    {
        /// <summary>
        /// Whether the request is in the second language (English): the "lang" SecureCookie that
        /// BaseController sets, read where System.States.IsSecoundLang reads it (headers, then cookies).
        /// </summary>
        public static bool SecondLanguage()
        {
            var context = HttpContext.Current;
            if (context == null) return false;
            const string name = "SCKElang";
            var raws = new[]
            {
                context.Response.Headers[name], context.Request.Headers[name],
                context.Response.Cookies.AllKeys.Contains(name) ? context.Response.Cookies[name].Value : null,
                context.Request.Cookies.AllKeys.Contains(name) ? context.Request.Cookies[name].Value : null
            };
            foreach (var raw in raws.Where(x => !string.IsNullOrEmpty(x)))
            {
                var lang = JObject.Parse(raw)["Lang"];
                if (lang != null && lang.Type == JTokenType.Boolean && (bool)lang) return true;
            }
            return false;
        }
    }
}
