/*
 * Entity that places one PubObject at a required Position, with two PubObject navigation
 * properties.
 */
namespace Prop.UI.Areas.Services.Models.Publish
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
