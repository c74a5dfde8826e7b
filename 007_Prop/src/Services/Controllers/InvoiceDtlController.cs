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
            var context = new ProductsEntities();
            context.Configuration.LazyLoadingEnabled = false;
            var r = context.EFRepository(c => c.InvoiceDtls);
            var obj = r.Fetch<InvoiceDtlFetcher>().GetInvoiceDtl(Id);
            if (obj == null) throw new Exception("Object not found.");
            return obj;
        }

        // DELETE api/<controller>/5
        protected override object Remove(long id)
        {
            try
            {
                var context = new ProductsEntities();
                var r = context.EFRepository(c => c.InvoiceDtls);
                var obj = r.Fetch<InvoiceDtlFetcher>().GetInvoiceDtl(id);
                var UserObj = context.EFRepository(c => c.Users).Fetch<UserFetcher>().GetUser(obj.Invoice.Invoice_Users_Ref.Value);
                UserObj.User_Bon += (int)obj.InvoiceDtl_DiscountBon;
                context.EFRepository(c => c.InvoiceDtls)
                 .Delete(w => w.InvoiceDtl_InvoiceDtls_Ref == id, "Error Delete(s)");

                context.EFRepository(c => c.InvoiceDtls)
                       .Delete(w => w.InvoiceDtl_ID == id, "Error Delete(s)");
                context.SaveChanges();


                InvoiceController protCtrl = new InvoiceController();
                protCtrl.DisableSecurity = true;


                var inv = protCtrl.Get(obj.InvoiceDtl_Invoices_Ref);

                var cal = new InvoiceCalculate(inv);


                return new
                {

                    FinalPrice = cal.CalcFinalPayPriceAll(inv).ToString("N0"),
                    FactorPrice = cal.CalcPriceWithAddedTaxRoundedAll(inv).ToString("N0"),
                    SiteDiscount = cal.CalcDisountSiteProductWithBonAll(inv).ToString("N0"),
                    ProductCount = inv.InvoiceDtls.Count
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
            var context = new ProductsEntities();
            var r = context.EFRepository(c => c.InvoiceDtls);
            var x = r.Insert(model, "Error Insert")
                .Save("Save Changes");
            context.SaveChanges();
            return x;
        }

        protected override object Action(InvoiceDtlActions action, InvoiceDtlHelper helper)
        {
            switch (action)
            {
                case InvoiceDtlActions.UpdateAmount:
                    var context = new ProductsEntities();
                    var r = context.EFRepository(w => w.InvoiceDtls);

                    var TestController = new InvoiceController();

                    var obj = r.Fetch<InvoiceDtlFetcher>()
                        .GetInvoiceDtlByID(helper.InvoiceDtlId.Value);

                    //Check Count To Product
                    double count = r.Fetch<InvoiceDtlFetcher>().CalcCountProduct(obj.InvoiceDtl_ProductDtls_Ref);
                    if (count < helper.UpdateAmount.Value)
                    {
                        return ("1");
                    }
                    else
                    {

                        obj.InvoiceDtl_Amount = helper.UpdateAmount.Value;
                        r.Save("Save Changes");

                        InvoiceCalculate.CalcSpendBonForProduct(obj.ProductDtl, obj.Invoice.Invoice_Users_Ref.Value,(int)helper.UpdateAmount.Value, obj);
                        
                        var ctInvoce = TestController.Get(obj.InvoiceDtl_Invoices_Ref);
                        var cal = new InvoiceCalculate(ctInvoce);


                        var x3 = ctInvoce.InvoiceDtls.Where(x => x.InvoiceDtl_ID == helper.InvoiceDtlId.Value).First();


                        Boolean t = Utility.SecondLanguage();
                        var disc = (Utility.SecondLanguage() ? "Site Discount: " : "تخفیف سایت: ");
                        var discount = disc + InvoiceCalculate.CalcDisountSiteProduct((decimal)x3.InvoiceDtl_Price,
                            (int)x3.InvoiceDtl_Discount, (int)x3.InvoiceDtl_Amount).ToString("N0") + (Utility.SecondLanguage() ? "Toman" : "تومان");

                        var discBon = (Utility.SecondLanguage() ? "Bon Discount: " : "تخفیف بن: ");
                        var discountBon = discBon + x3.InvoiceDtl_DiscountBon.ToString("N0") + (Utility.SecondLanguage() ? "Toman" : "تومان");

                        var totalPrice =
                            InvoiceCalculate.CalcFinalPayPrice((decimal)x3.InvoiceDtl_Price,(int)x3.InvoiceDtl_Discount,
                            (int)x3.InvoiceDtl_DiscountBon, (int)x3.InvoiceDtl_Amount).ToString("N0");

                        //total Factor Cost

                        var totalFactorCost = cal.CalcFinalPayPriceAll(ctInvoce).ToString("N0");
                        var subTotalFactorCost = cal.CalcPriceWithAddedTaxRoundedAll(ctInvoce).ToString("N0");
                        var totalSiteDiscountCost = cal.CalcDisountSiteProductWithBonAll(ctInvoce).ToString("N0");



                        return
                            (new { discount, totalFactorCost, subTotalFactorCost, totalSiteDiscountCost, totalPrice , discountBon });
                    }

                case InvoiceDtlActions.InsertInvoiceDtl:
                    var ctx = new ProductsEntities();
                    var rp = ctx.EFRepository(c => c.InvoiceDtls);


                    var xp = rp.Insert(helper.InvoiceDtlObj, "Error Insert");


                    var getGiftProductsList = ctx.EFRepository(c => c.GiftProducts).Fetch<GiftProductFetcher>().GetGifts(
                        helper.InvoiceDtlObj.InvoiceDtl_ProductDtls_Ref);


                    foreach (var item in getGiftProductsList)
                    {
                        rp.Insert(new InvoiceDtl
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
                    rp.Save("Save Changes");
                    return xp;
            }

            return base.Action(action, helper);
        }
    }

    public class InvoiceDtlHelper
    {
        public long? InvoiceDtlId { get; set; }
        
        public long? UpdateAmount{get;set;}

        public long? discountBon { get; set; }

        public double? imposition { get; set; }
        public InvoiceDtl InvoiceDtlObj { get; set; }


    }
}
