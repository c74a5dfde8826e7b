/*
 * Holds one 64-bit integer value for a property, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyBigInt
    {
        public long PropertyBigInt_ID { get; set; }
        public long PropertyBigInt_Value { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
