/*
 * Extends the Invoice resource with flattened fields from an invoice state detail and from one
 * invoice detail line with its product names. It also adds a calculation object and a user model.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;
using System;
using System.Web.Mvc;
namespace Services.Models
{
    public class InvoiceModel : Lorvebex.Resources.Invoice
    {
        /// <summary>
        /// These mirror an invoice state detail: its invoice, state and user references plus its
        /// creation time.
        /// </summary>
        public long InvoiceStateDtl_Invoices_Ref { get; set; }
        public long InvoiceStateDtl_InvoiceStates_Ref { get; set; }
        public long InvoiceStateDtl_Users_Ref { get; set; }
        public DateTime InvoiceStateDtl_CreatedOn { get; set; }


        /// <summary>
        /// 
        /// 
        /// InvoiceDtl
        /// 
        ///
        /// </summary>
        public long InvoiceDtl_ID { get; set; }
        public double InvoiceDtl_Amount { get; set; }
        public string ProductEnName { get; set; }
        public string ProductFaName { get; set; }

        public InvoiceCalculate InvoiceCaculate { get; set; }
        public UserModel UserModel { get; set; }
    }
}
