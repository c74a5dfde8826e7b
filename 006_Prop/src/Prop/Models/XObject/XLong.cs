/*
 * Long child of an XValue; Extensions.Value casts its boxed value to long when formatting.
 */
using System;

namespace Prop.Models.XObject
{
    public partial class XLong
    {
        public long ValueId { get; set; }
        public Nullable<long> Value { get; set; }

        public virtual XValue XValue { get; set; }
    }
}
