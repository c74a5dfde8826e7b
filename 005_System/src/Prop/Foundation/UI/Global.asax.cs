/*
 * Runs once at startup. The security check goes first, so if it throws, startup stops before the
 * view engines and routes are set up.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using Prop.Foundation.Dy;

namespace Prop.Foundation.UI
{
    public class Global : HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            ApiUtility.CheckSecurity();
            MvcApplication.SetViewEngines();


            // برای جلوگیری از نمایش محتویات داخل کنترلر باید دستور زیر در کامنت قرار گیرد
            AreaRegistration.RegisterAllAreas();

            GlobalConfiguration.Configure(WebApiConfig.Register);
            RouteConfig.RegisterRoutes(RouteTable.Routes);

            // 10485760 is 10 × 1024 × 1024, so form-encoded bodies are read with a 10 MiB buffer.
            GlobalConfiguration.Configuration.Formatters.FormUrlEncodedFormatter.ReadBufferSize = 10485760; 
        }
    }
}
