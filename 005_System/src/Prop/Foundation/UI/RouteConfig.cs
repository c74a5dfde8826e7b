/*
 * Maps most MVC URLs onto actions of the Base controller by how many path segments they have, and
 * maps four Web API prefixes onto their default API controllers. Routes are tried in the order
 * they are added, so the fixed logs and Base/GetServerContent routes must stay ahead of the
 * placeholder patterns, which would otherwise catch them. WebApiConfig.Register runs before
 * RegisterRoutes at startup, so the api/, sys/, user/ and admin/ routes are tested before these
 * MVC patterns.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Mvc;
using System.Net.Http.Headers;
using System.Web.Http.Routing;
using System.Web.Routing;

using Prop;
using Prop.Foundation.Keys;

namespace Prop.Foundation.UI
{
    public class RouteConfig
    {
        public static void RegisterRoutes(System.Web.Routing.RouteCollection routes)
        {

            // Keeps .axd handler requests out of the catch-all patterns below.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}"); 
            routes.MapRoute(
         name: "logs",
         url: "logs/error/{id}",
         defaults: new { controller = "Logs", action = "Error", id = UrlParameter.Optional }
     );
            routes.MapRoute(
         name: "serverContent",
         url: "Base/GetServerContent",
         defaults: new { controller = "Base", action = "GetServerContent" }
     );

              // Matches one segment, or the bare root because id is optional. In these patterns
              // the controller and action never come from the URL; the segments only become route
              // values.
              routes.MapRoute(
                  name: "single",
                  url: "{id}",
                  defaults: new { controller = "Base", action = "Single", id = UrlParameter.Optional}
              );
              // A one-segment URL is already taken by single, so this route serves two segments;
              // for example /x/y gives a=x and id=y.
              routes.MapRoute(
                  name: "double",
                  url: "{a}/{id}",
                  defaults: new { controller = "Base", action = "Double", id = UrlParameter.Optional, id2 = UrlParameter.Optional}
              );
              routes.MapRoute(
                  name: "treble",
                  url: "{c}/{a}/{id}",
                  defaults: new { controller = "Base", action = "Treble", id = UrlParameter.Optional, id2 = UrlParameter.Optional, id3 = UrlParameter.Optional}
              );
              // Each later route adds one required segment. For example, /p/q/r/s has too many
              // segments for treble and lands on Fourfold with e=p, c=q, a=r and id=s.
              routes.MapRoute(
                 name: "fourfold",
                 url: "{e}/{c}/{a}/{id}",
                 defaults: new { controller = "Base", action = "Fourfold", id = UrlParameter.Optional, id2 = UrlParameter.Optional, id3 = UrlParameter.Optional, id4 = UrlParameter.Optional }
             );
              routes.MapRoute(
                name: "fivefold",
                url: "{e}/{c}/{a}/{id}/{id2}",
                defaults: new { controller = "Base", action = "Fivefold", id = UrlParameter.Optional, id2 = UrlParameter.Optional, id3 = UrlParameter.Optional, id4 = UrlParameter.Optional,id5 = UrlParameter.Optional }
            );
              // Six segments is the deepest pattern, so a URL with seven or more segments matches
              // none of these MVC routes.
              routes.MapRoute(
            name: "sixfold",
            url: "{e}/{c}/{a}/{id}/{id2}/{id3}",
            defaults: new { controller = "Base", action = "Sixfold", id = UrlParameter.Optional, id2 = UrlParameter.Optional, id3 = UrlParameter.Optional, id4 = UrlParameter.Optional, id5 = UrlParameter.Optional, id6 = UrlParameter.Optional }
            );


        }
    }
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Enable CORS (Cross-Origin Resource Sharing).
            config.EnableCors();

            // Attribute routes are mapped before the convention routes, so route attributes on
            // actions take precedence over the prefix templates.
            config.MapHttpAttributeRoutes();

            // Web API routes
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { controller = "Services",  id = RouteParameter.Optional }
            );
            // Each prefix has its own default controller, so a bare /sys request goes to
            // SystemApi; api, user and admin work the same way.
            config.Routes.MapHttpRoute(
                name: "DefaultSystem",
                routeTemplate: "sys/{controller}/{id}",
                defaults: new { controller = "SystemApi", id = RouteParameter.Optional }
            );
            config.Routes.MapHttpRoute(
                name: "DefaultUserPanel",
                routeTemplate: "user/{controller}/{id}",
                defaults: new { controller = "UserApi", id = RouteParameter.Optional }
            );
            config.Routes.MapHttpRoute(
                name: "DefaultAdminPanel",
                routeTemplate: "admin/{controller}/{id}",
                defaults: new { controller = "AdminApi", id = RouteParameter.Optional }
            ); 
        }
    }
}
