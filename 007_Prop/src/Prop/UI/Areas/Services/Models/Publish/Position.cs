/*
 * Stores nine doubles (X, Y, Z, RX, RY, RZ, SX, SY and SZ) as one record. Geometry-material rows,
 * placeholders, object references and published objects point at it through the four navigation
 * collections.
 */
using System.Collections.Generic;
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class Position
    {
        public Position()
        {
            // Every collection starts empty, so code adding related rows to a new Position needs
            // no null check.
            this.GeometryMaterials = new HashSet<GeometryMaterial>();
            this.PlaceHolders = new HashSet<PlaceHolder>();
            this.PubObjectRefs = new HashSet<PubObjectRef>();
            this.PubObjects = new HashSet<PubObject>();
        }
        public long PositionId { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double RX { get; set; }
        public double RY { get; set; }
        public double RZ { get; set; }
        public double SX { get; set; }
        public double SY { get; set; }
        public double SZ { get; set; }
        public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }
        public virtual ICollection<PlaceHolder> PlaceHolders { get; set; }
        public virtual ICollection<PubObjectRef> PubObjectRefs { get; set; }
        public virtual ICollection<PubObject> PubObjects { get; set; }
    }
}
