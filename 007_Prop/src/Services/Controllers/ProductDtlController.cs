/*
 * Handles reading, inserting, updating and removing ProductDtl rows through the shared API base
 * controller. Detail reads through a ProductDtlFetcher inside a using block, so its context is
 * disposed whether it returns or throws. Each write operation creates a context, maps the posted
 * model to a ProductDtl entity, and ends its repository chain with a save and a dispose.
 */
using Lorvebex.Resources;
using Models.Fetchers;
using System;
using System.Web.Http;
using Services.Models;


namespace Services.Controllers
{
    public class ProductDtlController : ApiBaseController<ProductDtlModel, Nan, Nan, NanEnum, long>
    {

        protected override ProductDtlModel Detail(long Id)
        {
            using (ProductsEntities entity = new ProductsEntities())
            {
                var repository = entity.ProductDtls.EFRepository();
                repository.EfException += repository_EfException;


                // The fetcher's result is returned as the ProductDtlModel with no separate To<>
                // mapping step.
                var productDtl = repository.Fetch<ProductDtlFetcher>().GetProductDtl(Id);

                // An ID with no matching row surfaces as a plain Exception with a fixed message,
                // rather than a null result.
                if (productDtl == null)
                    throw new Exception("Object not found.");

                return productDtl;
            }
        }

        protected override object Insert(ProductDtlModel model)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.ProductDtls.EFRepository();
            repository.EfException += repository_EfException;

            var item = model.To<ProductDtl>();



            repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();




            return item;

        }

        protected override object Update(long id, ProductDtlModel model)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.ProductDtls.EFRepository();
            repository.EfException += repository_EfException;


            var item = model.To<ProductDtl>();


            // Rows are matched by ProductDtl_ID equal to id. The mapped entity supplies the values
            // and is returned after the save.
            repository.Update(o => o.ProductDtl_ID == id, item, "Error Update(s)").Save("Save Changes").Dispose();
            return item;
        }

        protected override object Remove(long id)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.ProductDtls.EFRepository();
            repository.EfException += repository_EfException;

            repository.
                Delete(o => o.ProductDtl_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
            return null;
        }

        private void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new NotImplementedException();
        }
    }
}
