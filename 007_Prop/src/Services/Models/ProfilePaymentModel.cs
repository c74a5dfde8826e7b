/*
 * Flat payment row pairing invoice and payment ids with date, price and tracking code. The payment
 * type, invoice state and post kind are held as display strings.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;
using System;
using System.Web.Mvc;
namespace Services.Models
{
    public class ProfilePaymentModel 
    {
        public long IDInvoice { get; set; }
        public long IDPayment { get; set; }
        public DateTime DateTime { get; set; }
        public double Price { get; set; }
        public String TrackingCode { get; set; }
        public String TypePayment { get; set; }
        public String InvoiceStates { get; set; }
        public String PostKind { get; set; }
    }
}
