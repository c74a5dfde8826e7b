/*
 * Holds a short string value plus a second value in the _En field, tied to a single
 * PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyShortString
    {
        public long PropertyShortString_ID { get; set; }
        public string PropertyShortString_Value { get; set; }
        public string PropertyShortString_Value_En { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
