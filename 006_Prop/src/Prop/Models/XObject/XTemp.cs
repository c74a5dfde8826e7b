/*
 * Child of an XValue with Value and Text strings; ValueFace checks it last among children.
 */
namespace Prop.Models.XObject
{
    public partial class XTemp
    {
        public long ValueId { get; set; }
        public string Value { get; set; }
        public string Text { get; set; }

        public virtual XValue XValue { get; set; }
    }
}
