/*
 * Finds gift rows by the product detail they point to, for either a list of detail IDs or a single
 * ID.
 */
using System.Collections.Generic;
using System.Linq;
using Lorvebex.Resources;
using System;

namespace Models.Fetchers
{
    public class GiftProductFetcher : FetchersBase<GiftProduct>
    {

        /// <summary>
        /// Matches every gift whose destination is any ID in the list; an empty list gives an empty
        /// result.
        /// </summary>
        public List<GiftProduct> GetGifts(List<long> lstProductDtl_ID)
        {
            return Set.Where(x => lstProductDtl_ID.Contains(x.GiftProduct_DestinationProductDtls_Ref)).ToList();
        }

        public List<GiftProduct> GetGifts(long ProductDtlDestination_ID)
        {
            return this.Set.Where(s => s.GiftProduct_DestinationProductDtls_Ref == ProductDtlDestination_ID).ToList();
        }



    }
}
