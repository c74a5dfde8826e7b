/*
 * Location entity with a nullable Parent id and Priority; XLocation1 and XLocations1 are the
 * single and many sides of a location-to-location link.
 */
using System;
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XLocation
    {
        /// <summary>
        /// XObjects and XObjects1 are two separate object collections, both started empty, so
        /// objects relate to a location in two distinct ways that must not be mixed.
        /// </summary>
        public XLocation()
        {
            this.XLocations1 = new HashSet<XLocation>();
            this.XObjects = new HashSet<XObject>();
            this.XObjects1 = new HashSet<XObject>();
        }

        public long Name { get; set; }
        public Nullable<long> Parent { get; set; }
        public Nullable<double> Priority { get; set; }

        public virtual ICollection<XLocation> XLocations1 { get; set; }
        public virtual XLocation XLocation1 { get; set; }
        public virtual ICollection<XObject> XObjects { get; set; }
        public virtual ICollection<XObject> XObjects1 { get; set; }
        public virtual XName XName { get; set; }
    }
}
