/*
 * Ties a position to a PubObject with two key values, and holds two PubObject references,
 * PubObject and PubObject1.
 */
namespace Lorvebex.Resources
{
    public partial class PubObjectRef
    {
        public long Id { get; set; }
        public long PubObject_Ref { get; set; }
        public long Position_Ref { get; set; }
    
        public virtual Position Position { get; set; }
        public virtual PubObject PubObject { get; set; }
        public virtual PubObject PubObject1 { get; set; }
    }
}
