/*
 * Text child of an XValue, checked after XString by ValueFace.
 */
namespace Prop.Models.XObject
{
    public partial class XText
    {
        public long ValueId { get; set; }
        public string Value { get; set; }

        public virtual XValue XValue { get; set; }
    }
}
