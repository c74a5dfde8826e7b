/*
 * Brand entity: Name and Image are long ids, with XName, XImage and XObjects as the related rows.
 */
using System;
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XBrand
    {
        /// <summary>
        /// XObjects starts as an empty set, so a new brand can take objects at once.
        /// </summary>
        public XBrand()
        {
            this.XObjects = new HashSet<XObject>();
        }

        public long Name { get; set; }
        public Nullable<long> Image { get; set; }

        public virtual XImage XImage { get; set; }
        public virtual ICollection<XObject> XObjects { get; set; }
        public virtual XName XName { get; set; }
    }
}
