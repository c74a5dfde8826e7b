/*
 * Manages single invoice lines. Each override opens its own ProductsEntities context. Remove and
 * the UpdateAmount action change a line, then reload the whole invoice through a new
 * InvoiceController and run InvoiceCalculate over it to return refreshed totals as formatted
 * strings. InsertInvoiceDtl adds a line together with its gift lines, and InvoiceDtlHelper carries
 * the inputs for both actions.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.Http;
using Lorvebex.Resources;
using Models.Fetchers;
using Prop.Common;
using Services.Models;


// ReSharper disable once CheckNamespace
namespace Services.Controllers
{
    public class InvoiceDtlController : ApiBaseController<InvoiceDtl, Nan, InvoiceDtlHelper, InvoiceDtlActions, long>
    {

        // GET api/<controller>/5
        protected override InvoiceDtl Detail(long Id)
        {
            // Loads one line with lazy loading off; a missing id throws instead of returning null.
            var context = new ProductsEntities();
            context.Configuration.LazyLoadingEnabled = false;
            var r = context.EFRepository(c => c.InvoiceDtls);
            var invoiceDtl = r.Fetch<InvoiceDtlFetcher>().GetInvoiceDtl(Id);
            if (invoiceDtl == null) throw new Exception("Object not found.");
            return invoiceDtl;
        }

        // DELETE api/<controller>/5
        protected override object Remove(long id)
        {
            // Removes a line and refunds its bon. The line's InvoiceDtl_DiscountBon, cast to int,
            // is added back to the User_Bon of the invoice's owner. Example: a line with a bon
            // discount of 2500 raises User_Bon by 2500.
            try
            {
                var context = new ProductsEntities();
                var r = context.EFRepository(c => c.InvoiceDtls);
                var invoiceDtl = r.Fetch<InvoiceDtlFetcher>().GetInvoiceDtl(id);
                var user = context.EFRepository(c => c.Users).Fetch<UserFetcher>().GetUser(invoiceDtl.Invoice.Invoice_Users_Ref.Value);
                user.User_Bon += (int)invoiceDtl.InvoiceDtl_DiscountBon;
                // Rows whose InvoiceDtl_InvoiceDtls_Ref points at this line are deleted before the
                // line itself. The refund and both deletes go out in the single SaveChanges below.
                context.EFRepository(c => c.InvoiceDtls)
                 .Delete(w => w.InvoiceDtl_InvoiceDtls_Ref == id, "Error Delete(s)");

                context.EFRepository(c => c.InvoiceDtls)
                       .Delete(w => w.InvoiceDtl_ID == id, "Error Delete(s)");
                context.SaveChanges();


                // The invoice is reloaded only after SaveChanges, so the totals below no longer
                // include the removed line.
                InvoiceController invoiceController = new InvoiceController();
                invoiceController.DisableSecurity = true;


                var invoice = invoiceController.Get(invoiceDtl.InvoiceDtl_Invoices_Ref);

                var calculation = new InvoiceCalculate(invoice);


                // The totals use the N0 format, which groups thousands and drops decimals.
                // Example: 1234567.6 becomes "1,234,568" under an en-US culture.
                return new
                {

                    FinalPrice = calculation.CalcFinalPayPriceAll(invoice).ToString("N0"),
                    FactorPrice = calculation.CalcPriceWithAddedTaxRoundedAll(invoice).ToString("N0"),
                    SiteDiscount = calculation.CalcDisountSiteProductWithBonAll(invoice).ToString("N0"),
                    ProductCount = invoice.InvoiceDtls.Count
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        // POST api/<controller>
        protected override object Insert(InvoiceDtl model)
        {
            // Inserts the posted line and saves through the repository, then calls SaveChanges on
            // the same context again. The repository Save result is what is returned.
            var context = new ProductsEntities();
            var r = context.EFRepository(c => c.InvoiceDtls);
            var saved = r.Insert(model, "Error Insert")
                .Save("Save Changes");
            context.SaveChanges();
            return saved;
        }

        /// <summary>
        /// Handles the two line actions; any other action falls through to the base implementation.
        /// </summary>
        protected override object Action(InvoiceDtlActions action, InvoiceDtlHelper helper)
        {
            switch (action)
            {
                case InvoiceDtlActions.UpdateAmount:
                    var context = new ProductsEntities();
                    var r = context.EFRepository(w => w.InvoiceDtls);

                    var invoiceController = new InvoiceController();

                    var invoiceDtl = r.Fetch<InvoiceDtlFetcher>()
                        .GetInvoiceDtlByID(helper.InvoiceDtlId.Value);

                    //Check Count To Product
                    double count = r.Fetch<InvoiceDtlFetcher>().CalcCountProduct(invoiceDtl.InvoiceDtl_ProductDtls_Ref);
                    // Stock check: when the requested amount exceeds the count from
                    // CalcCountProduct, the string "1" is returned and nothing changes. Example: a
                    // count of 3 with UpdateAmount 5 returns "1", while UpdateAmount 3 proceeds.
                    if (count < helper.UpdateAmount.Value)
                    {
                        return ("1");
                    }
                    else
                    {

                        invoiceDtl.InvoiceDtl_Amount = helper.UpdateAmount.Value;
                        r.Save("Save Changes");

                        // The new amount is saved before CalcSpendBonForProduct runs for the
                        // invoice owner. The invoice is reloaded afterwards, so the line and
                        // totals read below reflect both changes.
                        InvoiceCalculate.CalcSpendBonForProduct(invoiceDtl.ProductDtl, invoiceDtl.Invoice.Invoice_Users_Ref.Value,(int)helper.UpdateAmount.Value, invoiceDtl);
                        
                        var invoice = invoiceController.Get(invoiceDtl.InvoiceDtl_Invoices_Ref);
                        var calculation = new InvoiceCalculate(invoice);


                        // First throws if the reloaded invoice no longer holds the line.
                        var updatedDtl = invoice.InvoiceDtls.Where(x => x.InvoiceDtl_ID == helper.InvoiceDtlId.Value).First();


                        // The labels and currency suffix switch to English when
                        // Utility.SecondLanguage() is true; the amounts are the same in both
                        // languages.
                        var discountLabel = (Utility.SecondLanguage() ? "Site Discount: " : "تخفیف سایت: ");
                        var discount = discountLabel + InvoiceCalculate.CalcDisountSiteProduct((decimal)updatedDtl.InvoiceDtl_Price,
                            (int)updatedDtl.InvoiceDtl_Discount, (int)updatedDtl.InvoiceDtl_Amount).ToString("N0") + (Utility.SecondLanguage() ? "Toman" : "تومان");

                        var discountBonLabel = (Utility.SecondLanguage() ? "Bon Discount: " : "تخفیف بن: ");
                        var discountBon = discountBonLabel + updatedDtl.InvoiceDtl_DiscountBon.ToString("N0") + (Utility.SecondLanguage() ? "Toman" : "تومان");

                        var totalPrice =
                            InvoiceCalculate.CalcFinalPayPrice((decimal)updatedDtl.InvoiceDtl_Price,(int)updatedDtl.InvoiceDtl_Discount,
                            (int)updatedDtl.InvoiceDtl_DiscountBon, (int)updatedDtl.InvoiceDtl_Amount).ToString("N0");

                        //total Factor Cost

                        var totalFactorCost = calculation.CalcFinalPayPriceAll(invoice).ToString("N0");
                        var subTotalFactorCost = calculation.CalcPriceWithAddedTaxRoundedAll(invoice).ToString("N0");
                        var totalSiteDiscountCost = calculation.CalcDisountSiteProductWithBonAll(invoice).ToString("N0");



                        return
                            (new { discount, totalFactorCost, subTotalFactorCost, totalSiteDiscountCost, totalPrice , discountBon });
                    }

                // Inserts the posted line plus one line per gift of its product. Each gift line
                // has amount 1, discount 100, the gift product's own price and the helper's
                // imposition, with InvoiceDtl1 pointing at the posted line. When gifts exist,
                // helper.imposition must have a value.
                case InvoiceDtlActions.InsertInvoiceDtl:
                    var ctx = new ProductsEntities();
                    var repository = ctx.EFRepository(c => c.InvoiceDtls);


                    var inserted = repository.Insert(helper.InvoiceDtlObj, "Error Insert");


                    var getGiftProductsList = ctx.EFRepository(c => c.GiftProducts).Fetch<GiftProductFetcher>().GetGifts(
                        helper.InvoiceDtlObj.InvoiceDtl_ProductDtls_Ref);


                    foreach (var item in getGiftProductsList)
                    {
                        repository.Insert(new InvoiceDtl
                        {
                            InvoiceDtl_Amount = 1,
                            InvoiceDtl_Discount = 100,
                            InvoiceDtl_Invoices_Ref = helper.InvoiceDtlObj.InvoiceDtl_Invoices_Ref,
                            InvoiceDtl_Price = item.ProductDtl.ProductDtl_Price,
                            InvoiceDtl_Imposition = helper.imposition.Value,
                            InvoiceDtl_ProductDtls_Ref = item.GiftProduct_LinkedProductDtls_Ref,
                            InvoiceDtl_DiscountBon = 0,
                            InvoiceDtl1 = helper.InvoiceDtlObj
                        }, "Error Insert");
                    }
                    // One Save writes the posted line and all its gift lines together.
                    repository.Save("Save Changes");
                    return inserted;
            }

            return base.Action(action, helper);
        }
    }

    /// <summary>
    /// Request body for InvoiceDtlController.Action. InvoiceDtlId and UpdateAmount feed the
    /// UpdateAmount action, while InvoiceDtlObj and imposition feed InsertInvoiceDtl.
    /// </summary>
    public class InvoiceDtlHelper
    {
        public long? InvoiceDtlId { get; set; }
        
        public long? UpdateAmount{get;set;}

        public long? discountBon { get; set; }

        public double? imposition { get; set; }
        public InvoiceDtl InvoiceDtlObj { get; set; }


    }
}
