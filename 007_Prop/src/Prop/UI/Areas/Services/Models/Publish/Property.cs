/*
 * Entity for a property definition: its id, optional system number, two names, table type and
 * multi-value flag, plus the value rows that refer to it.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    using System;
    using System.Collections.Generic;
    
    public partial class Property
    {
        /// <summary>
        /// Starting with an empty set lets a new Property take values before it is saved.
        /// </summary>
        public Property()
        {
            this.PropertyValueDtls = new HashSet<PropertyValueDtl>();
        }
    
        public long Property_ID { get; set; }
        public Nullable<int> Property_SystemNumber { get; set; }
        public string Property_Name { get; set; }
        public string Property_Name_En { get; set; }
        public short Property_TableType { get; set; }
        public bool Property_IsMultiValue { get; set; }
    
        public virtual ICollection<PropertyValueDtl> PropertyValueDtls { get; set; }
    }
}
