/*
 * Reads and removes whole invoices. Lookups by user pick the latest invoice by highest Invoice_ID,
 * using either the inherited Set or a fresh ProductsEntities context. State-based lookups start
 * from InvoiceStateDtl rows, which link a user, an invoice and a state, and then project to their
 * Invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;






using Lorvebex.Resources;
using System.Web.Http;
using System.Data.Entity;
#pragma warning disable 1591

using Services.Enums;

namespace Models.Fetchers
{
    public class InvoiceFetcher : FetchersBase<Invoice>
    {
        public Invoice GetInvoice(long id)
        {
            // The include path loads the lines, their product details, products and property
            // values in one query. The result is null when the ID is absent.
            return Set
                .Include("InvoiceDtls.ProductDtl.Product.PropertyValueDtls")
                .Where(x => x.Invoice_ID == id)
                .FirstOrDefault();
        }

        public Invoice GetLastInvoice(long userID)
        {
            return Set
                .Where(x => x.Invoice_Users_Ref == userID)
                .OrderByDescending(o => o.Invoice_ID)
                .FirstOrDefault();
        }
        /// <summary>
        /// Candidate invoices come from state rows recorded by UserID with the given state. The
        /// invoice's own Invoice_Users_Ref is not checked.
        /// </summary>
        public Invoice GetLastInvoiceValidByUserID(long UserID, long InvoiceState)
        {
            ProductsEntities db = new ProductsEntities();
            return db.InvoiceStateDtls.Where(w => w.InvoiceStateDtl_Users_Ref == UserID && w.InvoiceStateDtl_InvoiceStates_Ref == InvoiceState).Select(s => s.Invoice).OrderByDescending(o => o.Invoice_ID).FirstOrDefault();
        }

        public bool DeletePreviousInvoice(long UserID, long Invoice_ID)
        {
            ProductsEntities db;
            List<Invoice> q;
            try
            {
                db = new ProductsEntities();
                // This selects each invoice that has a Start state row recorded by this user,
                // except Invoice_ID itself.
                q = db.InvoiceStateDtls.Where(w => w.InvoiceStateDtl_Users_Ref == UserID && w.InvoiceStateDtl_InvoiceStates_Ref == (long)InvoiceStates.Start && w.InvoiceStateDtl_Invoices_Ref != Invoice_ID).Select(s => s.Invoice).ToList();
                db.Invoices.RemoveRange(q);
                db.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Invoice GetLastInvoiceCompany(long UserID)
        {
            ProductsEntities db = new ProductsEntities();
            // Only invoices flagged with Invoice_LegalInfo are considered. The highest Invoice_ID
            // among them is returned, or null when there are none.
            return db.Invoices.Where(w => w.Invoice_Users_Ref == UserID && w.Invoice_LegalInfo == true).OrderByDescending(o => o.Invoice_ID).FirstOrDefault();
        }
    }
}
