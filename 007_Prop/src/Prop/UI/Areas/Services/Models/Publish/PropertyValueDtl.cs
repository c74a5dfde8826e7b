/*
 * Entity tying a required property to an optional product and an optional product detail, each key
 * matched by a navigation property, plus an optional image.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    using System;
    
    public partial class PropertyValueDtl
    {
        public long PropertyValueDtl_ID { get; set; }
        public Nullable<long> PropertyValueDtl_Products_Ref { get; set; }
        public Nullable<long> PropertyValueDtl_ProductDtls_Ref { get; set; }
        public long PropertyValueDtl_Properties_Ref { get; set; }
    
        public virtual Product Product { get; set; }
        public virtual Property Property { get; set; }
        public virtual PropertyImage PropertyImage { get; set; }
        public virtual ProductDtl ProductDtl { get; set; }
    }
}
