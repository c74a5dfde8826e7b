/*
 * Property entity whose readable name is XName.XTerm.Value; XValues, started empty, holds the
 * values set for it.
 */
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XProperty
    {
        public XProperty()
        {
            this.XValues = new HashSet<XValue>();
        }

        public long Name { get; set; }

        public virtual ICollection<XValue> XValues { get; set; }
        public virtual XName XName { get; set; }
    }
}
