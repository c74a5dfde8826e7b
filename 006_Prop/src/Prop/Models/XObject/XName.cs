/*
 * Name entity whose text lives in the linked XTerm; brands, categories, groups, locations and
 * properties each reach their text through it, as in XProperty.XName.XTerm.Value.
 */
namespace Prop.Models.XObject
{
    public partial class XName
    {
        public long Term { get; set; }

        public virtual XBrand XBrand { get; set; }
        public virtual XCategory XCategory { get; set; }
        public virtual XGroup XGroup { get; set; }
        public virtual XLocation XLocation { get; set; }
        public virtual XTerm XTerm { get; set; }
        public virtual XProperty XProperty { get; set; }
    }
}
