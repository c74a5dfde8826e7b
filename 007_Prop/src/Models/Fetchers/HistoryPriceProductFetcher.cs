/*
 * Builds a price history for one product detail from its property values. The detail is joined to
 * its PropertyValueDtls. Those rows are then joined to PropertyFloats for property 13 and,
 * separately, to PropertyDates for property 14. Each join is ordered by value ID and materialized
 * into HistoryPriceProduct items. Only the first price and the first date feed the points that are
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvebex.Resources;
using Services.Models;

namespace Models.Fetchers
{
    public class HistoryPriceProductFetcher : FetchersBase<HistoryPriceProduct>
    {
        /// <summary>
        /// Static, so it opens its own ProductsEntities context instead of using the inherited Set.
        /// </summary>
        public static List<HistoryPriceProduct> GetAllHistory(long ProductDtlID)
        {
            var NewDB = new ProductsEntities();

            // productValues stays an unexecuted query, and it is composed into both queries below,
            // running as part of each.
            var productValues = from PD in NewDB.ProductDtls.Where(w => w.ProductDtl_ID == ProductDtlID) join
                          PV in NewDB.PropertyValueDtls on PD.ProductDtl_ID equals PV.PropertyValueDtl_ProductDtls_Ref
                          select new { ProductDtls = PD, PropertyValue = PV };

            var prices =
                (from PV in productValues
                 join PF in NewDB.PropertyFloats on PV.PropertyValue.PropertyValueDtl_ID equals PF.PropertyFloat_ID
                 where PV.PropertyValue.PropertyValueDtl_Properties_Ref == 13
                 orderby PV.PropertyValue.PropertyValueDtl_ID
                 select new
                 {
                     PropertyValue = PV.PropertyValue,
                     PropertyFloat = PF
                 }).ToList()
                .Select(s => new HistoryPriceProduct
                {
                    P_Price = s.PropertyFloat.PropertyFloat_Value,
                }).ToList();


            // Mirrors the price query for property 14, filling only P_Date.
            var dates =
                (from PV in productValues
                 join PD in NewDB.PropertyDates on PV.PropertyValue.PropertyValueDtl_ID equals PD.PropertyDate_ID
                 where PV.PropertyValue.PropertyValueDtl_Properties_Ref == 14
                 orderby PV.PropertyValue.PropertyValueDtl_ID
                 select new
                 {
                     PropertyValue = PV.PropertyValue,
                     PropertyDate = PD,
                 }).ToList()
                .Select(s => new HistoryPriceProduct
                {
                    P_Date = s.PropertyDate.PropertyDate_Value
                }).ToList();


            List<HistoryPriceProduct> history = new List<HistoryPriceProduct>();
            // Builds three points from only the first price and first date: price 100 and date D
            // give (D+5, 400), (D+6, 500), (D+7, 600). Without a price or a date there is no point.
            if (prices.Count == 0 || dates.Count == 0) return history;
            for (int i = 1; i < 4; i++)
            {
                history.Add(new HistoryPriceProduct()
                {
                    P_Date = dates[0].P_Date.AddDays(i + 4),
                    P_Price = prices[0].P_Price * (i + 3)
                });
            }
            return history;
        }

    }
}
