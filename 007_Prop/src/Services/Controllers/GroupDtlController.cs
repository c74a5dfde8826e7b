/*
 * Backs group detail create, update and delete with the GroupDtls set of ProductsEntities. Each
 * override builds a context and repository, attaches the throwing handler, maps the model onto a
 * new GroupDtl, and chains the operation with Save and Dispose.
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
    public class GroupDtlController : ApiBaseController<GroupDtlModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(GroupDtlModel model)
        {
            // The context is created without a using block; only the repository is disposed at the
            // end of the chain.
            var db = new ProductsEntities();
            var repository = EFExtentionMethods.EFRepository<ProductsEntities, GroupDtl>(db, db.GroupDtls);
            // Subscribed first, so errors from the operation or from Save are raised as
            // exceptions.
            repository.EfException += repository_EfException;
            var item = model.To(new GroupDtl());
            repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();
            return item;
        }

        protected override object Update(Int64 id, GroupDtlModel model)
        {
            var db = new ProductsEntities();
            var repository = EFExtentionMethods.EFRepository<ProductsEntities, GroupDtl>(db, db.GroupDtls);
            repository.EfException += repository_EfException;
            var item = model.To(new GroupDtl());
            // The route id selects rows by GroupDtl_ID, and the mapped item carries the new
            // values.
            repository.Update(o => o.GroupDtl_ID == id, item, "Error Update(s)").Save("Save Changes").Dispose();
            return item;
        }

        protected override object Remove(Int64 id)
        {
            var db = new ProductsEntities();
            var repository = EFExtentionMethods.EFRepository<ProductsEntities, GroupDtl>(db, db.GroupDtls);
            repository.EfException += repository_EfException;
            repository.Delete(o => o.GroupDtl_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
            return null;
        }

        /// <summary>
        /// Wraps each repository error in an InvalidOperationException with its message and inner
        /// exception.
        /// </summary>
        void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new InvalidOperationException(message, e);
        }
    }
}
