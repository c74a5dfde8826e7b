/*
 * Holds one double-precision value for a property, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyFloat
    {
        public long PropertyFloat_ID { get; set; }
        public double PropertyFloat_Value { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
