/*
 * Entity for an image value with its text and title, tied to one PropertyValueDtl.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class PropertyImage
    {
        public long PropertyImage_ID { get; set; }
        public string PropertyImage_Value { get; set; }
        public string PropertyImageTitle { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
