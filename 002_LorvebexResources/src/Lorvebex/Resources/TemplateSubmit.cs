/*
 * Names a submit template and gathers the PropertyDtl rows that refer to it, starting from an
 * empty set.
 */
namespace Lorvebex.Resources
{
    using System.Collections.Generic;
    
    public partial class TemplateSubmit
    {
        public TemplateSubmit()
        {
            this.PropertyDtls = new HashSet<PropertyDtl>();
        }
    
        public long TemplateSubmit_ID { get; set; }
        public string TemplateSubmit_Name { get; set; }
    
        public virtual ICollection<PropertyDtl> PropertyDtls { get; set; }
    }
}
