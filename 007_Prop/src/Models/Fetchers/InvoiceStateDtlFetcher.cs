/*
 * Reads and updates InvoiceStateDtl rows, each of which ties an invoice to a state and to the user
 * who recorded it. Every method opens its own ProductsEntities context. changestat saves through
 * that context, so its change is written straight to the database.
 */
using Services.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvebex.Resources;
using System.Web.Http;
using System.Data.Entity;
#pragma warning disable 1591



namespace Models.Fetchers
{
    public class InvoiceStateDtlFetcher : FetchersBase<InvoiceStateDtl>
    {
        public InvoiceStateDtl GetInvoiceStateDtl(long InvoiceId)
        {
            ProductsEntities db = new ProductsEntities();
            // Returns a Start row for the invoice whatever user recorded it, or null. When several
            // exist, no ordering decides which one comes first.
            return db.InvoiceStateDtls
                                               .Where(w => w.InvoiceStateDtl_Invoices_Ref == InvoiceId && w.InvoiceStateDtl_InvoiceStates_Ref == (long)InvoiceStates.Start)
                                               .FirstOrDefault();
        }
        public InvoiceStateDtl GetInvoiceStateDtl(long UserID, long InvoiceID, InvoiceStates state)
        {
            ProductsEntities db = new ProductsEntities();
            // User, invoice and state must all match, and the result is null when no row does.
            return db.InvoiceStateDtls
                                               .Where(w => w.InvoiceStateDtl_Users_Ref == UserID && w.InvoiceStateDtl_Invoices_Ref == InvoiceID && w.InvoiceStateDtl_InvoiceStates_Ref == (long)state)
                                               .FirstOrDefault();
        }
        /// <summary>
        /// Changes the invoice's latest state row; an invoice with no state row is not found.
        /// </summary>
        public void changestat(long invoiceid, long state)
        {
            ProductsEntities db = new ProductsEntities();
            InvoiceStateDtl q = db.InvoiceStateDtls.Where(w => w.InvoiceStateDtl_Invoices_Ref == invoiceid).OrderByDescending(o => o.InvoiceStateDtl_ID).FirstOrDefault();
            if (q == null) throw new Exception("Object not found.");
            // The latest row is overwritten in place and no new row is added, so its previous
            // state is lost. InvoiceDtlFetcher's output counts read this same latest row, so
            // moving an invoice off Start makes its sale lines count.
            q.InvoiceStateDtl_InvoiceStates_Ref = state;
            db.SaveChanges();
        }

        public List<Invoice> GetInvoiceByPayment(long UserID)
        {
            // Only rows recorded by UserID are considered.
            ProductsEntities db = new ProductsEntities();
            // Invoices in states 2 through 4 inclusive, each once however many rows match.
            return db.InvoiceStateDtls.Where(w => w.InvoiceStateDtl_Users_Ref == UserID && w.InvoiceStateDtl_InvoiceStates_Ref >= 2 && w.InvoiceStateDtl_InvoiceStates_Ref <= 4)
                    .Select(s => s.Invoice).Distinct().ToList();
        }
    }
}
