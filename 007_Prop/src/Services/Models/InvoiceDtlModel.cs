/*
 * Flat invoice line record. It holds product names in two languages, amount, price and discount,
 * an unlimited flag, the line id with its product detail and invoice references, and a calculation
 * object.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;

using System.Web.Mvc;

namespace Services.Models
{
    public class InvoiceDtlModel
    {
        public string ProductEnName { get; set; }
        public string ProductFaName { get; set; }
        public double InvoiceDtl_Amount { get; set; }
        public double InvoiceDtl_Price { get; set; }
        public long InvoiceDtl_ID { get; set; }
        public bool ProductDtl_Unlimited { get; set; }
        public double InvoiceDtl_Discount { get; set; }
        public long InvoiceDtl_ProductDtls_Ref { get; set; }
        public long InvoiceDtl_Invoices_Ref { get; set; }
        public InvoiceCalculate invoiceCalc { get; set; }
    }
}
