/*
 * Two groups of helpers. Razor helpers render an inline template delegate, called with a null
 * item, and either keep the markup or trim a fixed-length wrapper tag from it. SecureCookie
 * extensions store and load the object as JSON under "SCKE" plus a name, either as a response
 * header (Write/Read) or as a real cookie (Create/Get). Get checks response cookies, then request
 * cookies, then falls back to Read, which checks response headers, then request headers. A value
 * written earlier in the same request is therefore found before what the browser sent.
 * GetPropertyName turns a member lambda into a dotted path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;

namespace System
{
    public static class MvcUserInterfaceExtentionMethods
    {
        /// <summary>
        /// Builds the path from the innermost member outward and stops at the first non-member
        /// node. For () =&gt; order.Customer.Name with a captured local order, it gives
        /// "order.Customer.Name". For a static () =&gt; Class.Property, the chain ends at Property,
        /// so the result is only "Property".
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
        {
            MemberExpression memberExpression = propertyLambda.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");
            }
            string result = string.Empty;
            do
            {
                result = memberExpression.Member.Name + "." + result;
                memberExpression = memberExpression.Expression as MemberExpression;
            } while (memberExpression != null);

            // Each prepend leaves a trailing ".", which is removed here.
            result = result.Remove(result.Length - 1);
            return result;
        }
      

        /// <summary>
        /// The template's item argument is passed null; the full rendered markup is returned
        /// unchanged.
        /// </summary>
        public static MvcHtmlString Template<TModel>(this HtmlHelper<TModel> htmlHelper, Func<object, HelperResult> template)
        {
            return MvcHtmlString.Create(template(null).ToHtmlString());
        }

        /// <summary>
        /// Inner html of div
        /// import html lang Template 
        /// </summary>
        public static MvcHtmlString InnerTemplate<TModel>(this HtmlHelper<TModel> htmlHelper, Func<object, HelperResult> template)
        {
            // Trims blindly by length and assumes the output starts with "<div>" (5 chars) and
            // ends with "</div>" (6 chars). "<div>ab</div>" has length 13, so Substring(5, 2)
            // gives "ab". Leading whitespace or other tags shift the cut.
            var result = template(null).ToHtmlString();
            if (result.Length < 12)
                throw new Exception("Please Create Template Between <div> And </div>");
            return MvcHtmlString.Create(result.Substring(5, result.Length - 11));
        }

        /// <summary>
        /// Inner html of div
        /// import html lang Template 
        /// </summary>
        public static string InnerString<TModel>(this HtmlHelper<TModel> htmlHelper, Func<object, HelperResult> template)
        {
            // Same trimming as InnerTemplate, but returns a plain string, which Razor HTML-encodes
            // when written with @.
            var result = template(null).ToHtmlString();
            if (result.Length < 12)
                throw new Exception("Please Create Template Between <div> And </div>");
            return result.Substring(5, result.Length - 11);
        }


        /// <summary>
        /// import html lang Css 
        /// </summary>
        public static string InnerStyle<TModel>(this HtmlHelper<TModel> htmlHelper, Func<object, HelperResult> template)
        {
            // "<style>" is 7 characters and "</style>" is 8. "<style>a{}</style>" has length 18,
            // so Substring(7, 3) gives "a{}".
            var result = template(null).ToHtmlString();
            if (result.Length < 16)
                throw new Exception("Please Create Template Between <style> And </style>");

            return result.Substring(7, result.Length - 15);
        }

        /// <summary>
        /// import html lang Template 
        /// </summary>
        public static string ScriptTemplate<TModel>(this HtmlHelper<TModel> htmlHelper, Func<object, HelperResult> template)
        {
            var result = template(null).ToHtmlString();

            // Only exact <script>, </script>, <Script> and </Script> are removed. A tag with
            // attributes or other casing stays in the output.
            return result.Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");

        }



        /// <summary>
        /// Removes any cookie with the plain name (not the SCKE name) from both collections. It
        /// then sets the response header SCKE+name, replacing an existing value, so Read in the
        /// same request finds it first.
        /// </summary>
        public static void Write<T>(this T cookie,string name) where T : SecureCookie
        {

            var cookieRawData = cookie.ToJson(false,false);
            if (HttpContext.Current.Response.Cookies.AllKeys.Contains(name))
                HttpContext.Current.Response.Cookies.Remove(name);
            if (HttpContext.Current.Request.Cookies.AllKeys.Contains(name))
                HttpContext.Current.Request.Cookies.Remove(name);
            if (HttpContext.Current.Response.Headers["SCKE" + name] != null)
            {
                HttpContext.Current.Response.Headers["SCKE" + name] = cookieRawData;
            }
            else
                HttpContext.Current.Response.Headers.Add("SCKE" + name, cookieRawData);
        }
        /// <summary>
        /// The cookie expires a hundred years from now. Same-named entries are removed from both
        /// collections first, then Set puts the new one in the response cookies, where Get looks
        /// first.
        /// </summary>
        public static void Create<T>(this T cookie, string name) where T : SecureCookie
        {
            var cookieRawData = cookie.ToJson(false, false);
            HttpCookie httpCookie = new HttpCookie("SCKE" + name)
            {
                Value = cookieRawData,
                Expires = DateTime.Now.AddYears(100),

            };
            if (HttpContext.Current.Response.Cookies.AllKeys.Contains(httpCookie.Name))
                HttpContext.Current.Response.Cookies.Remove(httpCookie.Name);
            if (HttpContext.Current.Request.Cookies.AllKeys.Contains(httpCookie.Name))
                HttpContext.Current.Request.Cookies.Remove(httpCookie.Name);
            HttpContext.Current.Response.Cookies.Set(httpCookie);
        }
        /// <summary>
        /// The response header is matched exactly by name; the request header is matched
        /// case-insensitively. JsonTo fills the passed instance, and that same instance is
        /// returned. The result is null when neither header exists.
        /// </summary>
        public static T Read<T>(this T cookie, string name) where T : SecureCookie
        {
            if (HttpContext.Current.Response.Headers.AllKeys.Any(x => x == "SCKE" + name))
            {
                var cookieSerialized = HttpContext.Current.Response.Headers["SCKE" + name];

                (cookieSerialized).JsonTo(cookie);
                return cookie;
            }
            else if (HttpContext.Current.Request.Headers.AllKeys.Any(x => string.Equals(x, "SCKE" + name, StringComparison.OrdinalIgnoreCase)))
            {
                var cookieSerialized = HttpContext.Current.Request.Headers["SCKE" + name];
                (cookieSerialized).JsonTo(cookie);
                return cookie;
            }

            return null;
        }

        /// <summary>
        /// response cookies, request cookies, then headers
        /// </summary>
        public static T Get<T>(this T cookie, string name) where T : SecureCookie
        {
            // Response cookies win over request cookies, so a cookie created earlier in this
            // request is read instead of the browser's copy.
            if (HttpContext.Current.Response.Cookies.AllKeys.Any(x => x == "SCKE" + name))
            {
                var cookieSerialized =  HttpContext.Current.Response.Cookies["SCKE" + name].Value;
                (cookieSerialized).JsonTo(cookie);
                return cookie;
            }
            else if (HttpContext.Current.Request.Cookies.AllKeys.Any(x => x == "SCKE" + name))
            {
                var cookieSerialized =  HttpContext.Current.Request.Cookies["SCKE" + name].Value;
                (cookieSerialized).JsonTo(cookie);
                return cookie;
            }

            // With no SCKE cookie in either collection, header lookup decides, and the result may
            // be null.
            return Read<T>(cookie, name);
        }
    
    }
}
