using Prop.Models.XObject;
using System;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;

namespace Prop.UI.Areas.Submit
{
    // These controllers are to set Up nesseccary CRUD operation for submit group of products/ ads
    public class GroupsController : Controller
    {
        // GET: Submit/Groups
        public ActionResult Index(long id)
        { // id describes maximum recursive level that we should include into considerations
            // Key carries the maximum depth for the view; Value is always 0.
            return View(
                new KV<long, long>()
                {
                    Key = id,
                    Value = 0  // we currently do not use value property
                }
                );
        }
    }
}
