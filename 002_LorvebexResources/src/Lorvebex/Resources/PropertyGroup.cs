/*
 * Groups PropertyDtl rows under a named heading with an int ordering number, and that heading
 * belongs to a Group through its Group key value.
 */
namespace Lorvebex.Resources
{
    using System.Collections.Generic;
    
    public partial class PropertyGroup
    {
        /// <summary>
        /// The PropertyDtls set starts empty rather than null, so entries can be added right away.
        /// </summary>
        public PropertyGroup()
        {
            this.PropertyDtls = new HashSet<PropertyDtl>();
        }
    
        public long PropertyGroup_ID { get; set; }
        public string PropertyGroup_Name { get; set; }
        public string PropertyGroup_Name_En { get; set; }
        public int PropertyGroup_Periority { get; set; }
        public long PropertyGroup_Group_Ref { get; set; }
    
        public virtual Group Group { get; set; }
        public virtual ICollection<PropertyDtl> PropertyDtls { get; set; }
    }
}
