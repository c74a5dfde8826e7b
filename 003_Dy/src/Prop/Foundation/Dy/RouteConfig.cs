/*
 * Maps the conventional controller/action/id route with Home/Index defaults.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Prop.Foundation.Dy
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd handler resources bypass MVC routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
