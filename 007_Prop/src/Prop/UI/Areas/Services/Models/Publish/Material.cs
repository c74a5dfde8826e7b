/*
 * Entity for a material with a name, a template, a group name and an EashStruct string. Geometries
 * reach it through GeometryMaterial rows, and it is tied to textures through MaterialTexture rows.
 */
using System.Collections.Generic;
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class Material
    {
        public Material()
        {
            this.GeometryMaterials = new HashSet<GeometryMaterial>();
            this.MaterialTextures = new HashSet<MaterialTexture>();
        }
        public long MaterialId { get; set; }
        public string Name { get; set; }
        public string EashStruct { get; set; }
        public string Template { get; set; }
        public string GroupName { get; set; }
        public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }
        public virtual ICollection<MaterialTexture> MaterialTextures { get; set; }
    }
}
