/*
 * Entity holding seven nullable doubles, P1 to P7, for the one object named by its Object id and
 * XObject link.
 */
using System;

namespace Prop.Models.XObject
{
    public partial class XPriority
    {
        public long Object { get; set; }
        public Nullable<double> P1 { get; set; }
        public Nullable<double> P2 { get; set; }
        public Nullable<double> P3 { get; set; }
        public Nullable<double> P4 { get; set; }
        public Nullable<double> P5 { get; set; }
        public Nullable<double> P6 { get; set; }
        public Nullable<double> P7 { get; set; }

        public virtual XObject XObject { get; set; }
    }
}
