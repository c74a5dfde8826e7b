/*
 * Provides insert, update and remove of ProductRef rows through the shared API base controller.
 * Each operation opens a fresh ProductsEntities context and repository and disposes it at the end
 * of the chained call.
 */
using Lorvebex.Resources;
using Models.Fetchers;
using System;
using System.Web.Http;
using Services.Models;


namespace Services.Controllers
{
    public class ProductRefController : ApiBaseController<ProductRefModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(ProductRefModel model)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.ProductRefs.EFRepository();
            repository.EfException += repository_EfException;

            // Insert returns the mapped ProductRef entity after saving, rather than the posted
            // model.
            var item = model.To<ProductRef>();

            repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();
            return item;

        }

        protected override object Update(long id, ProductRefModel model)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.ProductRefs.EFRepository();
            repository.EfException += repository_EfException;

            var item = model.To<ProductRef>();
            // The target row is chosen by ProductRef_ID equal to the id argument, with the mapped
            // entity supplying the new values and serving as the return value.
            repository.Update(o => o.ProductRef_ID == id, item, "Error Update(s)").Save("Save Changes").Dispose();
            return item;
        }

        protected override object Remove(long id)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.ProductRefs.EFRepository();
            repository.EfException += repository_EfException;

            repository.
                Delete(o => o.ProductRef_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
            // Remove answers with null after the delete and save.
            return null;
        }

        private void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new NotImplementedException();
        }
    }
}
