/*
 * Names a kind of PubObject by an int Id and collects the PubObject rows of that kind, starting
 * from an empty set.
 */
namespace Lorvebex.Resources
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
