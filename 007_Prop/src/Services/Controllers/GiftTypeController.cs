/*
 * Backs gift type create, update and delete with the GiftTypes set of ProductsEntities. Each
 * override opens a context in a using block and builds a repository over it with the throwing
 * handler hooked up first. It then maps the model onto a new GiftType and runs the operation, Save
 * and Dispose as one chain.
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
    public class GiftTypeController : ApiBaseController<GiftTypeModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(GiftTypeModel model)
        {
            using (var db = new ProductsEntities())
            {
                var repository = EFExtentionMethods.EFRepository<ProductsEntities, GiftType>(db, db.GiftTypes);
                // Hooked before any work, so failures in the operation or in Save both reach the
                // handler.
                repository.EfException += repository_EfException;
                var item = model.To(new GiftType());
                // The returned object is the entity mapped from the model, not the incoming model.
                repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();
                return item;
            }
        }

        protected override object Update(Int64 id, GiftTypeModel model)
        {
            using (var db = new ProductsEntities())
            {
                var repository = EFExtentionMethods.EFRepository<ProductsEntities, GiftType>(db, db.GiftTypes);
                repository.EfException += repository_EfException;
                var item = model.To(new GiftType());
                // Rows are matched by GiftType_ID against the route id, and the new values come
                // from the mapped item.
                repository.Update(o => o.GiftType_ID == id, item, "Error Update(s)").Save("Save Changes").Dispose();
                return item;
            }
        }

        protected override object Remove(Int64 id)
        {
            using (var db = new ProductsEntities())
            {
                var repository = EFExtentionMethods.EFRepository<ProductsEntities, GiftType>(db, db.GiftTypes);
                repository.EfException += repository_EfException;
                repository.Delete(o => o.GiftType_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
                return null;
            }
        }

        /// <summary>
        /// Rethrows every repository error as an InvalidOperationException with the message and
        /// inner exception. The error type and model are ignored.
        /// </summary>
        void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new InvalidOperationException(message, e);
        }
    }
}
