/*
 * Computes the money figures for an invoice and issues new tracking codes and invoice numbers from
 * the database. The figures are VAT-inclusive prices rounded to a coarse step, per-item site
 * discounts, bonus point spending and the amount the customer pays. The static helpers stack on
 * each other: CalcRoundedPrice is at the bottom, CalcPriceWithAddedTaxRounded adds the
 * ValueAddedTax setting and rounds, and the discount and final-pay helpers build on that taxed
 * price. The Invoice constructor runs the per-invoice "All" methods over the detail rows and
 * stores their totals in properties. Most helpers open their own ProductsEntities context, so each
 * call reads the tax setting again.
 */
using Lorvebex.Resources;
using Models.Fetchers;
using Services.Enums;
using System;
using System.Data.Entity;
using System.Linq;
using System.Globalization;

namespace Services.Models
{
    public class InvoiceCalculate
    {
        /// <summary>
        /// Leaves every figure at zero and the post price unset, for callers that only need the
        /// static helpers.
        /// </summary>
        public InvoiceCalculate() { }

        /// <summary>
        /// The four calls each read only the invoice and set their own property, so none depends on
        /// another's result. invoice.InvoiceDtls must be non-null because the loops read its Count.
        /// </summary>
        public InvoiceCalculate(Invoice invoice)
        {
            CalcPostPrice(invoice);
            CalcDisountSiteProductWithBonAll(invoice);
            CalcPriceWithAddedTaxRoundedAll(invoice);
            CalcFinalPayPriceAll(invoice);
        }

        /// <summary>
        /// Sum of the rounded VAT-inclusive unit price times amount over every detail row.
        /// </summary>
        public double PriceWithAddedTaxRoundedAll { get; set; }

        /// <summary>
        /// Sum of site discounts plus stored bonus discounts over every detail row, held as a
        /// double.
        /// </summary>
        public double DisountSiteProductWithBonAll { get; set; }

        public double TotalAmountProduct { get; set; }

        /// <summary>
        /// Payable total counted only over detail rows with no InvoiceDtl_InvoiceDtls_Ref.
        /// </summary>
        public double FinalPayPriceAll { get; set; }

        public double Tax { get; set; }

        public double Total { get; set; }

        /// <summary>
        /// Set to 1000 by CalcPostPrice whatever the invoice holds.
        /// </summary>
        public int PostPrice { get; set; }

        /// <summary>
        /// Builds per-product amount totals for the given invoice, then totals the same products
        /// across all invoices, split by Invoice_ActionType, and subtracts the false totals from
        /// the true totals.
        /// </summary>
        public bool CalcCountProducsInvoiceBeforInsert(long InvoiceID, long UserID)
        {
            ProductsEntities _UOW = new ProductsEntities();

            var UserAmount = _UOW.InvoiceDtls.Where(w => w.InvoiceDtl_Invoices_Ref == InvoiceID)
                             .GroupBy(g => g.ProductDtl.ProductDtl_ID)
                             .Select(s => new
                             {
                                 key = s.Key,
                                 amount = s.Sum(m => m.InvoiceDtl_Amount)
                             })
                             .ToList();

            // The product keys from the first query become the filter, so only products on this
            // invoice are totalled here and in the next query.
            var countProductInvoice = _UOW.InvoiceDtls.Where(w => UserAmount.Select(s => s.key).Contains(w.ProductDtl.ProductDtl_ID) && w.Invoice.Invoice_ActionType == true)
                                     .GroupBy(g => g.ProductDtl.ProductDtl_ID)
                                     .Select(s => new
                                     {
                                         key = s.Key,
                                         amount = s.Sum(m => m.InvoiceDtl_Amount)
                                     })
                                     .ToList();

            var countProductOutput = _UOW.InvoiceDtls.Where(w => UserAmount.Select(s => s.key).Contains(w.ProductDtl.ProductDtl_ID) && w.Invoice.Invoice_ActionType == false)
                                     .GroupBy(g => g.ProductDtl.ProductDtl_ID)
                                     .Select(s => new
                                     {
                                         key = s.Key,
                                         amount = s.Sum(m => m.InvoiceDtl_Amount)
                                     })
                                     .ToList();

            // Inner join: a product present in only one of the two groupings gets no stock entry.
            var countProductStock = countProductInvoice.Join(countProductOutput, s => s.key, o => o.key, (e, o) => new
            {
                value = e.amount - o.amount,
                key = e.key,
            })
           .ToList();

            return true;
        }

        #region Fn Generator TrackingCode_24   تابع تولید شماره مرجع تراکنش جدید
             
        /// <summary>
        /// Derives the next code from the highest Invoice_ID plus one, mixed with the current time
        /// by ConvertToTimeMixedEncript and upper-cased.
        /// </summary>
        public static string CalcTrackingCodeMethod()
        {
            var timeMix = new { TimeMix = DateTime.Now.ToPersian(true) };

            ProductsEntities _UOW = new ProductsEntities();

            var lastInvoice = _UOW.Invoices.OrderByDescending(o => o.Invoice_ID).FirstOrDefault();
            if (lastInvoice != null)
            {
                return (lastInvoice.Invoice_ID + 1).ConvertToTimeMixedEncript(DateTime.Now, 34).ToUpper();
            }
            else
            {
                // Fixed code used only when the Invoices table is empty.
                return "AAABBBCC";
            }

        }
        #endregion  

        #region Fn Generator InvoiceNo_25      تابع تولید شماره فاکتور
        /// <summary>
        /// Numbers restart every Persian calendar year. For example, if the last state row's
        /// invoice has number 41 and was created this Persian year, the result is 42. If it was
        /// created in an earlier year, or there is no row, the result is 1.
        /// </summary>
        public static int CalcInvoiceNO()
        {
            ProductsEntities _UOW = new ProductsEntities();
            // The latest row is the one with the highest invoice reference, not the newest
            // creation date.
            var lastStateDtl = _UOW.InvoiceStateDtls.OrderByDescending(o => o.InvoiceStateDtl_Invoices_Ref).FirstOrDefault();
            if (lastStateDtl != null && (new PersianCalendar()).GetYear(lastStateDtl.InvoiceStateDtl_CreatedOn) == ((new PersianCalendar()).GetYear(DateTime.Now)))
            {
                // A matching invoice with no number yet also yields 1.
                return lastStateDtl.Invoice.Invoice_InvoiceNo.HasValue ? lastStateDtl.Invoice.Invoice_InvoiceNo.Value + 1 : 1;
            }
            else
            {
                return 1;
            }
        }
        #endregion  

        #region fun فانکشن محاسبه هزینه پستی فاکتوری
        /// <summary>
        /// The invoice argument is not read, so the post price does not vary per invoice.
        /// </summary>
        public int CalcPostPrice(Invoice invoice)
        {
            PostPrice = 1000;
            return PostPrice;
        }

        #endregion

        #region Calc spend Bon For Product محاسبه جایزه ها و هدیه هر محصول فقط یکبار در هر فاکتوری 

        /// <summary>
        /// Refunds the bonus already held on objInvoiceDtl, if given, then charges ProductDtl_Bon
        /// times count. The balance is written only when it stays non-negative. Example: balance
        /// 50, held 10, cost 15×3=45, so 50+10−45 = 15 is saved. The detail row then stores 45 and
        /// the method returns 0. Without a detail row it returns the 45 spent. With too little
        /// balance nothing is saved and it returns 0.
        /// </summary>
        public static int CalcSpendBonForProduct(ProductDtl objProductDtl, long UserID, int count, InvoiceDtl objInvoiceDtl = null)
        {
            int result = 0;
            ProductsEntities _UOW = new ProductsEntities();
            var _User = _UOW.EFRepository(_UOW.Users).Fetch<UserFetcher>().GetUser(UserID);
            var startStateDtl = _UOW.InvoiceStateDtls.Where(w => w.InvoiceStateDtl_Users_Ref == UserID && w.InvoiceStateDtl_InvoiceStates_Ref == (long)InvoiceStates.Start).OrderByDescending(o => o.InvoiceStateDtl_ID).FirstOrDefault();
            if ((_User.User_Bon + ((objInvoiceDtl != null) ? objInvoiceDtl.InvoiceDtl_DiscountBon : 0) - objProductDtl.ProductDtl_Bon * count) >= 0)
            {
                _User.User_Bon = Convert.ToInt32((_User.User_Bon + ((objInvoiceDtl != null) ? objInvoiceDtl.InvoiceDtl_DiscountBon : 0) - objProductDtl.ProductDtl_Bon * count));
                _UOW.EFRepository(_UOW.Users).Save();
                if (objInvoiceDtl == null)
                {
                    result = Convert.ToInt32(objProductDtl.ProductDtl_Bon * count);
                }
                else
                {
                    // Re-fetched through this method's own context so the Save below persists the
                    // new DiscountBon.
                    var objInvoiceDtlfetch = _UOW.EFRepository(_UOW.InvoiceDtls).Fetch<InvoiceDtlFetcher>().GetInvoiceDtl(objInvoiceDtl.InvoiceDtl_ID);
                    objInvoiceDtlfetch.InvoiceDtl_DiscountBon = objProductDtl.ProductDtl_Bon * count;
                    _UOW.EFRepository(_UOW.InvoiceDtls).Save();
                    result = 0;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        } 
        #endregion

        #region calc price rounded محاسبه مقدار قیمت ها به یکان

        /// <summary>
        /// Rounds by editing the "N0" digit groups, so it relies on the current culture grouping
        /// with commas. N0 also rounds away any fraction first. Values up to 999, zero and
        /// negatives are returned as a truncated int.
        /// </summary>
        public static int CalcRoundedPrice(decimal objPrice)
        {
            var groups = objPrice.ToString("N0").Split(',');
            var resultroundprice = "";
            var lengthprice = (objPrice.ToString("N0").Split(',').Count());
            if (objPrice == 0 || objPrice <= 999)
            {
                return (int)objPrice;
            }
            else if (objPrice > 10000)
            {
                // Above 10,000 the last group is rounded to whole thousands, with 500 rounding
                // down. For example 12,345 becomes 12,000 and 25,700 becomes 26,000.
                if (Convert.ToInt32(groups[lengthprice - 1]) >= 0 && Convert.ToInt32(groups[lengthprice - 1]) <= 500)
                {
                    groups[(objPrice.ToString("N0").Split(',').Count()) - 1] = "000";
                }
                else
                {
                    groups[(objPrice.ToString("N0").Split(',').Count()) - 2] = (Convert.ToInt32(groups[lengthprice - 2]) + 1).ToString();
                    groups[(objPrice.ToString("N0").Split(',').Count()) - 1] = "000";
                }

                foreach (var item in groups)
                {
                    resultroundprice += item;
                }
            }
            else
            {
                // From 1,000 to 10,000 the step is 500. For example 3,200 becomes 3,500, 3,700
                // becomes 4,000, and 7,000 is left as it is.
                if (Convert.ToInt32(groups[lengthprice - 1]) > 0 && Convert.ToInt32(groups[lengthprice - 1]) <= 500)
                {
                    groups[(objPrice.ToString("N0").Split(',').Count()) - 1] = "500";
                }
                else if (Convert.ToInt32(groups[lengthprice - 1]) > 500)
                {
                    groups[(objPrice.ToString("N0").Split(',').Count()) - 2] = (Convert.ToInt32(groups[lengthprice - 2]) + 1).ToString();
                    groups[(objPrice.ToString("N0").Split(',').Count()) - 1] = "000";
                }

                foreach (var item in groups)
                {
                    resultroundprice += item;
                }
            }

            // Joining the groups without separators rebuilds the plain number.
            return Convert.ToInt32(resultroundprice);
        }

        #endregion 

        #region calc price with added tax rounded محاسبه مبلغ کالا با مالیات و گرد شده آن

        /// <summary>
        /// The tax setting is taken as a whole percent. For example price 12,000 at 9 gives 13,080,
        /// which rounds to 13,000.
        /// </summary>
        public static int CalcPriceWithAddedTaxRounded(decimal price)
        {
            using (ProductsEntities _UOW = new ProductsEntities())
            {
                var _Tax = _UOW.EFRepository(_UOW.Settings).Fetch<SettingFetcher>().GetAmountOfField(Services.Enums.Setting.ValueAddedTax);
                return CalcRoundedPrice(price + (price * Convert.ToInt32(_Tax)) / 100);
            }
        } 

        #endregion

        #region calc price with site discont rounded محاسبه مبلغ کالا با مالیات ، با تخفیف سایت و گرد شده آن

        public static int CalcPriceWithSiteDiscountRounded(decimal price, int ProductdiscountSite)
        {
            ProductsEntities _UOW = new ProductsEntities();
            var _Tax = (int)_UOW.EFRepository(_UOW.Settings).Fetch<SettingFetcher>().GetAmountOfField(Services.Enums.Setting.ValueAddedTax);
            var resultPrice = CalcPriceWithAddedTaxRounded(price);
            // Integer arithmetic truncates the discount. For example 13,000 at 10 gives 1,300, so
            // 11,700 is rounded to 12,000.
            var resultDiscProduct = (resultPrice * ProductdiscountSite) / 100;
            return CalcRoundedPrice(resultPrice - resultDiscProduct);
        } 

        #endregion

        #region میزان قابل پرداخت مشتری
        /// <summary>
        /// Unit taxed price times count, less the total site discount and the bonus, with no final
        /// rounding. For example 12,000 at 9% tax, 10% discount, count 2 and bonus 500 gives 26,000
        /// − 2,000 − 500 = 23,500.
        /// </summary>
        public static int CalcFinalPayPrice(decimal price, int ProductdiscountSite, int productBon, int countProduct)
        {
            ProductsEntities _UOW = new ProductsEntities();
            var _Tax = _UOW.EFRepository(_UOW.Settings).Fetch<SettingFetcher>().GetAmountOfField(Services.Enums.Setting.ValueAddedTax);
            var resultPrice = CalcPriceWithAddedTaxRounded(price);
            var resultDiscProduct = CalcDisountSiteProduct(price, ProductdiscountSite, countProduct);
            var resultPriceProducts = (resultPrice * countProduct) - resultDiscProduct;
            var resultPriceProductAfterBon = resultPriceProducts - productBon;
            return resultPriceProductAfterBon;
        }
        #endregion میزان قابل پرداخت

        #region محاسبه جایزه هر محصول در فاکتور
        /// <summary>
        /// محاسبه تخفیف سایت در فاکتور
        /// </summary>
        /// <param name="price"></param>
        /// <param name="DisountPersent"></param>
        /// <returns></returns>
        public static int CalcDisountSiteProduct(decimal price, int DisountPersent, int ProductAmount)
        {
            // A zero percent returns early without opening a context.
            if (DisountPersent == 0)
            {
                return 0;
            }
            ProductsEntities _UOW = new ProductsEntities();
            var _Tax = _UOW.EFRepository(_UOW.Settings).Fetch<SettingFetcher>().GetAmountOfField(Services.Enums.Setting.ValueAddedTax);
            var taxedPrice = CalcPriceWithAddedTaxRounded(price);
            // The per-unit discount is the gap between the taxed price and the rounded discounted
            // price, so rounding can change it. For example 13,000 at 10% rounds to 12,000, a
            // discount of 1,000 per unit, which is then multiplied by the amount.
            var resultDiscProduct = (taxedPrice - CalcRoundedPrice(taxedPrice - ((taxedPrice * DisountPersent) / 100))) * ProductAmount;
            return resultDiscProduct;
        }
        /// <summary>
        /// محاسبه تخفیف جایزه در فاکتور
        /// </summary>
        /// <param name="Bon"></param>
        /// <param name="ProductAmount"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static int CalcDisountBonProduct(int Bon, int ProductAmount, long UserId)
        {
            return 0;
        }
        #endregion محاسبه جایزه

        #region فانکشن محاسبه میزان قابل پرداخت مشتری
        /// <summary>
        /// Only top-level detail rows are counted here. A row referencing another detail is
        /// skipped, unlike the two other totals.
        /// </summary>
        public int CalcFinalPayPriceAll(Invoice invoice)
        {
            int sum = 0;
            for (int i = 0; i < invoice.InvoiceDtls.Count; i++)
            {
                // A null Nullable value's ToString gives an empty string, so both tests pick out a
                // null reference.
                if (String.IsNullOrEmpty(invoice.InvoiceDtls.ToList()[i].InvoiceDtl_InvoiceDtls_Ref.ToString()) || invoice.InvoiceDtls.ToList()[i].InvoiceDtl_InvoiceDtls_Ref == null)
                {
                    sum += CalcFinalPayPrice((decimal)invoice.InvoiceDtls.ToList()[i].InvoiceDtl_Price, (int)invoice.InvoiceDtls.ToList()[i].InvoiceDtl_Discount, (int)invoice.InvoiceDtls.ToList()[i].InvoiceDtl_DiscountBon, (int)invoice.InvoiceDtls.ToList()[i].InvoiceDtl_Amount);
                }
            }
            FinalPayPriceAll = sum;
            return sum;
        }

        #endregion

        #region fun Calc PriceWithAddedTaxRounded محاسبه تخفیف سایت محصول    
        /// <summary>
        /// Every detail row is counted, including rows that reference another detail.
        /// </summary>
        public int CalcPriceWithAddedTaxRoundedAll(Invoice invoice)
        {
            int sum = 0;
            for (int i = 0; i < invoice.InvoiceDtls.Count; i++)
            {
                sum += CalcPriceWithAddedTaxRounded((decimal)invoice.InvoiceDtls.ToList()[i].InvoiceDtl_Price) * (int)invoice.InvoiceDtls.ToList()[i].InvoiceDtl_Amount;
            }
            PriceWithAddedTaxRoundedAll = sum;
            return sum;
        }

        #endregion

        #region fun Calc DisountSiteProductWithBon محاسبه تخفیف عادی تخفیف محصول

        public int CalcDisountSiteProductWithBonAll(Invoice invoice)
        {
            ProductsEntities _UOW = new ProductsEntities();
            var _Tax = _UOW.EFRepository(_UOW.Settings).Fetch<SettingFetcher>().GetAmountOfField(Services.Enums.Setting.ValueAddedTax);
            var sum = 0.0;
            for (int i = 0; i < invoice.InvoiceDtls.Count; i++)
            {
                var invoiceDtlItem = invoice.InvoiceDtls.ToList()[i];
                var calcPriceWithAddedTaxRounded = CalcPriceWithAddedTaxRounded((decimal)invoiceDtlItem.InvoiceDtl_Price);
                // The row's stored InvoiceDtl_DiscountBon is added to its computed site discount.
                sum += CalcDisountSiteProduct((decimal)invoiceDtlItem.InvoiceDtl_Price, (int)invoiceDtlItem.InvoiceDtl_Discount, (int)invoiceDtlItem.InvoiceDtl_Amount) + invoiceDtlItem.InvoiceDtl_DiscountBon;
            }


            DisountSiteProductWithBonAll = sum;
            // Any fractional part of the double total is dropped in the returned int, while the
            // property keeps it.
            return (int)sum;
        }



        #endregion 

    }

}
