/*
 * Defines a named shift with short Min and Max bounds and gathers its ShiftsDtl rows, which start
 * as an empty set.
 */
namespace Lorvebex.Resources
{
    using System.Collections.Generic;
    
    public partial class Shift
    {
        public Shift()
        {
            this.ShiftsDtls = new HashSet<ShiftsDtl>();
        }
    
        public int Shifts_ID { get; set; }
        public string Shift_Name { get; set; }
        public short Shift_Min { get; set; }
        public short Shift_Max { get; set; }
    
        public virtual ICollection<ShiftsDtl> ShiftsDtls { get; set; }
    }
}
