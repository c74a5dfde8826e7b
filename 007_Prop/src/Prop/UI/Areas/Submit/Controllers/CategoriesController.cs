/*
 * Manages a category tree edited from the Submit area. Index and CatList pass a root id to their
 * views through ViewBag. Submit writes a posted tree back to the database, and Remove deletes one
 * category together with its object maps. CatSubmitModel holds a flat list of posted items, each
 * naming its parent as "#sub_items_" plus the parent id, and CatLevelUpdate walks that list depth
 * first from level 0. Ids above 9999999 mark unsaved items, and a dictionary keyed by those ids
 * lets children attach to parents that have no database key yet.
 */
using Prop.Models.XObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.Dynamic;

namespace Prop.UI.Areas.Submit.Controllers
{
    // These controllers are to set Up nesseccary CRUD operation for submit group of products/ ads
    public class CategoriesController : Controller
    {
        // GET: Submit/Categories
        public ActionResult Index(long? id)
        {
            if (ViewBag.Root == null)
                ViewBag.Root = id;
            // id is the root category id for our group
            return View();
        }

        public ActionResult CatList(long id, long? rootId)
        {
            if (rootId == null)
                ViewBag.Root = null;
            else
                ViewBag.Root = rootId;
            return View(new SelectListItem { Value = id.ToString() });
        }

        public ActionResult Submit(CatSubmitModel model)
        {
            using (XOE oe = new XOE())
            {
                // Level 0 selects the top items. Every update and insert made anywhere in the
                // recursion is committed by the single SaveChanges that follows.
                model.CatLevelUpdate(oe, 0L);
                oe.SaveChanges();
            }
            return Content("");
        }

        public ActionResult Remove(long id)
        {
            using (XOE oe = new XOE())
            {
                // Maps pointing at the category are deleted before the category itself, and both
                // deletions commit in one SaveChanges.
                oe.XCategoryObjectMaps.EFRepository().Delete(z => z.Category == id, "Error Delete(s)");  // remove all child items first
                oe.XCategories.EFRepository().Delete(x => x.Name == id, "Error Delete(s)"); // XCategory name is targeted
                oe.SaveChanges();
            }
            return Content("success");
        }

    }

    public class CatSubmitModel
    {
        public List<CatModel> cats { get; set; }
        public long? root { get; set; }
        private List<XCategory> Categories { get; set; }
        private Dictionary<long, XCategory> NewParents { get; set; }
        public XOE CatLevelUpdate(XOE oe, long? level)
        {
            // Children of a level are found by string match on parent. With level 42, only items
            // whose parent is "#sub_items_42" are taken, and top items use "#sub_items_0".
            List<CatModel> current = (cats.Where(x => x.parent == ("#sub_items_" + level))).ToList();
            // we need to grab all xcategories associated with the given list
            if (Categories == null)
                Categories = oe.XCategories.EFRepository().Include("XName.XTerm").Select(x => x).ToList();
            // Categories and NewParents are filled on the first call only, then shared by every
            // recursive call on the same model.
            if (NewParents == null)
                NewParents = new Dictionary<long, XCategory>(); // each new tag generates a map between its temp id, and its real id inside database
            foreach (var item in current)
            {
                // An id counts as existing when it is at most 9999999 and equals a loaded
                // category's Name. Such rows are reloaded, updated in place, and their children
                // are then processed with this id as the new level.
                if (item.id != null && item.id < 9999999L && Categories.Any(x => x.Name == item.id))
                {
                    var cat = oe.XCategories.EFRepository().Filter(x => x.Name == item.id.Value, "Error Exist(s)").FirstOrDefault();
                    var term = oe.XTerms.EFRepository().Filter(x => x.ValueId == item.id.Value, "Error Exist(s)").FirstOrDefault();
                    term.Value = item.name;
                    cat.Visible = (item.show.IndexOf("ok.svg") != -1) ? true : false;
                    cat.Priority = item.priority;
                    cat.SecLangName = item.engname;
                    if (item.img_image != null && item.img_image.IndexOf("xim") != -1)
                        cat.Shape = item.img_image.Replace("http://" + HttpContext.Current.Request.Url.Authority, "");
                    if (level > 0L)
                        cat.Parent = level;
                    CatLevelUpdate(oe, item.id);
                }
                else
                {
                    if (item.id != null && item.id.Value > 9999999L)
                    {
                        var catnew = new XCategory()
                        {
                            XName = new XName()
                            {
                                XTerm = new XTerm()
                                {
                                    Value = item.name,
                                    XValue = new XValue() { }
                                }
                            }
                        };
                        catnew.Visible = (item.show.IndexOf("ok.svg") != -1) ? true : false;
                        catnew.Priority = item.priority;
                        catnew.SecLangName = item.engname;
                        // A parent id above 9999999 has no row yet, so the child is linked through
                        // the navigation property to the object kept in NewParents. That entry is
                        // present because each new item is added to NewParents before its own
                        // children are processed.
                        if (level != 0L && level.Value > 9999999L) // this level is not available in database system because it is no saved yet
                            catnew.XCategory1 = NewParents[level.Value];
                        else if (level > 0L)
                            catnew.Parent = level.Value;
                        if (item.img_image != null && item.img_image.IndexOf("xim") != -1)
                            catnew.Shape = item.img_image.Replace("http://" + HttpContext.Current.Request.Url.Authority, "");
                        NewParents.Add(item.id.Value, catnew);
                        oe.XCategories.EFRepository().Insert(catnew, "Error Insert");
                        CatLevelUpdate(oe, item.id);
                    }
                }

            }
            return oe;
        }
        // this model should be relevant to each cat li
        // we have the ordinal parent
        public class CatModel
        {
            public long? id { get; set; }
            public string name { get; set; }

            public string engname { get; set; }
            public double? priority { get; set; }
            public string parent { get; set; }

            public string img_image { get; set; }
            public string show { get; set; }
        }
    }
}
