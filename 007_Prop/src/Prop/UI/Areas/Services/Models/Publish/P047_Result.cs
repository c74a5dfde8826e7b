/*
 * Row shape holding a product detail id with its product and published-object reference ids.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class P047_Result
    {
        public long ProductDtl_ID { get; set; }
        public long ProductDtl_Products_Ref { get; set; }
        public long ProductDtl_PubObjects_Ref { get; set; }
    }
}
