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
            using (var xoe = new XOE())
                return xoe.EFRepository<XOE, XValue>(xoe.XValues)
                    .Include("XDateTime", "XFloat", "XGuid", "XImage", "XLong", "XString", "XText", "XWord", "XTemp")
                    .Where(x => x.Object == objectId && x.XProperty.XName.XTerm.Value.StartsWith(startPart))
                    .Select(x => x.XProperty.XName.XTerm.Value).OrderBy(x => x)
                    .ToList();
        }

        /// <summary>
        /// name is the property name; fallback is the fallback and format a format or the text for
        /// false.
        /// </summary>
        public static string Value(this List<XValue> values, string name, string fallback = "", string format = "")
        {
            // A missing property gives null to Face, and a null Value then returns fallback.
            var value = values.Where(x => x.XProperty.XName.XTerm.Value == name).FirstOrDefault().Face<ValueFace, XValue>().Value;
            // With format set, true gives fallback, false gives format; other values use format as a
            // long format, e.g. 1500 with "N0" gives "1,500".
            return value == null ? fallback : (
                string.IsNullOrEmpty(format) ? value.ToString() : (
                value.ToString().ToLower() == "true" ? fallback : (
                value.ToString().ToLower() == "false" ? format : (
                    (Func<string>)(() => { try { return ((long)value).ToString(format); } catch { return value.ToString(); } }))())));
        }

        /// <summary>
        /// Loads every value of the object with all typed rows eagerly, for use with Value.
        /// </summary>
        public static List<XValue> Values(this long obj)
        {
            var xoe = new XOE();
            return
                xoe.EFRepository<XOE, XValue>(xoe.XValues)
                .Include("XDateTime", "XFloat", "XGuid", "XImage", "XLong", "XString", "XText", "XWord", "XTemp")
                .Where(x => x.Object == obj).Select(x => x).ToList();
        }
    }
}
