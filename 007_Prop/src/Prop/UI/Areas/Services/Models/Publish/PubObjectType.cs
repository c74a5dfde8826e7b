/*
 * Lookup entity naming a kind of PubObject and holding the objects of that kind.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    using System.Collections.Generic;
    
    public partial class PubObjectType
    {
        public PubObjectType()
        {
            this.PubObjects = new HashSet<PubObject>();
        }
    
        public int Id { get; set; }
        public string PubObjectType_Name { get; set; }
    
        public virtual ICollection<PubObject> PubObjects { get; set; }
    }
}
