/*
 * Registers the Services MVC area with one route, Services/{controller}/{action}/{id}. The action
 * defaults to Index and the id may be left out, so /Services/Home reaches HomeController.Index.
 */
using System.Web.Mvc;

namespace Prop.UI.Areas.Services
{
    public class ServicesAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Services";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Services_default",
                "Services/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
