/*
 * Word child of an XValue; unlike the other children it also has an XObjects collection, started
 * empty in the constructor.
 */
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XWord
    {
        public XWord()
        {
            this.XObjects = new HashSet<XObject>();
        }

        public long ValueId { get; set; }
        public string Value { get; set; }

        public virtual XValue XValue { get; set; }
        public virtual ICollection<XObject> XObjects { get; set; }
    }
}
