/*
 * Holds an image value string and its title for a property, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyImage
    {
        public long PropertyImage_ID { get; set; }
        public string PropertyImage_Value { get; set; }
        public string PropertyImageTitle { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
