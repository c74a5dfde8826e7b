/*
 * Row naming one more published object for a product detail by reference id, with navigation back
 * to its ProductDtl.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class ProductPubObjectDtl
    {
        public long ProductPubObjectDtls_ID { get; set; }
        public long ProductPubObjectDtls_ProductDtls_Ref { get; set; }
        public long ProductPubObjectDtls_PubObjects_Ref { get; set; }
        public virtual ProductDtl ProductDtl { get; set; }
    }
}
