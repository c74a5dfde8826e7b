/*
 * Holds a word value and its _En counterpart as strings, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyWord
    {
        public long PropertyWord_ID { get; set; }
        public string PropertyWord_Value { get; set; }
        public string PropertyWord_Value_En { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
