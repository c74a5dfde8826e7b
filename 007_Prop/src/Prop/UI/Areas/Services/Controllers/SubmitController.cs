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
        public static ConcurrentDictionary<string, List<KV<long, string>>> BaseCache { get; set; } = new ConcurrentDictionary<string, List<KV<long, string>>>(); // prp , cat

        protected override object ActionKey(System.Guid action, XSubmit helper)
        {
            // init
            var cook = MvcUserInterfaceExtentionMethods.Get(new MemberShipCook(), "User01");
            var admin = MvcUserInterfaceExtentionMethods.Get(new MemberShipCook(), "Admin01");
            var OE = new XOE();
            // init BaseCache
            if (BaseCache == null) BaseCache = new ConcurrentDictionary<string, List<KV<long, string>>>();
            BaseCache["prp"] = EFExtentionMethods.EFRepository(OE, OE.XProperties).Include(new[] { "XName.XTerm" }).Select(x => new KV<long, string> { Key = x.Name, Value = x.XName.XTerm.Value }).ToList();
            List<KV<string, XProperty>> newprp = new List<KV<string, XProperty>>();
            BaseCache["cat"] = EFExtentionMethods.EFRepository(OE, OE.XCategories).Filter(x => true, "Error Exist(s)").Select(x => new KV<long, string> { Key = x.Name, Value = x.Name.ToString() }).ToList();
            // init
            CommunicationBase STR = new CommunicationBase();
            // detect STR
            try
            {
                STR = helper.Data.JsonTo(new CommunicationBase());
                foreach (var II in STR)
                {
                    II.Name = II.Name.Replace("\"", "").Replace("'", "").ToLower().Trim();
                    II.Value = II.Value.ToString().Replace("\"", "").Replace("'", "");
                }
            }
            catch (Exception E)
            {
                throw new Exception("Data:JSON# " + E.TakeError());
            }
            // get object
            XObject OBJ = null;
            if (helper.Id != null)
            {
                OBJ = EFExtentionMethods.EFRepository(OE, OE.XObjects).Get(x => x.Id == helper.Id.Value, "Error Exist(s)");
            }
            // adjust category
            var ExistsCat = false;
            if (helper.Id != null && OBJ != null && helper.Cats != null && helper.Cats.Count > 0 && OBJ.XCategoryObjectMaps.FirstOrDefault() != null)
            {
                OBJ.XCategoryObjectMaps.FirstOrDefault().Category = helper.Cats[0];
                ExistsCat = true;
            }
            // create new object
            if (OBJ == null && helper.Id != null)
                throw new Exception("Id:NotFound. ");
            if (OBJ == null) // create new
            {
                OBJ = CreateNew(helper, OE);
            }
            OBJ.Partition = (int)helper.Part;
            // objects category
            if (!ExistsCat) AppendCategories(helper, OBJ);
            // append category to property
            AppendPriorities(helper, OBJ);
            // append system properties
            AppendSpecialSystemProperties(helper, cook, admin, STR);
            // change values to log
            MoveChangedDataToLog(helper, cook, OE, STR);
            // set values to model
            AppendProperties(newprp, STR, OBJ);
            // insert values 
            var RE = EFExtentionMethods.EFRepository(OE, OE.XObjects).Save("Save Changes");
            // result
            return RE.HasError ? RE.ErrorResult : (OBJ.Id > 0 ? "success|" + OBJ.Id : null);
        }

        private static void AppendSpecialSystemProperties(XSubmit helper, MemberShipCook cook, MemberShipCook admin, CommunicationBase STR)
        {
            if (helper.Id == null && cook != null)
            {
                STR.Add(new CommunicationBase { Name = "tmp_User1", Value = UserData(cook, admin) });
            }
            else if (cook != null)
            {
                STR.Add(new CommunicationBase { Name = "tmp_User2", Value = UserData(cook, admin) });
            }
        }

        private static void MoveChangedDataToLog(XSubmit helper, MemberShipCook cook, XOE OE, CommunicationBase STR)
        {
            // init
            var sNow = DateTime.Now;
            // move values to log
            if (helper.Id != null)
            {
                // values
                var values = EFExtentionMethods.EFRepository(OE, OE.XValues).Filter(x => x.Object == helper.Id.Value, "Error Exist(s)").ToList();
                foreach (var st in STR)
                {
                    // init
                    long prp = 0;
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

        private static string UserData(MemberShipCook cook, MemberShipCook admin)
        {
            return cook.Helper + "|" + (admin != null && admin.IsAdmin()).ToString() + "|" + DateTime.Now.ToString() + "|" + HttpContext.Current.Request.UserHostName;
        }

        private static void AppendProperties(List<KV<string, XProperty>> newprp, CommunicationBase STR, XObject OBJ)
        {
            // write values
            if (STR.Count > 0)
            {
                foreach (var st in STR)
                {
                    long? prp = null; XProperty xprp = null;
                    // create new property
                    CheckNewProperty(newprp, st, ref prp, ref xprp);
                    // create PropertyValue
                    CreatePropertyValue(OBJ, st, prp, xprp);
                } // s t r
            } // if STR
        }

        private static XObject CreateNew(XSubmit helper, XOE OE)
        {
            XObject OBJ = new XObject(); OBJ.Partition = (int)helper.Part;
            OBJ.XPriority = new XPriority { P2 = DateTime.Now.Ticks };
            if (helper.Parent != null) OBJ.XValues1.Add(new XValue { Object = helper.Parent.Value });
            EFExtentionMethods.EFRepository(OE, OE.XObjects).Insert(OBJ, "Error Insert");
            return OBJ;
        }

        private static void AppendCategories(XSubmit helper, XObject OBJ)
        {
            if (helper.Cats != null)
            {
                foreach (var ct in helper.Cats)
                {
                    if (BaseCache["cat"].Any(x => x.Key == ct))
                        OBJ.XCategoryObjectMaps.Add(new XCategoryObjectMap { XObject = OBJ, Category = ct });
                }
            }
        }

        private static void AppendPriorities(XSubmit helper, XObject OBJ)
        {
            if (helper.Priorities != null)
            {
                for (int i = 0; i <= 7; i++)
                {
                    if (helper.Priorities.Count > i && helper.Priorities[i] > 0)
                    {
                        switch (i)
                        {
                            case 1: OBJ.XPriority.P1 = helper.Priorities[i]; break;
                            case 2: OBJ.XPriority.P2 = helper.Priorities[i]; break;
                            case 3: OBJ.XPriority.P3 = helper.Priorities[i]; break;
                            case 4: OBJ.XPriority.P4 = helper.Priorities[i]; break;
                            case 5: OBJ.XPriority.P5 = helper.Priorities[i]; break;
                            case 6: OBJ.XPriority.P6 = helper.Priorities[i]; break;
                            case 7: OBJ.XPriority.P7 = helper.Priorities[i]; break;
                        }
                    }
                }
            }
        }

        private static void CreatePropertyValue(XObject OBJ, ICommunication st, long? prp, XProperty xprp)
        {
            if (st.Value.ToString().ToLower() == "false" || st.Value.ToString().ToLower() == "true")
            {
                OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, Flag = bool.Parse(st.Value.ToString().ToLower()) });
            }
            else if (st.Name.IndexOf("tmp_") == 0)
            {
                OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, XTemp = new XTemp { Value = st.Value.ToString() } });
            }
            else if (st.Value.Is(0) || st.Value.Is(0L))
            {
                OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, XLong = new XLong { Value = st.Value.To<long>(0L) } });
            }
            else if (st.Value.Is(0F) || st.Value.Is(0D))
            {
                OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, XFloat = new XFloat { Value = st.Value.To<double>(0D) } });
            }
            else if (st.Value.Is(new Guid()))
            {
                OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, XGuid = new XGuid { Value = st.Value.To(new Guid()) } });
            }
            else if (st.Value.Is(new DateTime()))
            {
                OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, XDateTime = new XDateTime { Value = st.Value.To(new DateTime()) } });
            }
            else 
            {
                if (st.Value.ToString().Length > 30) OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, XText = new XText { Value = st.Value.ToString() } }); // Text
                else OBJ.XValues.Add(new XValue { Property = prp, XProperty = xprp, XWord = new XWord { Value = st.Value.ToString() } }); // Word
            }
        }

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
