using System.Web.Mvc;

namespace Prop.UI.Areas.Submit
{
    public class SubmitAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "Submit";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // The URL starts with "Submit". Action defaults to Index and id is optional. There is
            // no controller default, so the controller segment must be present.
            context.MapRoute(
                "Submit_default",
                "Submit/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
                // ***Note In 'Prop.UI/App_Start/RouteConfig.cs' we set to use default controller and action at the second place after 'Namspaced' ones
                // ***That is why we do not set them here
            );
        }
    }
}
