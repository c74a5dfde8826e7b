/*
 * Join row between one material and one texture, keyed by both ids and carrying a Tag string for
 * the link.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class MaterialTexture
    {
        public long MaterialId { get; set; }
        public long TextureId { get; set; }
        public string Tag { get; set; }
        public virtual Material Material { get; set; }
        public virtual Texture Texture { get; set; }
    }
}
