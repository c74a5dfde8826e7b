/*
 * Image child of an XValue holding string Value and Title; brands link to it through their Image
 * id, and GetValue<XImage> returns this whole row.
 */
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XImage
    {
        public XImage()
        {
            this.XBrands = new HashSet<XBrand>();
        }

        public long ValueId { get; set; }
        public string Value { get; set; }
        public string Title { get; set; }

        public virtual ICollection<XBrand> XBrands { get; set; }
        public virtual XValue XValue { get; set; }
    }
}
