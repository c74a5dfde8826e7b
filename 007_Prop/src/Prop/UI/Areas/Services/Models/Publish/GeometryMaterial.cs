/*
 * Join row pairing one geometry with one material. The nullable Iden, PubObject_Ref and
 * Position_Ref let a pairing exist without an owning object or position.
 * PubObjectFetcher.GetPubObject loads these rows together with their geometry, material and
 * position.
 */
using System;
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class GeometryMaterial
    {
        public long GeometryMaterialId { get; set; }
        public long GeometryId { get; set; }
        public long MaterialId { get; set; }
        public Nullable<long> Iden { get; set; }
        public Nullable<long> PubObject_Ref { get; set; }
        public Nullable<long> Position_Ref { get; set; }
        public virtual Geometry Geometry { get; set; }
        public virtual Material Material { get; set; }
        public virtual Position Position { get; set; }
        public virtual PubObject PubObject { get; set; }
    }
}
