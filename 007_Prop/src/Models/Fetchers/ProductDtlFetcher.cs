using System;
using System.Linq;
using Lorvebex.Resources;
using Services.Models;

namespace Models.Fetchers
{
    public class ProductDtlFetcher : FetchersBase<ProductDtl>
    {
        /// <summary>
        /// The product detail as a ProductDtlModel (its own values, no relationships); null when none.
        /// </summary>
        public ProductDtlModel GetProductDtl(long id)
        {
            var entity = Set.Where(x => x.ProductDtl_ID == id).FirstOrDefault();
            return entity == null ? null : entity.To<ProductDtlModel>();
        }
    }
}
