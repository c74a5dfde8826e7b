/*
 * Describes a property definition with names, a table type and a multi-value flag. It gathers the
 * PropertyDtl and PropertyValueDtl rows that point to it.
 */
namespace Lorvebex.Resources
{
    using System;
    using System.Collections.Generic;
    
    public partial class Property
    {
        /// <summary>
        /// Both collections start as empty sets, so callers can add to them without a null check.
        /// </summary>
        public Property()
        {
            this.PropertyDtls = new HashSet<PropertyDtl>();
            this.PropertyValueDtls = new HashSet<PropertyValueDtl>();
        }
    
        public long Property_ID { get; set; }
        public Nullable<int> Property_SystemNumber { get; set; }
        public string Property_Name { get; set; }
        public string Property_Name_En { get; set; }
        public short Property_TableType { get; set; }
        public bool Property_IsMultiValue { get; set; }
    
        public virtual ICollection<PropertyDtl> PropertyDtls { get; set; }
        public virtual ICollection<PropertyValueDtl> PropertyValueDtls { get; set; }
    }
}
