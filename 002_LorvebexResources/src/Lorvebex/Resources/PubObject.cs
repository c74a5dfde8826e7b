/*
 * Describes a named object with a required type, a change date, a size, and optional position,
 * user, product and parent key values. It links to itself through the single PubObject1 reference
 * and the PubObjects1 collection. It links to PubObjectRef rows through two separate collections,
 * PubObjectRefs and PubObjectRefs1, which match the two PubObject references that PubObjectRef
 * holds.
 */
namespace Lorvebex.Resources
{
    using System;
    using System.Collections.Generic;
    
    public partial class PubObject
    {
        /// <summary>
        /// Every collection starts as an empty set, so code can add related rows to a new instance
        /// without a null check.
        /// </summary>
        public PubObject()
        {
            this.GeometryMaterials = new HashSet<GeometryMaterial>();
            this.PlaceHolders = new HashSet<PlaceHolder>();
            this.ProductPubObjectDtls = new HashSet<ProductPubObjectDtl>();
            this.PubObjectDtls = new HashSet<PubObjectDtl>();
            this.PubObjectRefs = new HashSet<PubObjectRef>();
            this.PubObjectRefs1 = new HashSet<PubObjectRef>();
            this.PubObjects1 = new HashSet<PubObject>();
            this.ProductDtls = new HashSet<ProductDtl>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public Nullable<long> Position_Ref { get; set; }
        public Nullable<long> Parent_Id { get; set; }
        /// <summary>
        /// Unlike the other _Ref values, Type_Ref is not nullable. It is an int, matching the int
        /// Id of PubObjectType.
        /// </summary>
        public int Type_Ref { get; set; }
        public Nullable<long> User_Ref { get; set; }
        public Nullable<long> Product_Ref { get; set; }
        public Nullable<System.DateTime> LastChangeDate { get; set; }
        public Nullable<double> Size { get; set; }
    
        public virtual ICollection<GeometryMaterial> GeometryMaterials { get; set; }
        public virtual ICollection<PlaceHolder> PlaceHolders { get; set; }
        public virtual Position Position { get; set; }
        public virtual ICollection<ProductPubObjectDtl> ProductPubObjectDtls { get; set; }
        public virtual ICollection<PubObjectDtl> PubObjectDtls { get; set; }
        public virtual ICollection<PubObjectRef> PubObjectRefs { get; set; }
        public virtual ICollection<PubObjectRef> PubObjectRefs1 { get; set; }
        public virtual ICollection<PubObject> PubObjects1 { get; set; }
        public virtual PubObject PubObject1 { get; set; }
        public virtual PubObjectType PubObjectType { get; set; }
        public virtual ICollection<ProductDtl> ProductDtls { get; set; }
    }
}
