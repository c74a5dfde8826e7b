/*
 * Computes product stock from invoice lines and looks up single lines. Each counting method opens
 * its own ProductsEntities context and sums InvoiceDtl_Amount over the lines of one product
 * detail, split by the parent invoice's Invoice_ActionType. Lines with true count as input. Lines
 * with false count as output only while the invoice's latest state row is not InvoiceStates.Start.
 * CalcCountProduct subtracts output from input for one product detail ID. The lookups read through
 * the inherited Set, or through a fresh context when a single column is needed.
 */
using Services.Enums;
using System;
using System.Linq;
using Lorvebex.Resources;
using System.Web.Http;
using System.Data.Entity;
#pragma warning disable 1591



namespace Models.Fetchers
{
    public class InvoiceDtlFetcher : FetchersBase<InvoiceDtl>
    {
        #region "Count product"

        public double InputCountProduct(Lorvebex.Resources.InvoiceDtl invoiceDtl)
        {
            ProductsEntities db = new ProductsEntities();
            // Every purchase line for the same product detail is summed, including invoiceDtl itself when
            // it is already saved; nothing is filtered by invoice state.
            var q = db.InvoiceDtls.Where(x => x.InvoiceDtl_ProductDtls_Ref == invoiceDtl.InvoiceDtl_ProductDtls_Ref && x.Invoice.Invoice_ActionType == true).Select(x => x.InvoiceDtl_Amount);

            // The Any check keeps Sum from running over an empty set. Entity Framework returns SQL
            // NULL for such a sum, and NULL cannot be materialized as double, so the method
            // returns 0 instead. The price is a second query.
            if (q.Any())
            {
                return q.Sum(s => s);
            }
            else
            {
                return Convert.ToDouble(0);
            }

        }
        public double OutputCountProduct(Lorvebex.Resources.InvoiceDtl invoiceDtl)
        {
            ProductsEntities db = new ProductsEntities();
            // Sale lines count only when the state row with the highest InvoiceStateDtl_ID is not
            // state 1. Excluding invoiceDtl by ID keeps the line being edited out of its own total.
            var q = db.InvoiceDtls.Where(x => x.InvoiceDtl_ProductDtls_Ref == invoiceDtl.InvoiceDtl_ProductDtls_Ref && x.InvoiceDtl_ID != invoiceDtl.InvoiceDtl_ID && x.Invoice.Invoice_ActionType == false && x.Invoice.InvoiceStateDtls.OrderByDescending(o => o.InvoiceStateDtl_ID).FirstOrDefault().InvoiceStateDtl_InvoiceStates_Ref != (long)InvoiceStates.Start).Select(x => x.InvoiceDtl_Amount);

            if (q.Any())
            {
                return q.Sum(s => s);
            }
            else
            {
                return Convert.ToDouble(0);
            }
        }

        /// <summary>
        /// This is the same input sum as the InvoiceDtl overload, but it is keyed by
        /// productDtl.ProductDtl_ID instead of a line's product reference.
        /// </summary>
        public double InputCountProduct(Lorvebex.Resources.ProductDtl productDtl)
        {
            ProductsEntities db = new ProductsEntities();
            var q = db.InvoiceDtls.Where(x => x.InvoiceDtl_ProductDtls_Ref == productDtl.ProductDtl_ID && x.Invoice.Invoice_ActionType == true).Select(x => x.InvoiceDtl_Amount);

            if (q.Any())
            {
                return q.Sum(s => s);
            }
            else
            {
                return Convert.ToDouble(0);
            }

        }
        /// <summary>
        /// Unlike the InvoiceDtl overload, no line is excluded here, so every sale line whose
        /// invoice has left Start is counted.
        /// </summary>
        public double OutputCountProduct(Lorvebex.Resources.ProductDtl productDtl)
        {
            ProductsEntities db = new ProductsEntities();
            var q = db.InvoiceDtls.Where(x => x.InvoiceDtl_ProductDtls_Ref == productDtl.ProductDtl_ID && x.Invoice.Invoice_ActionType == false && x.Invoice.InvoiceStateDtls.OrderByDescending(o => o.InvoiceStateDtl_ID).FirstOrDefault().InvoiceStateDtl_InvoiceStates_Ref != (long)InvoiceStates.Start).Select(x => x.InvoiceDtl_Amount);

            if (q.Any())
            {
                return q.Sum(s => s);
            }
            else
            {
                return Convert.ToDouble(0);
            }
        }

        /// <summary>
        /// This is the input sum keyed by a bare product detail ID, and CalcCountProduct uses it as
        /// its minuend.
        /// </summary>
        public double InputCountProductDtlID(long ProductDtlID)
        {
            ProductsEntities db = new ProductsEntities();
            var q = db.InvoiceDtls.Where(x => x.InvoiceDtl_ProductDtls_Ref == ProductDtlID && x.Invoice.Invoice_ActionType == true).Select(x => x.InvoiceDtl_Amount);

            if (q.Any())
            {
                return q.Sum(s => s);
            }
            else
            {
                return Convert.ToDouble(0);
            }
        }

        /// <summary>
        /// This is the output sum keyed by a bare ID, with the same latest-state filter as the
        /// other output overloads.
        /// </summary>
        public double OutputCountProductDtlID(long ProductDtlID)
        {
            ProductsEntities db = new ProductsEntities();
            var q = db.InvoiceDtls.Where(x => x.InvoiceDtl_ProductDtls_Ref == ProductDtlID && x.Invoice.Invoice_ActionType == false && x.Invoice.InvoiceStateDtls.OrderByDescending(o => o.InvoiceStateDtl_ID).FirstOrDefault().InvoiceStateDtl_InvoiceStates_Ref != (long)InvoiceStates.Start).Select(x => x.InvoiceDtl_Amount);

            if (q.Any())
            {
                return q.Sum(s => s);
            }
            else
            {
                return Convert.ToDouble(0);
            }
        }

        /// <summary>
        /// Example: purchase lines of 10 and 5 and a sale line of 4 on an invoice past Start give
        /// 15 − 4 = 11. Sales on Start invoices are left out. The result goes negative if counted
        /// sales exceed purchases.
        /// </summary>
        public double CalcCountProduct(long ProductDtlID)
        {
            return (InputCountProductDtlID(ProductDtlID) - OutputCountProductDtlID(ProductDtlID));
        }

        /// <summary>
        /// Include eager-loads the parent Invoice in the same query, so reading it needs no extra
        /// round trip. The result is null when no line has this ID.
        /// </summary>
        public InvoiceDtl GetInvoiceDtlByID(long ID)
        {
            return Set.Include("Invoice").Where(x => x.InvoiceDtl_ID == ID).FirstOrDefault();
        }

        /// <summary>
        /// This is the same lookup without the Include, and it also returns null when the line is
        /// not found.
        /// </summary>
        public InvoiceDtl GetInvoiceDtl(long id)
        {
            return Set.Where(c => c.InvoiceDtl_ID == id).FirstOrDefault();
        }
        #endregion



        /// <summary>
        /// Only the invoice reference is projected. An unknown line ID yields 0, the default of
        /// long.
        /// </summary>
        public long GetInvoiceIDFromInvoiceDltID(long ID)
        {
            ProductsEntities db = new ProductsEntities();
            return db.InvoiceDtls.Where(x => x.InvoiceDtl_ID == ID).Select(x => x.InvoiceDtl_Invoices_Ref).FirstOrDefault();
        }




        /// <summary>
        /// Returns true when the invoice already holds a sale line for this product detail whose
        /// InvoiceDtl_InvoiceDtls_Ref is null. Lines that point at another line are ignored.
        /// </summary>
        public bool IsContainOfInvoiceDtlID(long ProductDtlID, long InvoiceRef)
        {
            var q = Set.Where(x => x.InvoiceDtl_Invoices_Ref == InvoiceRef && x.InvoiceDtl_ProductDtls_Ref == ProductDtlID && x.InvoiceDtl_InvoiceDtls_Ref == null && x.Invoice.Invoice_ActionType == false).AsQueryable();
            if (q.Any())
            {
                return true;
            }

            return false;

        }
    }
}
