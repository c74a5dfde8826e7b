/*
 * Product entity with a group reference, a code and a place, owning property-value details and
 * per-object product details; the constructor sets both collections to empty sets.
 */
using System.Collections.Generic;
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class Product
    {
        public Product()
        {
            this.PropertyValueDtls = new HashSet<PropertyValueDtl>();
            this.ProductDtls = new HashSet<ProductDtl>();
        }
        public long Product_ID { get; set; }
        public long Product_Groups_Ref { get; set; }
        public string Product_Code { get; set; }
        public string Product_Place { get; set; }
        public virtual ICollection<PropertyValueDtl> PropertyValueDtls { get; set; }
        public virtual ICollection<ProductDtl> ProductDtls { get; set; }
    }
}
