/*
 * Backs gift product create, update and delete with the GiftProducts set of ProductsEntities. Each
 * override opens its own context inside a using block and wraps it in a repository with the
 * throwing handler attached. It then maps the model onto a new entity and chains the operation,
 * Save and Dispose.
 */
using System;
using System.Web.Http;
using System.Web.Security;
using Lorvebex.Resources;
using Services.Models;
using System.Linq.Expressions;
using System.Web.Mvc;
namespace Services.Controllers
{
    // ReSharper disable InconsistentNaming
    public class GiftProductController : ApiBaseController<GiftProductModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(GiftProductModel model)
        {
            using (var db = new ProductsEntities())
            {
                var repository = EFExtentionMethods.EFRepository<ProductsEntities, GiftProduct>(db, db.GiftProducts);
                // Attached before the operation, so errors from it or from Save reach the handler
                // below.
                repository.EfException += repository_EfException;
                var item = model.To(new GiftProduct());
                // Returns the entity instance that was filled from the model.
                repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();
                return item;
            }
        }

        protected override object Update(Int64 id, GiftProductModel model)
        {
            using (var db = new ProductsEntities())
            {
                var repository = EFExtentionMethods.EFRepository<ProductsEntities, GiftProduct>(db, db.GiftProducts);
                repository.EfException += repository_EfException;
                var item = model.To(new GiftProduct());
                // The route id selects rows by GiftProduct_ID, and the freshly mapped item
                // supplies the values.
                repository.Update(o => o.GiftProduct_ID == id, item, "Error Update(s)").Save("Save Changes").Dispose();
                return item;
            }
        }

        protected override object Remove(Int64 id)
        {
            using (var db = new ProductsEntities())
            {
                var repository = EFExtentionMethods.EFRepository<ProductsEntities, GiftProduct>(db, db.GiftProducts);
                repository.EfException += repository_EfException;
                repository.Delete(o => o.GiftProduct_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
                return null;
            }
        }

        /// <summary>
        /// Turns each reported repository error into an InvalidOperationException carrying the
        /// message and the original exception as inner. The type and model arguments are not used.
        /// </summary>
        void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new InvalidOperationException(message, e);
        }
    }
}
