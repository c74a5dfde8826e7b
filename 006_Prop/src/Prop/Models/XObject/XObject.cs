/*
 * Entity for one object: it holds keys to a group, brand, location and partition, plus navigation
 * collections for its categories, values, words and target locations.
 */
using System;
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XObject
    {
        /// <summary>
        /// Collections start empty rather than null. The Append methods and NewInstanceL1 rely on
        /// this when they call Add on a new object.
        /// </summary>
        public XObject()
        {
            this.XCategoryObjectMaps = new HashSet<XCategoryObjectMap>();
            this.XValues = new HashSet<XValue>();
            this.XWords = new HashSet<XWord>();
            this.XLocations = new HashSet<XLocation>();
            this.XValues1 = new HashSet<XValue>();
        }

        public long Id { get; set; }
        public Nullable<long> Group { get; set; }
        public Nullable<long> Brand { get; set; }
        public Nullable<long> Location { get; set; }
        public Nullable<int> Partition { get; set; }

        public virtual XBrand XBrand { get; set; }
        public virtual ICollection<XCategoryObjectMap> XCategoryObjectMaps { get; set; }
        public virtual XGroup XGroup { get; set; }
        public virtual XLocation XLocation { get; set; }
        public virtual ICollection<XValue> XValues { get; set; }
        public virtual ICollection<XWord> XWords { get; set; }
        public virtual ICollection<XLocation> XLocations { get; set; }
        public virtual XPriority XPriority { get; set; }
        public virtual ICollection<XValue> XValues1 { get; set; }

    }
}
