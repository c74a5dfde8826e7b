/*
 * Entity joining a PubObject to a group through two required keys.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class PubObjectDtl
    {
        public long PubObjectDtl_ID { get; set; }
        public long PubObjectDtl_PubObjectDtls_Ref { get; set; }
        public long PubObjectDtl_Groups_Ref { get; set; }
    
        public virtual PubObject PubObject { get; set; }
    }
}
