/*
 * Records a texture by name with Path and Path_En strings. It reaches materials through
 * MaterialTexture rows held in a set that starts empty.
 */
namespace Lorvebex.Resources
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
