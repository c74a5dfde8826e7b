/*
 * Entity linking one category to one object, with its own int Id and an optional Weight.
 */
using System;

namespace Prop.Models.XObject
{
    public partial class XCategoryObjectMap
    {
        public long Category { get; set; }
        public long Object { get; set; }
        public int Id { get; set; }
        public Nullable<double> Weight { get; set; }

        public virtual XObject XObject { get; set; }
        public virtual XCategory XCategory { get; set; }
    }
}
