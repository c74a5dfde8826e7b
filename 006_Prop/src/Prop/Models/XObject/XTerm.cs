/*
 * Text entity; its Value is the name string that Extensions compares and returns.
 */
namespace Prop.Models.XObject
{
    public partial class XTerm
    {
        public long ValueId { get; set; }
        public string Value { get; set; }

        public virtual XName XName { get; set; }
        public virtual XValue XValue { get; set; }
    }
}
