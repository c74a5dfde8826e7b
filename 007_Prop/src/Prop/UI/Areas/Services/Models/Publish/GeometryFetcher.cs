/*
 * Reads one geometry by id and returns only its vertex, face, UV and command strings as an
 * anonymous object with keys v, f, u and c, or null when no row matches.
 */
using System;
using System.Linq;

namespace Prop.UI.Areas.Services.Models.Publish
{
    public class GeometryFetcher : FetchersBase<Geometry>
    {
        public object GetDataById(long id)
        {
            return Set.Where(x => x.GeometryId == id).Select(x => new { v = x.Vertices, f = x.Faces, u = x.Uvs, c = x.Command }).FirstOrDefault();
        }
    }
}
