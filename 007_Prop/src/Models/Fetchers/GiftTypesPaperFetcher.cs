using System;
using System.Collections.Generic;
using System.Linq;
using Lorvebex.Resources;

namespace Models.Fetchers
{
    /// <summary>
    /// Returns every gift type by reading a new ProductsEntities context rather than the inherited
    /// Set.
    /// </summary>
    public class GiftTypesPaperFetcher : FetchersBase<GiftType>
    {

        public List<GiftType> GetAllGiftType()
        {

            ProductsEntities entity = new ProductsEntities();
            return entity.GiftTypes.ToList();
        }

    }
}
