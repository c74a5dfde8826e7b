/*
 * Application start-up replaces MVC's view engines with one Razor engine whose search paths
 * include the shared Dynamic helper views, then registers area routes and the default route.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Prop.Foundation.Dy
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void SetViewEngines()
        {
            System.Web.Mvc.RazorViewEngine engine = new RazorViewEngine();
            // One array serves partial, view and master lookups; {0} is the view name, {1} the
            // controller, tried in order.
            engine.PartialViewLocationFormats = engine.ViewLocationFormats = engine.MasterLocationFormats = new string[]{
                        "~/Views/{1}/{0}.cshtml",
                        "~/Views/{0}.cshtml",
                        "~/Views/{0}.cshtml",
                        "~/Views/Dynamic/Developer/{0}.cshtml",
                        "~/Views/Dynamic/Helpers/{0}.cshtml",
                        "~/Views/Shared/{0}.cshtml",
                        "~/Views/Dynamic/{0}.cshtml",
                        "~/Views/Grid/{0}.cshtml",

            };

            // {2} is the area name, so an area's own Views folder is searched before the shared
            // folders.
            engine.AreaPartialViewLocationFormats = engine.AreaViewLocationFormats = engine.AreaMasterLocationFormats = new string[]{
                        "~/Areas/{2}/Views/{1}/{0}.cshtml",
                        "~/Areas/{2}/Views/{0}.cshtml",
                         "~/Views/{0}.cshtml",
                         "~/Views/Dynamic/Developer/{0}.cshtml",
                        "~/Views/Shared/{0}.cshtml",
                        "~/Views/Grid/{0}.cshtml",
                        "~/Views/Dynamic/{0}.cshtml",
            };
            // Clearing drops the built-in engines, so only .cshtml files in these paths are found.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(engine);

        }
        protected void Application_Start()
        {
            SetViewEngines();
            // Area routes are added before the default route, so Dynamic/... URLs match the area
            // route first.
            AreaRegistration.RegisterAllAreas();
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
