using System;
using System.Collections.Generic;
using System.Linq;

namespace Prop.UI.Areas.Services.Models.Publish
{
    public class PubObjectFetcher : FetchersBase<PubObject>
    {
        public static List<PubObjectRef> GetCarrier(PublishEntities pe, long ix, List<PubObjectRef> y)
        {
            var ys = new List<PubObjectRef>();
            ys.AddRange(y);
            var xs = pe.EFRepository<PublishEntities, PubObject>(pe.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(ix).PubObjectRefs;
            foreach (var item in xs)
            {
                ys.Add(item);
                ys.AddRange(GetCarrier(pe, item.PubObject1.Id, new List<PubObjectRef>()));
            }
            return ys;
        }
        public static List<PlaceHolder> GetHolders(PublishEntities pe, long ix)
        {
            return pe.EFRepository<PublishEntities, PubObject>(pe.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(ix).PlaceHolders.ToList();
        }
        public PubObject GetPubObject(long id)
        {
            return Set.Include("PubObjectType")
            .Include("PubObjectRefs.Position")
            .Include("PubObjectRefs1.Position")
            .Include("PubObjects1.Position")
            .Include("Position")
            .Include("GeometryMaterials.Geometry")
            .Include("GeometryMaterials.Material")
            .Include("GeometryMaterials.Position")
            .Where(x => x.Id == id).FirstOrDefault();
        }
        public List<PubObjectFace> GetChildren(long id)
        {
            //get x objects childes
            return Set.Include("PubObjectType")
            .Include("Position")
            .Where(x => x.Parent_Id == id)
            .Select(x => new PubObjectFace { ChildCount = x.PubObjects1.Count, Base = x })
            .ToList();

        }
    }
    public class PubObjectFace : Face<PubObject>
    {
        public int ChildCount { get; set; }
    }
}
