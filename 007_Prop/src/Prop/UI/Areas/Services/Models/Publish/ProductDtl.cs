/*
 * Offer settings for a product against one published object. They cover gift-use and unlimited
 * flags, an int coupon, and double price, discount, bon, off-tender and end-tender values, with
 * child object rows and property values.
 */
using System.Collections.Generic;
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class ProductDtl
    {
        public ProductDtl()
        {
            this.ProductPubObjectDtls = new HashSet<ProductPubObjectDtl>();
            this.PropertyValueDtls = new HashSet<PropertyValueDtl>();
        }
        public long ProductDtl_ID { get; set; }
        public long ProductDtl_Products_Ref { get; set; }
        public long ProductDtl_PubObjects_Ref { get; set; }
        public bool ProductDtl_UseTheGift { get; set; }
        public bool ProductDtl_Unlimited { get; set; }
        public int ProductDtl_Coupon { get; set; }
        /// <summary>
        /// These amounts are doubles, so sums can carry binary rounding; compare them with a
        /// tolerance rather than ==.
        /// </summary>
        public double ProductDtl_Price { get; set; }
        public double ProductDtl_Discount { get; set; }
        public double ProductDtl_Bon { get; set; }
        public double ProductDtl_OffTender { get; set; }
        public double ProductDtl_EndTender { get; set; }
        public virtual Product Product { get; set; }
        public virtual ICollection<ProductPubObjectDtl> ProductPubObjectDtls { get; set; }
        public virtual ICollection<PropertyValueDtl> PropertyValueDtls { get; set; }
    }
}
