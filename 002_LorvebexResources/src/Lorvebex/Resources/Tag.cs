/*
 * Names a tag and reaches groups and products through GroupTag and ProductTag join rows, both held
 * in sets that start empty.
 */
namespace Lorvebex.Resources
{
    using System.Collections.Generic;
    
    public partial class Tag
    {
        public Tag()
        {
            this.GroupTags = new HashSet<GroupTag>();
            this.ProductTags = new HashSet<ProductTag>();
        }
    
        public long Tag_ID { get; set; }
        public string Tag_Name { get; set; }
    
        public virtual ICollection<GroupTag> GroupTags { get; set; }
        public virtual ICollection<ProductTag> ProductTags { get; set; }
    }
}
