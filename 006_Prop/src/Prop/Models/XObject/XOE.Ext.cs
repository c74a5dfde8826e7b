using System;
using System.Collections.Generic;
using System.Linq;
using Prop.Models.XObject.Helpers;

namespace Prop.Models.XObject
{
    /// <summary>
    /// Each call opens its own XOE context; Values leaves it open for the values' lazy loads.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Returns names of this object's properties starting with startPart, sorted; duplicates
        /// are kept.
        /// </summary>
        public static List<string> PropertiesStartWith(this long objectId, string startPart)
        {
            using (var o = new XOE())
                return o.EFRepository<XOE, XValue>(o.XValues)
                    .Include("XDateTime", "XFloat", "XGuid", "XImage", "XLong", "XString", "XText", "XWord", "XTemp")
                    .Where(x => x.Object == objectId && x.XProperty.XName.XTerm.Value.StartsWith(startPart))
                    .Select(x => x.XProperty.XName.XTerm.Value).OrderBy(x => x)
                    .ToList();
        }

        /// <summary>
        /// y is the property name; d is the fallback and p a format or the text for false.
        /// </summary>
        public static string Value(this List<XValue> values, string y, string d = "", string p = "")
        {
            // A missing property gives null to Face, and a null Value then returns d.
            var r = values.Where(x => x.XProperty.XName.XTerm.Value == y).FirstOrDefault().Face<ValueFace, XValue>().Value;
            // With p set, true gives d, false gives p; other values use p as a long format, e.g.
            // 1500 with "N0" gives "1,500".
            return r == null ? d : (
                string.IsNullOrEmpty(p) ? r.ToString() : (
                r.ToString().ToLower() == "true" ? d : (
                r.ToString().ToLower() == "false" ? p : (
                    (Func<string>)(() => { try { return ((long)r).ToString(p); } catch { return r.ToString(); } }))())));
        }

        /// <summary>
        /// Loads every value of the object with all typed rows eagerly, for use with Value.
        /// </summary>
        public static List<XValue> Values(this long obj)
        {
            var o = new XOE();
            return
                o.EFRepository<XOE, XValue>(o.XValues)
                .Include("XDateTime", "XFloat", "XGuid", "XImage", "XLong", "XString", "XText", "XWord", "XTemp")
                .Where(x => x.Object == obj).Select(x => x).ToList();
        }
    }
}
