/*
 * Places a Shift on a Calendar entry through two int key values. It collects the Invoice rows that
 * point to it, starting from an empty set.
 */
namespace Lorvebex.Resources
{
    using System.Collections.Generic;
    
    public partial class ShiftsDtl
    {
        public ShiftsDtl()
        {
            this.Invoices = new HashSet<Invoice>();
        }
    
        public int ShiftsDtl_ID { get; set; }
        public int ShiftsDtl_Shifts_Ref { get; set; }
        public int ShiftsDtl_Calendars_Ref { get; set; }
    
        public virtual Calendar Calendar { get; set; }
        public virtual ICollection<Invoice> Invoices { get; set; }
        public virtual Shift Shift { get; set; }
    }
}
