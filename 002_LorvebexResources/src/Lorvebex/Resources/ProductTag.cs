/*
 * Joins one product to one tag, holding both key values alongside the Product and Tag references.
 */
namespace Lorvebex.Resources
{
    public partial class ProductTag
    {
        public long ProductTag_ID { get; set; }
        public long ProductTag_Products_Ref { get; set; }
        public long ProductTag_Tags_Ref { get; set; }
    
        public virtual Product Product { get; set; }
        public virtual Tag Tag { get; set; }
    }
}
