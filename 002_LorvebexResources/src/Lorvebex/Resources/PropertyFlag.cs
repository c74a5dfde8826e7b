/*
 * Holds one short value for a property, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyFlag
    {
        public long PropertyFlag_ID { get; set; }
        public short PropertyFlag_Value { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
