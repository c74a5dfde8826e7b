using Prop.Models.XObject;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.Web.SessionState;

namespace Prop.UI.Areas.Submit.Controllers
{
    // These controllers are to set Up nesseccary CRUD operation for submit group of products/ ads
    public class ContentController : Controller
    {
        // GET: Submit/Content
        public ActionResult List(string id,string id2)
        {
            // id is the root category id for our group
            return View(new KV<string, string> { Key = id, Value = id2 });
        }
        // These data are bound to menu names and could be 'Ads'/'Directories'
        public ActionResult ListItems(string id, string id2)
        {
            // id is the root category id for our group
            return View(new KV<string, string> { Key = id, Value = id2 });
        }



        // Please be very carefull, we are not considering the sourc of insertion for Next-Line Items , 
        // thus, I maintain the key preferable ad of value, since we have to select the right list
        // When saving stuff, we need to consider different source of insertions as well
        public ActionResult Item(string id, long? id2, string hash)
        {
            // id describes the root of the items that we are going to deal with , e.g. 'Ad'
            // id2 describes the parent Id of the current data, e.g. if we want to add a new category under the blood category, id2 would be the 'blood' category id
            return View(new KV<string, long?> { helper = hash, Key = id, Value = id2 });
        }
        // Remove Asked Item From Database System, since we need to remove the whole recursive tree containing this node, we manage to make a ajax call with this function
        public ActionResult Remove(long id)
        {
            //now we recall this controller with the old helper id
            return View(new KV<long  , long?> { Key = id, Value = null });
        }

        // We call this controller from the ad element view, When we need to show static aspects of the product, based on a tree structure
        // We should open a partial view, containing these information
        public ActionResult StaticItem(long id, long? id2, string hash)
        {
            // id describes the root of the items that we are going to deal with , e.g. 'Ad'
            // id2 describes the parent Id of the current data, e.g. if we want to add a new category under the blood category, id2 would be the 'blood' category id
            return View(new KV<long, long?> { helper = hash, Key = id, Value = id2 });
        }


    }
}
