/*
 * Handles editing actions on XObjects, selected by SubmitAdActions. Check reports the login state,
 * and Save creates or updates an object with its properties, categories, priorities and an
 * optional reference. Clear removes properties, Delete moves an object to the Deleted partition,
 * HideAll turns off the "show" value across a partition, and CatEdit renames a term. Data is
 * parsed once before the switch. Every action except Check needs SecKey to be among
 * SignUpController's online administrator keys, though Save also accepts a keyed session request.
 * Actions that are unhandled, or whose object is not found, fall through to base.Action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using Prop.Models.XObject;
using Prop.UI.Areas.Services.Controllers;
using Prop.UI.Areas.Submit.Controllers;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Prop.UI.Areas.Services.Controllers
{
    /// <summary>
    /// One parameter bag shared by all actions, and each action reads only the fields it needs. For
    /// example, CatEdit uses CatTerm and CatEdit, while HideAll uses Partition.
    /// </summary>
    public class SubmitHelpers
    {
        public String CatEdit { get; set; }
        public Int64 CatTerm { get; set; }
        public Guid SecKey { get; set; }
        public Int64? Reference { get; set; }
        public Int64 ObjId { get; set; }
        public String Data { get; set; }
        public String Html { get; set; }
        public String Part { get; set; }
        public String Partition { get; set; }
        public Int32? CustomPartition { get; set; }
        public String Cat { get; set; }
        public String Cats { get; set; }
        public String CatParent { get; set; }
        public Boolean? Append { get; set; }
        public String Priorities { get; set; }
    }

    /// <summary>
    /// Pairs SubmitAdController with SubmitHelpers and SubmitAdActions through ApiFace, the same
    /// pattern as PubObjectCaller.
    /// </summary>
    public class XObjsSetCaller : ApiFace<SubmitAdController, Nan, Nan, SubmitHelpers, SubmitAdActions, long>
    {
        public XObjsSetCaller()
        {
        }
    }

    public class SubmitAdController : ApiBaseController<Nan, Nan, SubmitHelpers, SubmitAdActions, long>
    {
        // the SecKey of a signed-in administrator (SignUp's OnlineAdministratorsKeys, under its lock)
        static bool AdminKeyOnline(Guid key)
        {
            // The keys are stored as strings, so the Guid is compared through ToString(). The lock
            // is the same object SignUpController exposes, so this lookup is serialized with any
            // other code that holds it.
            lock (SignUpController.OnlineLock) return SignUpController.OnlineAdministratorsKeys.Keys.Contains(key.ToString());
        }

        protected override Object Action(SubmitAdActions action, SubmitHelpers helper)
        {
            // Blank Data becomes an empty JSON object, so the parse below and the data.Any checks
            // always run on a parsed collection.
            if (String.IsNullOrWhiteSpace(helper.Data))
                helper.Data = "{}";
            CommunicationBase data = helper.Data.JsonTo<CommunicationBase>(new CommunicationBase());
            MemberShipCook memberAdmin = new MemberShipCook().Get("Admin01");
            // A Save is treated as a session request only when ObjId is -1 and data carries an
            // item named "Key"; such a request skips the administrator-key check.
            Boolean session = helper.ObjId == -1 && data.Any(x => x.Name == "Key");
            switch (action)
            {
                case SubmitAdActions.Check:
                    MemberShipCook memberUser = new MemberShipCook().Get("User01");
                    MemberShipCook memberAdmins = new MemberShipCook().Get("Admin01");
                    // The admin test comes first, so an admin who is also logged in gets "admin".
                    // The first two results start with a non-breaking space (U+00A0), but the
                    // third starts with a plain space.
                    if (memberAdmins != null && memberAdmins.IsAdmin())
                        return "\u00A0admin";
                    if (memberUser != null && memberUser.IsLogin())
                        return "\u00A0login";
                    return " quest";
                case SubmitAdActions.Save:
                    if (!session && !AdminKeyOnline(helper.SecKey))
                        return "denied";
                    XOE xoe = new XOE();
                    XObject xobj = null;
                    XCategory cat = null;
                    // When a Key item is present, data is tagged "Start" and handed to
                    // XSecurity.Pack under that key with 0. Its Name is reset right after so the
                    // tag does not carry into later steps.
                    if (data.Any(x => x.Name == "Key"))
                    {
                        data.Name = "Start";
                        Guid key = Guid.Parse((data.Where(x => x.Name == "Key").FirstOrDefault()).Value.ToString());
                        XSecurity.Pack(key, 0, data);
                    }
                    data.Name = null;
                    // For a session request, ObjId and Data are replaced by values picked from
                    // XSecurity under the same key. The RequestMember value is cast to Int64, so
                    // anything else throws InvalidCastException. The RequestActivity value is
                    // parsed again as the new data.
                    if (helper.ObjId == -1 && data.Any(x => x.Name == "Key"))
                    {
                        Guid key = Guid.Parse((data.Where(x => x.Name == "Key").FirstOrDefault()).Value.ToString());
                        helper.ObjId = (Int64)XSecurity.Pick(key, 0, new CommunicationBase().AddItem(new CommunicationBase() { Name = "RequestMember", Value = "" })).Value;
                        helper.Data = XSecurity.Pick(key, 0, new CommunicationBase().AddItem(new CommunicationBase() { Name = "RequestActivity", Value = "" })).Value.ToString();
                        data = helper.Data.JsonTo<CommunicationBase>(new CommunicationBase());
                    }
                    if (!String.IsNullOrEmpty(helper.Cat))
                    {
                        // The category is inserted and saved only when the returned cat has Name
                        // 0; otherwise cat is used as returned.
                        cat = xoe.NewCategory(helper.Cat, helper.CatParent);
                        if (cat.Name == 0)
                            xoe.EFRepository(xoe.XCategories).Insert(cat, "Error Insert")
                                .Save("Save Changes");
                    }
                    // When no object matches ObjId, a new one is built, inserted and saved
                    // immediately, before any properties are written to it.
                    xobj = xoe.EFRepository(xoe.XObjects).Get(x => x.Id == helper.ObjId, "Error Exist(s)");
                    if (xobj == null)
                    {
                        // Enum.Parse accepts a Partitions name or a numeric string, and an unknown
                        // name throws. Custom adds 10000 to CustomPartition, so 5 gives 10005.
                        // CustomPartition.Value throws when it is null.
                        Int32 partition = (Int32)Enum.Parse(typeof(Partitions), String.IsNullOrEmpty(helper.Partition) ? "Temp" : helper.Partition);
                        if (partition == (Int32)Partitions.Custom)
                        {
                            partition = helper.CustomPartition.Value + 10000;
                        }
                        xobj = new XObject()
                        {
                            Partition = partition
                        };
                        if (!String.IsNullOrEmpty(helper.Cat))
                        {
                            xobj.XCategoryObjectMaps.Add(new XCategoryObjectMap()
                            {
                                XCategory = cat
                            });
                        }

                        xobj.NewInstanceL1(new { Date = DateTime.Now }, xoe);
                        xoe.EFRepository(xoe.XObjects).Insert(xobj, "Error Insert")
                            .Save("Save Changes");
                    }
                    // xobj is non-null here after the lookup or the creation, so every Save that
                    // reaches this point enters this branch.
                    if (xobj != null)
                    {
                        // For an existing object, only Custom rewrites Partition, and any other
                        // partition name leaves the stored one unchanged.
                        Int32 partition = (Int32)Enum.Parse(typeof(Partitions), String.IsNullOrEmpty(helper.Partition) ? "Temp" : helper.Partition);
                        if (partition == (Int32)Partitions.Custom)
                        {
                            partition = helper.CustomPartition.Value + 10000;
                            xobj.Partition = partition;
                        }
                        // Unless Append is true, ClearProperties runs on data and, when Html is
                        // given, on a one-item collection named by Part, before the new values are
                        // written below.
                        if (helper.Append == null || !helper.Append.Value)
                        {
                            xobj.ClearProperties(data, xoe);
                            if (!String.IsNullOrEmpty(helper.Html))
                            {
                                xobj.ClearProperties(new CommunicationBase().AddItem(new CommunicationBase()
                                {
                                    Name = helper.Part,
                                    Value = helper.Html
                                }), xoe);
                            }
                        }
                        // The category maps are emptied whenever Cat or Cats is given. The save
                        // that follows stores the removal before any new maps are added.
                        if (!String.IsNullOrEmpty(helper.Cat) || !String.IsNullOrEmpty(helper.Cats))
                        {
                            xobj.XCategoryObjectMaps.Clear();
                        }
                        xoe.EFRepository(xoe.XObjects).Save("Save Changes");
                        if (!String.IsNullOrEmpty(helper.Cat))
                        {
                            xobj.XCategoryObjectMaps.Add(new XCategoryObjectMap()
                            {
                                XCategory = cat
                            });
                        }
                        // The data values are written first, then Html is stored under the Part
                        // name.
                        xobj.NewInstanceL1(data, xoe);
                        if (!String.IsNullOrEmpty(helper.Html))
                        {
                            xobj.NewInstanceL1(new CommunicationBase().AddItem(new CommunicationBase()
                            {
                                Name = helper.Part,
                                Value = helper.Html
                            }), xoe);
                        }
                        // For keyed requests, XSecurity.Watch is called with the object id before
                        // the final save (BeforeSaveState) and after it (AfterSaveState).
                        if (data.Any(x => x.Name == "Key"))
                        {
                            Guid key = Guid.Parse((data.Where(x => x.Name == "Key").FirstOrDefault()).Value.ToString());
                            XSecurity.Watch(key, xobj.Id, new CommunicationBase().AddItem(new CommunicationBase()
                            {
                                Name = "BeforeSaveState",
                                Value = ""
                            }));
                        }
                        if (String.IsNullOrEmpty(helper.Priorities))
                            helper.Priorities = "{}";
                        // The "#[Date]" placeholder becomes the current DateTime ticks, so
                        // {"p1":"#[Date]"} sets p1 to the moment of the save.
                        helper.Priorities = helper.Priorities.Replace("#[Date]", DateTime.Now.Ticks.ToString());
                        CommunicationBase priorities = helper.Priorities.JsonTo<CommunicationBase>(new CommunicationBase());
                        if (priorities != null)
                        {
                            if (priorities.Count > 0)
                            {
                                // XPriority is created only when at least one priority entry
                                // exists.
                                if (xobj.XPriority == null)
                                    xobj.XPriority = new XPriority();
                                foreach (ICommunication priority in priorities)
                                {
                                    // A value is applied only when it is non-null and converts to
                                    // a non-zero double, because To<Double> is given 0 as its
                                    // default. So 0 or unparsable text never overwrites a
                                    // priority. Names are unquoted, trimmed and lowercased, so
                                    // "\"P3\" " matches p3, and names other than p1 to p7 are
                                    // ignored.
                                    if (priority.Value != null)
                                        if (priority.Value.To<Double>(0) != 0)
                                        {
                                            if (priority.Name.Replace("\"", "").Trim().ToLower() == "p1")
                                                xobj.XPriority.P1 = priority.Value.To<Double>(0);
                                            if (priority.Name.Replace("\"", "").Trim().ToLower() == "p2")
                                                xobj.XPriority.P2 = priority.Value.To<Double>(0);
                                            if (priority.Name.Replace("\"", "").Trim().ToLower() == "p3")
                                                xobj.XPriority.P3 = priority.Value.To<Double>(0);
                                            if (priority.Name.Replace("\"", "").Trim().ToLower() == "p4")
                                                xobj.XPriority.P4 = priority.Value.To<Double>(0);
                                            if (priority.Name.Replace("\"", "").Trim().ToLower() == "p5")
                                                xobj.XPriority.P5 = priority.Value.To<Double>(0);
                                            if (priority.Name.Replace("\"", "").Trim().ToLower() == "p6")
                                                xobj.XPriority.P6 = priority.Value.To<Double>(0);
                                            if (priority.Name.Replace("\"", "").Trim().ToLower() == "p7")
                                                xobj.XPriority.P7 = priority.Value.To<Double>(0);
                                        }
                                }
                            }
                        }
                        if (!String.IsNullOrEmpty(helper.Cats))
                        {
                            // Brackets are stripped and the string is split on commas, and entries
                            // that convert to 0 or less are skipped. For example, "[3,0,7]" adds
                            // maps for categories 3 and 7.
                            List<String> catsstr = helper.Cats.Replace("]", "").Replace("[", "").Split(',').ToList();
                            foreach (String catstr in catsstr)
                            {
                                Int32 catint = catstr.To<Int32>(0);
                                if (catint > 0)
                                {
                                    xobj.XCategoryObjectMaps.Add(new XCategoryObjectMap() { Category = catint });
                                }
                            }
                        }
                        // This second save stores the values, priorities and category maps.
                        xoe.EFRepository(xoe.XObjects).Save("Save Changes");
                        if (data.Any(x => x.Name == "Key"))
                        {
                            Guid key = Guid.Parse((data.Where(x => x.Name == "Key").FirstOrDefault()).Value.ToString());
                            XSecurity.Watch(key, xobj.Id, new CommunicationBase().AddItem(new CommunicationBase()
                            {
                                Name = "AfterSaveState",
                                Value = ""
                            }));
                        }
                        // When Reference names an existing object, an XValue is inserted linking
                        // them, with Reference set to the saved object's Id and Object set to
                        // helper.Reference.
                        if (helper.Reference.HasValue)
                        {
                            if (xobj != null && xobj.Id > 0)
                            {
                                XObject xobjref = xoe.EFRepository(xoe.XObjects).Get(x => x.Id == helper.Reference, "Error Exist(s)");
                                if (xobjref != null)
                                {
                                    xoe.EFRepository(xoe.XValues).Insert(new XValue()
                                    {
                                        Reference = xobj.Id,
                                        Object = helper.Reference.Value
                                    }, "Error Insert")
                                    .Save("Save Changes");
                                }
                            }
                        }
                        // The new or updated Id is appended to the text, for example "success42".
                        return "success" + xobj.Id;
                    }
                    break;
                case SubmitAdActions.Clear:
                    if (!AdminKeyOnline(helper.SecKey)) return "denied";
                    xoe = new XOE();
                    xobj = null;
                    xobj = xoe.EFRepository(xoe.XObjects).Get(x => x.Id == helper.ObjId, "Error Exist(s)");
                    if (xobj != null)
                    {
                        // ClearProperties also runs for the Part/Html pair even when Html is
                        // empty.
                        xobj.ClearProperties(data, xoe);
                        xobj.ClearProperties(new CommunicationBase().AddItem(new CommunicationBase()
                        {
                            Name = helper.Part,
                            Value = helper.Html
                        }), xoe);

                        xoe.EFRepository(xoe.XObjects).Save("Save Changes");
                        return "success";
                    }
                    break;
                case SubmitAdActions.Delete:
                    if (!AdminKeyOnline(helper.SecKey)) return "denied";
                    xoe = new XOE();
                    xobj = null;
                    xobj = xoe.EFRepository(xoe.XObjects).Get(x => x.Id == helper.ObjId, "Error Exist(s)");
                    if (xobj != null)
                    {
                        // This is a soft delete. The previous Partition is recorded through
                        // NewInstanceL1, then the row is moved to Deleted instead of being
                        // removed.
                        xobj.NewInstanceL1(new { Partition = xobj.Partition }, xoe);
                        xobj.Partition = (Int32)Partitions.Deleted;
                        xoe.EFRepository(xoe.XObjects).Save("Save Changes");
                        return "success";
                    }
                    break;
                case SubmitAdActions.HideAll:
                    if (!AdminKeyOnline(helper.SecKey)) return "denied";
                    xoe = new XOE();
                    // Unlike Save, Partition is read here as a number: "5" gives 5, and
                    // non-numeric text gives 0.
                    Int32 part = helper.Partition.To(0);
                    // The Include loads values through to their terms, so the "show" lookup below
                    // can follow XProperty.XName.XTerm without separate loads.
                    List<XObject> xobjs = xoe.EFRepository(xoe.XObjects).Include("XValues.XProperty.XName.XTerm")
                        .Where(x => x.Partition.HasValue && x.Partition.Value == part).ToList();
                    if (xobjs != null)
                    {
                        foreach (XObject item in xobjs)
                        {
                            // Only the first "show" value of each object is turned off. The action
                            // returns "success" even when no object is in the partition.
                            XValue val = item.XValues.FirstOrDefault(x => x.XProperty != null && x.XProperty.XName.XTerm.Value == "show");
                            if (val != null)
                                val.Flag = false;
                        }
                        xoe.EFRepository(xoe.XObjects).Save("Save Changes");
                        return "success";
                    }
                    break;
                case SubmitAdActions.CatEdit:
                    if (!AdminKeyOnline(helper.SecKey)) return "denied";
                    xoe = new XOE();
                    // The term is found by ValueId, and its Value text is replaced with CatEdit.
                    XTerm term = xoe.EFRepository(xoe.XTerms).Get(x => x.ValueId == helper.CatTerm, "Error Exist(s)");
                    if (term != null)
                    {
                        term.Value = helper.CatEdit;
                        xoe.EFRepository(xoe.XTerms).Save("Save Changes");
                        return "success";
                    }
                    break;
            }

            // Reached for actions not handled above and when the targeted object or term is not
            // found.
            return base.Action(action, helper);
        }
    }
}
