/*
 * Places a property in a layout. It carries key values for a property, a preview template, a
 * submit template and a property group, plus a parameter string and an int ordering number.
 */
namespace Lorvebex.Resources
{
    public partial class PropertyDtl
    {
        public long PropertyDtl_ID { get; set; }
        public long PropertyDtl_Properties_Ref { get; set; }
        public long PropertyDtl_TemplatePreviews_Ref { get; set; }
        public long PropertyDtl_TemplateSubmits_Ref { get; set; }
        public long PropertyDtl_PropertyGroups_Ref { get; set; }
        public string PropertyDtl_Parameters { get; set; }
        public int PropertyDtl_Periority { get; set; }
    
        public virtual Property Property { get; set; }
        public virtual PropertyGroup PropertyGroup { get; set; }
        public virtual TemplatePreview TemplatePreview { get; set; }
        public virtual TemplateSubmit TemplateSubmit { get; set; }
    }
}
