/*
 * Creates or updates a generic object from a JSON list of name/value pairs. ActionKey rebuilds the
 * shared property and category cache, loads the object or creates it, and sets its partition,
 * categories and priorities. It then moves the values being replaced into the log and writes each
 * pair as a typed value. Everything is saved in one call at the end. The static helpers read
 * BaseCache, so they rely on ActionKey filling it first. Names that are not in the cache become
 * new properties, shared within one request through the newprp list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Prop.UI.Areas.Submit.Controllers;
using Prop.Models.XObject;

namespace Prop.UI.Areas.Services.Controllers
{
    public class SubmitController : ApiBaseController<Nan, Nan, XSubmit, NanEnum, Guid> 
    {
        /// <summary>
        /// Static, so it is shared by all requests and threads. "prp" pairs each property's key
        /// with its term text, and "cat" pairs each category key with its own string form. Both
        /// entries are overwritten on every ActionKey call.
        /// </summary>
        public static ConcurrentDictionary<string, List<KV<long, string>>> BaseCache { get; set; } = new ConcurrentDictionary<string, List<KV<long, string>>>(); // prp , cat

        /// <summary>
        /// The order of the steps matters. User stamps are added to data before logging, so an
        /// existing tmp_User2 value is logged too. Logging detaches the old values before
        /// AppendProperties adds the new ones for the same properties. The return value is
        /// "success|id", the save error result, or null when no id was assigned.
        /// </summary>
        protected override object ActionKey(System.Guid action, XSubmit helper)
        {
            // init
            var cook = MvcUserInterfaceExtentionMethods.Get(new MemberShipCook(), "User01");
            // Either cookie may be missing. A null cook skips the user stamps and leaves Log_User
            // null.
            var admin = MvcUserInterfaceExtentionMethods.Get(new MemberShipCook(), "Admin01");
            var xoe = new XOE();
            // init BaseCache
            if (BaseCache == null) BaseCache = new ConcurrentDictionary<string, List<KV<long, string>>>();
            // Lookups later match on Value, the term text, and read Key as the property reference.
            BaseCache["prp"] = EFExtentionMethods.EFRepository(xoe, xoe.XProperties).Include(new[] { "XName.XTerm" }).Select(x => new KV<long, string> { Key = x.Name, Value = x.XName.XTerm.Value }).ToList();
            List<KV<string, XProperty>> newprp = new List<KV<string, XProperty>>();
            // The filter accepts every row, so all categories are cached. Only Key is used later,
            // to check requested category ids.
            BaseCache["cat"] = EFExtentionMethods.EFRepository(xoe, xoe.XCategories).Filter(x => true, "Error Exist(s)").Select(x => new KV<long, string> { Key = x.Name, Value = x.Name.ToString() }).ToList();
            // init
            CommunicationBase data = new CommunicationBase();
            // detect data
            try
            {
                // Names lose their quotes and are lowercased and trimmed, for example "\"Color \""
                // becomes "color". Values lose their quotes and become strings, so the type tests
                // downstream work on text. Any parse or cleanup failure is rethrown with a
                // "Data:JSON# " prefix.
                data = helper.Data.JsonTo(new CommunicationBase());
                foreach (var item in data)
                {
                    item.Name = item.Name.Replace("\"", "").Replace("'", "").ToLower().Trim();
                    item.Value = item.Value.ToString().Replace("\"", "").Replace("'", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Data:JSON# " + ex.TakeError());
            }
            // get object
            XObject xobj = null;
            if (helper.Id != null)
            {
                xobj = EFExtentionMethods.EFRepository(xoe, xoe.XObjects).Get(x => x.Id == helper.Id.Value, "Error Exist(s)");
            }
            // adjust category
            var ExistsCat = false;
            // For an existing object that already has a category map, only the first map is
            // retargeted, to the first requested category, and the other ids in Cats are ignored.
            // ExistsCat then stops AppendCategories from adding more.
            if (helper.Id != null && xobj != null && helper.Cats != null && helper.Cats.Count > 0 && xobj.XCategoryObjectMaps.FirstOrDefault() != null)
            {
                xobj.XCategoryObjectMaps.FirstOrDefault().Category = helper.Cats[0];
                ExistsCat = true;
            }
            // create new object
            if (xobj == null && helper.Id != null)
                throw new Exception("Id:NotFound. ");
            // A null here means no Id was sent, because an Id that was not found has already
            // thrown.
            if (xobj == null) // create new
            {
                xobj = CreateNew(helper, xoe);
            }
            // The partition is overwritten on updates as well as on creation.
            xobj.Partition = (int)helper.Part;
            // objects category
            if (!ExistsCat) AppendCategories(helper, xobj);
            // append category to property
            AppendPriorities(helper, xobj);
            // append system properties
            AppendSpecialSystemProperties(helper, cook, admin, data);
            // change values to log
            MoveChangedDataToLog(helper, cook, xoe, data);
            // set values to model
            AppendProperties(newprp, data, xobj);
            // insert values 
            var saveResult = EFExtentionMethods.EFRepository(xoe, xoe.XObjects).Save("Save Changes");
            // result
            return saveResult.HasError ? saveResult.ErrorResult : (xobj.Id > 0 ? "success|" + xobj.Id : null);
        }

        /// <summary>
        /// A new object is stamped with tmp_User1 and an update with tmp_User2. The tmp_ prefix
        /// makes CreatePropertyValue store the stamp as a temp value. No stamp is added without a
        /// user cookie.
        /// </summary>
        private static void AppendSpecialSystemProperties(XSubmit helper, MemberShipCook cook, MemberShipCook admin, CommunicationBase data)
        {
            if (helper.Id == null && cook != null)
            {
                data.Add(new CommunicationBase { Name = "tmp_User1", Value = UserData(cook, admin) });
            }
            else if (cook != null)
            {
                data.Add(new CommunicationBase { Name = "tmp_User2", Value = UserData(cook, admin) });
            }
        }

        /// <summary>
        /// Runs only for updates. For each incoming name that matches a cached property, every
        /// current value of that property is detached from the object and re-pointed to it as a log
        /// entry. All entries share one timestamp. Names that are not in the cache have nothing to
        /// log.
        /// </summary>
        private static void MoveChangedDataToLog(XSubmit helper, MemberShipCook cook, XOE xoe, CommunicationBase data)
        {
            // init
            var sNow = DateTime.Now;
            // move values to log
            if (helper.Id != null)
            {
                // values
                var values = EFExtentionMethods.EFRepository(xoe, xoe.XValues).Filter(x => x.Object == helper.Id.Value, "Error Exist(s)").ToList();
                foreach (var st in data)
                {
                    // init
                    long prp = 0;
                    // The incoming name is already lowercased, but the cached term text is only
                    // trimmed, so a term stored with capitals does not match.
                    if (BaseCache["prp"].Any(x => x.Value.Trim() == st.Name.Trim())) prp = BaseCache["prp"].First(x => x.Value.Trim() == st.Name.Trim()).Key;
                    if (prp != 0)
                    {
                        var updating = values.Where(x => x.Property == prp).ToList();
                        foreach (var up in updating)
                        {
                            up.Object = null;
                            up.Log_Object = helper.Id;
                            up.Log_Time = sNow;
                            up.Log_User = cook == null ? null : (long?)cook.UserId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds "helper|isAdmin|time|host". For example, a user helper "u1" without an admin
        /// cookie gives "u1|False|&lt;now&gt;|&lt;host&gt;".
        /// </summary>
        private static string UserData(MemberShipCook cook, MemberShipCook admin)
        {
            return cook.Helper + "|" + (admin != null && admin.IsAdmin()).ToString() + "|" + DateTime.Now.ToString() + "|" + HttpContext.Current.Request.UserHostName;
        }

        /// <summary>
        /// newprp is shared across the loop, so two pairs with the same unknown name reuse one new
        /// XProperty instead of creating two.
        /// </summary>
        private static void AppendProperties(List<KV<string, XProperty>> newprp, CommunicationBase data, XObject xobj)
        {
            // write values
            if (data.Count > 0)
            {
                foreach (var st in data)
                {
                    long? prp = null; XProperty xprp = null;
                    // create new property
                    CheckNewProperty(newprp, st, ref prp, ref xprp);
                    // create PropertyValue
                    CreatePropertyValue(xobj, st, prp, xprp);
                } // data
            } // if data
        }

        /// <summary>
        /// P2 is seeded with the current ticks. A parent is linked through an XValue whose Object
        /// is the parent id. The insert only queues the object; it is saved with the final Save in
        /// ActionKey.
        /// </summary>
        private static XObject CreateNew(XSubmit helper, XOE xoe)
        {
            XObject xobj = new XObject(); xobj.Partition = (int)helper.Part;
            xobj.XPriority = new XPriority { P2 = DateTime.Now.Ticks };
            if (helper.Parent != null) xobj.XValues1.Add(new XValue { Object = helper.Parent.Value });
            EFExtentionMethods.EFRepository(xoe, xoe.XObjects).Insert(xobj, "Error Insert");
            return xobj;
        }

        /// <summary>
        /// Only ids present in the cached category list are mapped, and unknown ids are dropped
        /// without error.
        /// </summary>
        private static void AppendCategories(XSubmit helper, XObject xobj)
        {
            if (helper.Cats != null)
            {
                foreach (var ct in helper.Cats)
                {
                    if (BaseCache["cat"].Any(x => x.Key == ct))
                        xobj.XCategoryObjectMaps.Add(new XCategoryObjectMap { XObject = xobj, Category = ct });
                }
            }
        }

        /// <summary>
        /// Index i sets P i for i from 1 to 7. Index 0 and anything past 7 are not used, and values
        /// of 0 or less leave the existing priority as it is. For example, [5, 3, 0, 9] sets P1=3
        /// and P3=9.
        /// </summary>
        private static void AppendPriorities(XSubmit helper, XObject xobj)
        {
            if (helper.Priorities != null)
            {
                for (int i = 0; i <= 7; i++)
                {
                    if (helper.Priorities.Count > i && helper.Priorities[i] > 0)
                    {
                        switch (i)
                        {
                            case 1: xobj.XPriority.P1 = helper.Priorities[i]; break;
                            case 2: xobj.XPriority.P2 = helper.Priorities[i]; break;
                            case 3: xobj.XPriority.P3 = helper.Priorities[i]; break;
                            case 4: xobj.XPriority.P4 = helper.Priorities[i]; break;
                            case 5: xobj.XPriority.P5 = helper.Priorities[i]; break;
                            case 6: xobj.XPriority.P6 = helper.Priorities[i]; break;
                            case 7: xobj.XPriority.P7 = helper.Priorities[i]; break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first matching branch decides the storage type. "true" or "false" in any case
        /// becomes a Flag, even on a tmp_ name. Next, tmp_ names go to a temp value. Then the Is
        /// tests are tried in order: long, float or double, Guid, DateTime. The text fallback is
        /// last.
        /// </summary>
        private static void CreatePropertyValue(XObject xobj, ICommunication st, long? prp, XProperty xprp)
        {
            if (st.Value.ToString().ToLower() == "false" || st.Value.ToString().ToLower() == "true")
            {
                xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, Flag = bool.Parse(st.Value.ToString().ToLower()) });
            }
            else if (st.Name.IndexOf("tmp_") == 0)
            {
                xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, XTemp = new XTemp { Value = st.Value.ToString() } });
            }
            else if (st.Value.Is(0) || st.Value.Is(0L))
            {
                xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, XLong = new XLong { Value = st.Value.To<long>(0L) } });
            }
            else if (st.Value.Is(0F) || st.Value.Is(0D))
            {
                xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, XFloat = new XFloat { Value = st.Value.To<double>(0D) } });
            }
            else if (st.Value.Is(new Guid()))
            {
                xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, XGuid = new XGuid { Value = st.Value.To(new Guid()) } });
            }
            else if (st.Value.Is(new DateTime()))
            {
                xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, XDateTime = new XDateTime { Value = st.Value.To(new DateTime()) } });
            }
            else 
            {
                // A value of 31 or more characters becomes XText, and one of up to 30 becomes
                // XWord.
                if (st.Value.ToString().Length > 30) xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, XText = new XText { Value = st.Value.ToString() } }); // Text
                else xobj.XValues.Add(new XValue { Property = prp, XProperty = xprp, XWord = new XWord { Value = st.Value.ToString() } }); // Word
            }
        }

        /// <summary>
        /// prp is set when the cleaned name matches a cached term. xprp is set when the name was
        /// already created earlier in this request. Only when both miss is a new property with its
        /// own name and term built and remembered in newprp.
        /// </summary>
        private static void CheckNewProperty(List<KV<string, XProperty>> newprp, ICommunication st, ref long? prp, ref XProperty xprp)
        {
            if (BaseCache["prp"].Any(x => x.Value.Trim() == st.Name.Replace("\"", "").Replace("'", "").Trim()))
                prp = BaseCache["prp"].First(x => x.Value.Trim() == st.Name.Replace("\"", "").Replace("'", "").Trim()).Key;
            if (newprp.Any(x => x.Key.Trim() == st.Name.Replace("\"", "").Replace("'", "").Trim()))
                xprp = newprp.First(x => x.Key.Trim() == st.Name.Replace("\"", "").Replace("'", "").Trim()).Value;
            if (prp == null && xprp == null)
            {
                xprp = new XProperty { XName = new XName { XTerm = new XTerm { XValue = new XValue(), Value = st.Name.Replace("\"", "").Replace("'","").Trim() } } };
                newprp.Add(new KV<string, XProperty> { Key = st.Name.Trim(), Value = xprp });
            }
        }
    }
}
