/*
 * Entity for a publish object: id, name, required type, and optional parent id, position, user,
 * product, change date and size. It links to geometry materials, placeholders, two PubObjectRef
 * collections, a collection of PubObjects, a single PubObject and its PubObjectType. The
 * constructor gives every collection an empty set, so a new object can take links before it is
 * saved.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    using System;
    using System.Collections.Generic;
    
    public partial class PubObject
    {
        public PubObject()
        {
            this.GeometryMaterials = new HashSet<GeometryMaterial>();
            this.PlaceHolders = new HashSet<PlaceHolder>();
            this.PubObjectRefs = new HashSet<PubObjectRef>();
            this.PubObjectRefs1 = new HashSet<PubObjectRef>();
            this.PubObjects1 = new HashSet<PubObject>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public Nullable<long> Position_Ref { get; set; }
        public Nullable<long> Parent_Id { get; set; }
        public int Type_Ref { get; set; }
        public Nullable<long> User_Ref { get; set; }
        public Nullable<long> Product_Ref { get; set; }
        public Nullable<System.DateTime> LastChangeDate { get; set; }
        public Nullable<double> Size { get; set; }
    
        public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }
        public virtual ICollection<PlaceHolder> PlaceHolders { get; set; }
        public virtual Position Position { get; set; }
        public virtual ICollection<PubObjectRef> PubObjectRefs { get; set; }
        public virtual ICollection<PubObjectRef> PubObjectRefs1 { get; set; }
        public virtual ICollection<PubObject> PubObjects1 { get; set; }
        public virtual PubObject PubObject1 { get; set; }
        public virtual PubObjectType PubObjectType { get; set; }
    }
}
