/*
 * Guid child of an XValue, read by GetValue<Guid>.
 */
using System;

namespace Prop.Models.XObject
{
    public partial class XGuid
    {
        public long ValueId { get; set; }
        public Nullable<System.Guid> Value { get; set; }

        public virtual XValue XValue { get; set; }
    }
}
