/*
 * Attaches a property value to a product or a ProductDtl, and to a required Property, through key
 * values. It has one single reference per typed value holder, from PropertyBigInt through
 * PropertyWord, and each holder points back here through its own PropertyValueDtl reference.
 */
namespace Lorvebex.Resources
{
    using System;
    
    public partial class PropertyValueDtl
    {
        public long PropertyValueDtl_ID { get; set; }
        /// <summary>
        /// This key is nullable, as is the ProductDtl key below, so a value need not name a
        /// product.
        /// </summary>
        public Nullable<long> PropertyValueDtl_Products_Ref { get; set; }
        public Nullable<long> PropertyValueDtl_ProductDtls_Ref { get; set; }
        public long PropertyValueDtl_Properties_Ref { get; set; }
    
        public virtual Product Product { get; set; }
        public virtual Property Property { get; set; }
        public virtual PropertyBigInt PropertyBigInt { get; set; }
        public virtual PropertyDate PropertyDate { get; set; }
        public virtual PropertyFlag PropertyFlag { get; set; }
        public virtual PropertyFloat PropertyFloat { get; set; }
        public virtual PropertyImage PropertyImage { get; set; }
        public virtual PropertyShortString PropertyShortString { get; set; }
        public virtual PropertyString PropertyString { get; set; }
        public virtual PropertyText PropertyText { get; set; }
        public virtual PropertyWord PropertyWord { get; set; }
        public virtual ProductDtl ProductDtl { get; set; }
    }
}
