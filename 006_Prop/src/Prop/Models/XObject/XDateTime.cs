/*
 * Date-time child of an XValue; ValueFace checks it first.
 */
using System;

namespace Prop.Models.XObject
{
    public partial class XDateTime
    {
        public long ValueId { get; set; }
        public Nullable<System.DateTime> Value { get; set; }

        public virtual XValue XValue { get; set; }
    }
}
