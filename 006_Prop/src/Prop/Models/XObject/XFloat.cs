/*
 * Double child of an XValue, read by GetValue<double>.
 */
using System;

namespace Prop.Models.XObject
{
    public partial class XFloat
    {
        public long ValueId { get; set; }
        public Nullable<double> Value { get; set; }

        public virtual XValue XValue { get; set; }
    }
}
