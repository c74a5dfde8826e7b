/*
 * Backs group tag create, update and delete with the GroupTags set of ProductsEntities. Each
 * override creates a context and a repository, hooks the throwing handler, maps the model onto a
 * new GroupTag, and runs the operation, Save and Dispose in one chain.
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
    public class GroupTagController : ApiBaseController<GroupTagModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(GroupTagModel model)
        {
            // Not wrapped in a using block; the repository's Dispose is the only cleanup call made
            // here.
            var db = new ProductsEntities();
            var repository = EFExtentionMethods.EFRepository<ProductsEntities, GroupTag>(db, db.GroupTags);
            // Attached before the operation, so errors from it or from Save surface as exceptions.
            repository.EfException += repository_EfException;
            var item = model.To(new GroupTag());
            repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();
            return item;
        }

        protected override object Update(Int64 id, GroupTagModel model)
        {
            var db = new ProductsEntities();
            var repository = EFExtentionMethods.EFRepository<ProductsEntities, GroupTag>(db, db.GroupTags);
            repository.EfException += repository_EfException;
            var item = model.To(new GroupTag());
            // Matches rows whose GroupTag_ID equals the route id and applies the values of the
            // mapped item.
            repository.Update(o => o.GroupTag_ID == id, item, "Error Update(s)").Save("Save Changes").Dispose();
            return item;
        }

        protected override object Remove(Int64 id)
        {
            var db = new ProductsEntities();
            var repository = EFExtentionMethods.EFRepository<ProductsEntities, GroupTag>(db, db.GroupTags);
            repository.EfException += repository_EfException;
            repository.Delete(o => o.GroupTag_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
            return null;
        }

        /// <summary>
        /// Rethrows each repository error as an InvalidOperationException carrying the message and
        /// the original exception.
        /// </summary>
        void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new InvalidOperationException(message, e);
        }
    }
}
