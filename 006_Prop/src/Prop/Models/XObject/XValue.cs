/*
 * One value row of an object: Object and Property hold the owner and property ids, Flag holds a
 * boolean value, and each typed child from XDateTime to XTemp may hold the actual data. ValueFace
 * takes the first non-null child in its fixed order and falls back to Flag when none is set.
 */
using System;

namespace Prop.Models.XObject
{
    public partial class XValue
    {
        public long Id { get; set; }
        public Nullable<long> Property { get; set; }
        public Nullable<long> Object { get; set; }
        public Nullable<bool> Flag { get; set; }
        public Nullable<double> Weight { get; set; }
        public Nullable<long> Reference { get; set; }
        /// <summary>
        /// Log_Object, Log_Time and Log_User are all nullable, so a row may lack any of them.
        /// </summary>
        public Nullable<long> Log_Object { get; set; }
        public Nullable<System.DateTime> Log_Time { get; set; }
        public Nullable<long> Log_User { get; set; }

        public virtual XDateTime XDateTime { get; set; }
        public virtual XFloat XFloat { get; set; }
        public virtual XGuid XGuid { get; set; }
        public virtual XImage XImage { get; set; }
        public virtual XLong XLong { get; set; }
        public virtual XObject XObject { get; set; }
        public virtual XProperty XProperty { get; set; }
        public virtual XString XString { get; set; }
        public virtual XText XText { get; set; }
        public virtual XWord XWord { get; set; }
        public virtual XTemp XTemp { get; set; }
        /// <summary>
        /// XObject1 is a second object link apart from XObject; Extensions filters on the Object
        /// column, not on either link.
        /// </summary>
        public virtual XObject XObject1 { get; set; }
        public virtual XTerm XTerm { get; set; }
    }
}
