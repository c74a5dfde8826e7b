/*
 * Reads a user's payments and shapes them into ProfilePaymentModel rows for display. GetAllOrders
 * loads payments of types 2 through 4 from the inherited Set and builds each model in memory. For
 * each model it reads the linked invoice and queries a second context for that invoice's state
 * row. GetEnumDescription turns the enum codes into display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;






using Lorvebex.Resources;
using System.Web.Http;
using System.Data.Entity;
#pragma warning disable 1591

using Services.Enums;
using Services.Models;
using System.ComponentModel;

namespace Models.Fetchers
{
    public class PaymentFetcher : FetchersBase<Payment>
    {
        public Payment GetLastPaymentByUser(long UserID)
        {
            // The latest payment is chosen by Payment_PaidOn rather than by ID. The result is null
            // when the user has no payments.
            var q = Set.Where(x => x.Payment_Users_Ref == UserID).OrderByDescending(o => o.Payment_PaidOn).FirstOrDefault();
            if (q != null)
                return q;
            return null;
        }

        public List<ProfilePaymentModel> GetAllOrders(long UserID)
        {
            ProductsEntities pe = new ProductsEntities();
            // ToList ends the database query, so the Select below runs in memory, where the
            // GetEnumDescription calls can run.
            var q = Set.Where(w => w.Payment_Users_Ref == UserID && w.Payment_PaymentsTypes_Ref >= 2 && w.Payment_PaymentsTypes_Ref <= 4)
                .ToList()
                .Select(x =>
                {
                    var item = new Services.Models.ProfilePaymentModel();

                    item.DateTime = x.Payment_PaidOn;
                    item.Price = x.Payment_Price;
                    item.TrackingCode = x.Invoice.Invoice_TrackingCode;
                    item.IDPayment = x.Payment_ID;
                    // .Value throws InvalidOperationException when a payment has no invoice
                    // reference. Invoice_PostType.Value throws the same way when the post type is
                    // null.
                    item.IDInvoice = x.Payment_Invoices_Ref.Value;
                    item.TypePayment = GetEnumDescription((Services.Enums.PaymentType)x.Payment_PaymentsTypes_Ref);
                    item.PostKind = GetEnumDescription((Services.Enums.PostKind)x.Invoice.Invoice_PostType.Value);
                    // This runs one extra query per payment. SingleOrDefault throws if the invoice
                    // has several state rows, and gives 0 when it has none.
                    item.InvoiceStates = GetEnumDescription((Services.Enums.InvoiceStates)pe.InvoiceStateDtls.Where(wd => wd.InvoiceStateDtl_Invoices_Ref == x.Invoice.Invoice_ID).Select(s => s.InvoiceStateDtl_InvoiceStates_Ref).SingleOrDefault());

                    return item;
                }).OrderByDescending(o => o.DateTime).ToList();
            // An empty result is returned as null, not as an empty list.
            if (q.Count > 0)
                return q;
            return null;
        }

        /// <summary>
        /// Finds the enum member's field by name through reflection and returns its
        /// DescriptionAttribute text, falling back to the member name when there is none.
        /// </summary>
        public static string GetEnumDescription(System.Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());

            // An undefined value such as (PaymentType)99 has the ToString "99", which matches no
            // field, so an empty string is returned.
            if (fi == null) { return string.Empty; }

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}
