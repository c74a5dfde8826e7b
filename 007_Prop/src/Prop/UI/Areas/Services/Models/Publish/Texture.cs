/*
 * Entity for a texture with a name and two paths, plus the material links that use it. The
 * constructor gives those links an empty set.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    using System.Collections.Generic;
    
    public partial class Texture
    {
        public Texture()
        {
            this.MaterialTextures = new HashSet<MaterialTexture>();
        }
    
        public long TexturesId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Path_En { get; set; }
    
        public virtual ICollection<MaterialTexture> MaterialTextures { get; set; }
    }
}
