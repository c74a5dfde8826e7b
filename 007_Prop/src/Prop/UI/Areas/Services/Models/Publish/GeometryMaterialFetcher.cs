/*
 * Fetches one geometry-material row by its own id, or null if none matches; its related geometry,
 * material, position and object are not included in the query.
 */
using System;
using System.Data.SqlClient;
using System.Linq;

namespace Prop.UI.Areas.Services.Models.Publish
{
    public class GeometryMaterialFetcher : FetchersBase<GeometryMaterial>
    {
        public GeometryMaterial GetById(long id)
        {
            return Set.Where(x => x.GeometryMaterialId == id).FirstOrDefault();
        }
    }
}
