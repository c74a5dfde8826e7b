/*
 * Joins a PubObject to a Group through two key values and the matching Group and PubObject
 * references.
 */
namespace Lorvebex.Resources
{
    public partial class PubObjectDtl
    {
        public long PubObjectDtl_ID { get; set; }
        public long PubObjectDtl_PubObjectDtls_Ref { get; set; }
        public long PubObjectDtl_Groups_Ref { get; set; }
    
        public virtual Group Group { get; set; }
        public virtual PubObject PubObject { get; set; }
    }
}
