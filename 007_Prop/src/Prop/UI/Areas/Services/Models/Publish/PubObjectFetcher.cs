/*
 * Reads published objects with their type, positions, references and geometry-material rows
 * eagerly loaded. It builds on that single-object read to walk reference chains and list
 * placeholders. The child listing wraps each object in a PubObjectFace together with its child
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prop.UI.Areas.Services.Models.Publish
{
    public class PubObjectFetcher : FetchersBase<PubObject>
    {
        /// <summary>
        /// Returns given followed by all references reachable from object id, depth-first, with
        /// each reference placed before those of the object it points to. So if 1 refers to 2 and 2
        /// refers to 3, starting at 1 with an empty list yields [1→2, 2→3].
        /// </summary>
        public static List<PubObjectRef> GetCarrier(PublishEntities pe, long id, List<PubObjectRef> given)
        {
            var refs = new List<PubObjectRef>();
            refs.AddRange(given);
            var objectRefs = pe.EFRepository<PublishEntities, PubObject>(pe.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(id).PubObjectRefs;
            foreach (var item in objectRefs)
            {
                refs.Add(item);
                // Recursive calls pass an empty list so the entries of given appear once, at the
                // front.
                refs.AddRange(GetCarrier(pe, item.PubObject1.Id, new List<PubObjectRef>()));
            }
            return refs;
        }
        public static List<PlaceHolder> GetHolders(PublishEntities pe, long id)
        {
            return pe.EFRepository<PublishEntities, PubObject>(pe.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(id).PlaceHolders.ToList();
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
        /// <summary>
        /// Lists the direct children of id, each wrapped with the count of its own children.
        /// </summary>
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
