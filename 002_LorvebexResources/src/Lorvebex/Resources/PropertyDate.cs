/*
 * Holds one non-nullable date and time value for a property, tied to a single PropertyValueDtl.
 */
namespace Lorvebex.Resources
{
    using System;
    
    public partial class PropertyDate
    {
        public long PropertyDate_ID { get; set; }
        public System.DateTime PropertyDate_Value { get; set; }
    
        public virtual PropertyValueDtl PropertyValueDtl { get; set; }
    }
}
