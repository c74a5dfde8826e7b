/*
 * Reads Location rows through a fresh ProductsEntities context per call. One method returns a
 * location's Location_PostKind, one returns the rows of location type 3, and one returns the
 * children of a parent location.
 */
using System;
using System.Collections.Generic;
using System.Linq;






using Lorvebex.Resources;
using System.Web.Http;
using System.Data.Entity;
#pragma warning disable 1591

using Services.Enums;

namespace Models.Fetchers
{
    public class LocationFetcher : FetchersBase<Location>
    {
        public bool? GetLocation(long LocationRef)
        {
            ProductsEntities db = new ProductsEntities();
            var location = db.Locations.Where(w => w.Location_ID == LocationRef).FirstOrDefault();
            // A null result signals that no location has this ID.
            if (location != null)
            return location.Location_PostKind;
            return null;
        }

        public List<Location> GetProienceList()
        {
            ProductsEntities db = new ProductsEntities();
            // When no row matches, ToList gives an empty list, and that empty list is what comes
            // back.
            var q = db.Locations.Where(s => s.Location_LocationTypes_Ref == 3).ToList();
            if (q != null)
                return q;
            return null;
        }
        public List<Location> GetCitysOfProvience(int ProvieceID)
        {
            ProductsEntities db = new ProductsEntities();
            // Children are matched on Location_Locations_Ref against the int ID. A parent with no
            // children yields an empty list.
            var q = db.Locations.Where(s => s.Location_Locations_Ref == ProvieceID).ToList();
            if (q != null)
                return q;
            return null;
        }
    }
}
