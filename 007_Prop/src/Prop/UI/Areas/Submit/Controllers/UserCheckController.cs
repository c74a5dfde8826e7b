/*
 * MVC controller whose only action returns the default Index view.
 */
using Prop.UI.Areas.Services.Controllers;
using System;
using System.Web;
using System.Web.Mvc;

namespace Prop.UI.Areas.Submit.Controllers
{
    public class UserCheckController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
