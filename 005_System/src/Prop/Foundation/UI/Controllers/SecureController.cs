/*
 * Lets a controller reject requests in its constructor by throwing "not allowed request" when they
 * fail a header or referrer check. The check compares the "Security" header with the Securitykey
 * setting; subclasses choose the check by picking a constructor.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Prop.Foundation.UI.Controllers
{
    public class SecureController : Controller
    {

        /// <summary>
        /// A new GUID each time the type is loaded, so its value is not known ahead of time.
        /// </summary>
        static readonly string unsetSecuritykey = Guid.NewGuid().ToString();

        // appSettings["Securitykey"]: the key of the Security header. Unset, no key matches.
        protected string Securitykey = System.Configuration.ConfigurationManager.AppSettings["Securitykey"] ?? unsetSecuritykey;

        /// <summary>
        /// A request passes with the right key, or without it when it has a referrer on the same
        /// host as the request.
        /// </summary>
        public SecureController()
        {
            if (System.Web.HttpContext.Current.Request.Headers["Security"] != Securitykey && (!(System.Web.HttpContext.Current.Request.UrlReferrer != null && System.Web.HttpContext.Current.Request.Url.Host == System.Web.HttpContext.Current.Request.UrlReferrer.Host)))
            {
                throw new Exception("not allowed request");
            }
        }
        /// <summary>
        /// With false no check is made; with true only the header key is checked and the referrer
        /// is ignored.
        /// </summary>
        public SecureController(bool checkPermission)
        {
            if (checkPermission && System.Web.HttpContext.Current.Request.Headers["Security"] != Securitykey)
            {
                throw new Exception("not allowed request");
            }
        }

    }
}
