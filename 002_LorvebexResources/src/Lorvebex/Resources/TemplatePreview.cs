/*
 * Names a preview template and gathers the PropertyDtl rows that refer to it, starting from an
 * empty set.
 */
namespace Lorvebex.Resources
{
    using System.Collections.Generic;
    
    public partial class TemplatePreview
    {
        public TemplatePreview()
        {
            this.PropertyDtls = new HashSet<PropertyDtl>();
        }
    
        public long TemplatePreview_ID { get; set; }
        public string TemplatePreview_Name { get; set; }
    
        public virtual ICollection<PropertyDtl> PropertyDtls { get; set; }
    }
}
