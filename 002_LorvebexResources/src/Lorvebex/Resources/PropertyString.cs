/*
 * Holds a string value and its _En counterpart for a property, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyString
    {
        public long PropertyString_ID { get; set; }
        public string PropertyString_Value { get; set; }
        public string PropertyString_Value_En { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
