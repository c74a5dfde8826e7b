/*
 * Ties a published object to a position with a double Priority; PubObjectFetcher.GetHolders
 * returns all of these for one object.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    public partial class PlaceHolder
    {
        public long Id { get; set; }
        public long PubObject_Ref { get; set; }
        public long Position_Ref { get; set; }
        public double Priority { get; set; }
        public virtual Position Position { get; set; }
        public virtual PubObject PubObject { get; set; }
    }
}
