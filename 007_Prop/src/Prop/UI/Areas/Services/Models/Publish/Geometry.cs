/*
 * Entity for one stored mesh. It holds vertex, face and UV data plus a command as plain strings,
 * along with a date and a group name, and it links to materials through GeometryMaterial rows.
 */
using System;
using System.Collections.Generic;
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class Geometry
    {
        public Geometry()
        {
            // Starts empty so a new instance never exposes a null collection.
            this.GeometryMaterials = new HashSet<GeometryMaterial>();
        }
        public long GeometryId { get; set; }
        public string Reference { get; set; }
        public string Command { get; set; }
        public string Name { get; set; }
        public string Vertices { get; set; }
        public string Faces { get; set; }
        public string Uvs { get; set; }
        public System.DateTime Date { get; set; }
        public string GroupName { get; set; }
        public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }
    }
}
