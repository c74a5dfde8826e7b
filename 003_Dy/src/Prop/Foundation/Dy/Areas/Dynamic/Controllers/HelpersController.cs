/*
 * Builds partial views for Dy control models and renders partial views to strings. New maps a type
 * name to a concrete ControlBase subclass, creates it, fills it from JSON stored under a Guid in a
 * static dictionary, and renders the partial view named by id. The static dictionaries are shared
 * by all requests, and Get, GetCom and GetModel read objects from PublicFormDataBridge by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.UI;
using Dy;

namespace Prop.Foundation.Dy.Areas.Dynamic.Controllers
{
    public class HelpersController : Controller
    {
        public HelpersController()
        {
            // Defaults to this controller's PartialView, so callers can render through the
            // delegate.
            GeneralHandler = PartialView;
        }

        public PartialViewRenderHandler GeneralHandler { get; set; }

        /// <summary>
        /// Static with no initializer, so it stays null until assigned and is shared by every
        /// request.
        /// </summary>
        public static Dictionary<Guid, object> PublicFormDataBridge { get; set; }
        public static Dictionary<Guid, string> PublicFormDataBridge_jsons { get; set; }

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult New(string id, Guid key)
        {
            // For id "TextBox" this looks up "Dy.TextBox" in ControlBase's assembly and returns
            // null instead of throwing if it is absent.
            Type modelType = string.IsNullOrEmpty(id)
                ? null
                : typeof(ControlBase).Assembly.GetType("Dy." + id, false);
            // Only concrete ControlBase subclasses are instantiated; anything else gets a 404.
            if (modelType == null || modelType.IsAbstract || !typeof(ControlBase).IsAssignableFrom(modelType))
                return HttpNotFound();
            object model = Activator.CreateInstance(modelType);
            // The indexer throws KeyNotFoundException for an unknown key, unlike Get, which checks
            // first.
            model = PublicFormDataBridge_jsons[key].JsonTo<object>(model);
            return PartialView(id, model);
        }

        public static object Get(Guid key)
        {
            // Throws if the dictionary is null or the key is absent.
            if (PublicFormDataBridge != null && PublicFormDataBridge.Keys.Contains(key))
                return PublicFormDataBridge[key];
            else
                throw new Exception("Can not find Special Resource.");
        }

        public static CommunicationBase GetCom(Guid key)
        {
            // Throws InvalidCastException if the stored object is not a CommunicationBase.
            return (CommunicationBase)Get(key);
        }

        public static T GetModel<T>(Guid key, T model)
        {
            return ((CommunicationBase)Get(key)).To<T>(model);
        }

        public string RenderToString(PartialViewResult partialView)
        {
            HttpContextBase httpContext = System.Web.HttpContext.Current == null
                ? null
                : new HttpContextWrapper(System.Web.HttpContext.Current);
            if (httpContext == null)
            {
                throw new NotSupportedException("An HTTP context is required to render the partial view to a string");
            }
            
            // Builds a controller for the current route's controller name so the view engine has a
            // context to search from.
            var controllerName = httpContext.Request.RequestContext.RouteData.Values["controller"].ToString();
            var controller= (ControllerBase)ControllerBuilder.Current.GetControllerFactory().CreateController(httpContext.Request.RequestContext, controllerName);
            var controllerContext = new ControllerContext(httpContext.Request.RequestContext, controller);

            var view = ViewEngines.Engines.FindPartialView(controllerContext, partialView.ViewName).View;
            var sb = new StringBuilder();
            using (var sw = new System.IO.StringWriter(sb))
            {
                using (var tw = new HtmlTextWriter(sw))
                {
                    // Output flows through the writers into sb, which is read only after both
                    // writers are disposed.
                    view.Render(new ViewContext(controllerContext, view, partialView.ViewData, partialView.TempData, tw), tw);
                }
            }

            return sb.ToString();
        }
    }
}
