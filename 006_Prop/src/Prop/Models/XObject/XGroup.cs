/*
 * Group entity with a nullable Parent id and Priority; XGroup1 and XGroups1 are the single and
 * many sides of a group-to-group link, and XObjects lists its objects.
 */
using System;
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XGroup
    {
        /// <summary>
        /// Both collections start empty, so a new group can be filled before saving.
        /// </summary>
        public XGroup()
        {
            this.XGroups1 = new HashSet<XGroup>();
            this.XObjects = new HashSet<XObject>();
        }

        public long Name { get; set; }
        public Nullable<long> Parent { get; set; }
        public Nullable<double> Priority { get; set; }

        public virtual ICollection<XGroup> XGroups1 { get; set; }
        public virtual XGroup XGroup1 { get; set; }
        public virtual ICollection<XObject> XObjects { get; set; }
        public virtual XName XName { get; set; }
    }
}
