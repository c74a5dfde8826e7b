/*
 * Records a link between two products through two product key values and two Product references.
 */
namespace Lorvebex.Resources
{
    public partial class ProductRef
    {
        public long ProductRef_ID { get; set; }
        public long ProductRef_DestinationProducts_Ref { get; set; }
        public long ProductRef_LinkedProducts_Ref { get; set; }
    
        public virtual Product Product { get; set; }
        public virtual Product Product1 { get; set; }
    }
}
