/*
 * Startup wiring for the web application: reads the profiler switch, sets up view engines and Web
 * API JSON handling, initializes two key bases, then registers areas, Web API and MVC routes, in
 * that order.
 */
using Prop.Foundation.Dy;
using Prop.Foundation.UI;
using Prop.UI.Areas.Submit.Controllers;
using Services.Controllers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Mvc.Filters;
using System.Web.Routing;
using System.Web.Security;
using System.Web.SessionState;
using Prop.UI;

namespace Prop.UI
{
    public class Global : HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            // The "Profiler" app setting must be present and read "true" or "false" (any case), or
            // bool.Parse throws and startup fails.
            System.Profiler.EnableProfiler = bool.Parse(ConfigurationManager.AppSettings["Profiler"]);
            MvcApplication.SetViewEngines();
            // Json.NET skips repeated references instead of throwing when an object graph loops
            // back on itself.
            GlobalConfiguration.Configuration.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
            // With the XML formatter gone, Web API no longer picks XML for an Accept header and
            // answers in JSON.
            GlobalConfiguration.Configuration.Formatters.Remove(GlobalConfiguration.Configuration.Formatters.XmlFormatter);
            new SignUpXKeyBase().Initialize();
            new ActionXKeyBase().Initialize();
            // Code that runs on application startup
            AreaRegistration.RegisterAllAreas();
            // Web API routes go into the shared route table before the MVC routes below, and
            // routes added earlier are matched first.
            GlobalConfiguration.Configure(WebApiConfig.Register);

            Prop.Foundation.UI.RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
