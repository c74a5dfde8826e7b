/*
 * Registers the Dynamic area with one route that maps Dynamic/{controller}/{action}/{id}.
 */
using System.Web.Mvc;

namespace Prop.Foundation.Dy.Areas.Dynamic
{
    public class DynamicAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Dynamic";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // The controller has no default, so it must appear in the URL; Dynamic/Helpers
            // resolves to action Index with no id.
            context.MapRoute(
                "Dynamic_default",
                "Dynamic/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
