using Prop.Models.XObject;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using Newtonsoft.Json;

namespace Prop.UI.Areas.Submit.Controllers
{
    public class DashboardController : Controller
    {
        // GET: /Submit
        // please note the id being the root object id
        public ActionResult Index(long? id)
        {
            //we should initially check cached version
            var oe = new XOE();
            XObject result = null;
            // json result only consumate cookies
            var cache = System.MvcUserInterfaceExtentionMethods.Read<System.SecureCookie>(new System.SecureCookie(), "cachedad2");
            // The object to reopen comes either from id or from the id stored in the "cachedad2"
            // cookie.
            if (id != null || cache != null) // we had a result before trying to re fetch it from database system
            {
                // we should get the last xobject saved or created inside the database 
                // note, we do handle preloaded requests that could lead us to a new id
                // we firs make sure that null result is inherited from the previous sessions
                // now cache should ahve contain stuff
                if (!id.HasValue && !string.IsNullOrEmpty(cache.Helper))
                {
                    // An explicit id takes precedence over the cookie.
                    id = long.Parse(cache.Helper);
                }
                result = oe.XObjects.EFRepository().Get(x => (x.Id == id.Value), "Error Exist(s)");
            }

            // Nothing to reopen: a new object is created, saved, and its id stored in the cookie,
            // so the next visit reopens the same one.
            if (result == null)
            {
                // we did not have a cache object or 
                result = new XObject();
                // set locations base, protoBuff
                result.NewInstanceL1(new { title = "ثبت اطلاعات آگهی مورد نظر", order = "08", color = "blue" }, oe);
                // We created a new object isnide database system, we need to save this stuff in order to be able to track it later
                // we follow static one , even though the old instance might have been one dynamic object
                oe.XObjects.EFRepository().Insert(result, "Error Insert").Save();
                // The cookie is written after the insert is saved, so result.Id is read after the
                // save.
                System.MvcUserInterfaceExtentionMethods.Write<System.SecureCookie>(new System.SecureCookie { Helper = result.Id.ToString() }, "cachedad2");

            }
            return View(result);

        }

        // This function saves/ create base cases for create new AD, so that we authorize dashboard controller to call this inside its database system
        public ActionResult SaveProperties(long id, string data)
        {
            // receives the id for which aspects are set up
            // also, the object id is being passed inside 'data'
            var oe = new XOE();
            var props = data.JsonTo<CommunicationBase>(new CommunicationBase());
            var result = oe.XObjects.EFRepository().Get(x => x.Id == id, "Error Exist(s)");
            // Old properties are cleared and saved before the new ones are added, so removal and
            // insertion are committed separately.
            result.ClearProperties(props, oe);
            oe.XObjects.EFRepository().Save();
            result.NewInstanceL1(props, oe);
            oe.XObjects.EFRepository().Save();
            // The echoed data is HTML-encoded.
            return Content("Success" + HttpUtility.HtmlEncode(data));
        }


    }
}
