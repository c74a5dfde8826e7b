/*
 * Declares subclasses of GroupDtl and GroupTag that add no members, plus a class pairing a price
 * with its date.
 */
using System;
using System.Web;
using Lorvebex.Resources;
using Prop.Common;

namespace Services.Models
{
 public class GroupDtlModel : GroupDtl
    {
        public GroupDtlModel()
        {
        }
    }

    public class GroupTagModel: GroupTag
    {
        public GroupTagModel()
        {
        }
    }

    public class HistoryPriceProduct
    {
        /// <summary>
        /// Held as a double, so prices are binary floating point rather than exact decimals.
        /// </summary>
        public double P_Price { get; set; }
        public DateTime P_Date { get; set; }
        public HistoryPriceProduct()
        {

        }
    }
}
