using System;
using System.Web.Mvc;

namespace Prop.Foundation.UI.Controllers
{
    public class LogsController : Controller
    {
        /// <summary>
        /// The error log that System.Logs writes for a day: id is the day as yyyyMMdd, today when left out.
        /// </summary>
        public ActionResult Error(string id)
        {
            var path = Server.MapPath("~/Logs/err_" + (string.IsNullOrEmpty(id) ? DateTime.Now.ToString("yyyyMMdd") : id) + ".htm");
            if (!System.IO.File.Exists(path)) return HttpNotFound();
            return File(path, "text/html");
        }
    }
}
