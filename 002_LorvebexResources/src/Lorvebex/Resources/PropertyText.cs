/*
 * Holds a text value and its _En counterpart, each a string, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyText
    {
        public long PropertyText_ID { get; set; }
        public string PropertyText_Value { get; set; }
        public string PropertyText_Value_En { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
