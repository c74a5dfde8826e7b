/*
 * Provides insert, update and remove of PropertyGroup rows through the shared API base controller.
 * Every operation creates its own ProductsEntities context and PropertyGroups repository. It
 * finishes the chained call with a save and then a dispose.
 */
using Lorvebex.Resources;
using Models.Fetchers;
using System;
using System.Web.Http;
using Services.Models;


namespace Services.Controllers
{
    public class PropertyGroupController : ApiBaseController<PropertyGroupModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(PropertyGroupModel model)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.PropertyGroups.EFRepository();
            repository.EfException += repository_EfException;

            // The posted PropertyGroupModel is mapped to a PropertyGroup entity, and Insert
            // returns that entity after saving.
            var item = model.To<PropertyGroup>();

            repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();
            return item;

        }

        protected override object Update(long id, PropertyGroupModel model)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.PropertyGroups.EFRepository();
            repository.EfException += repository_EfException;

            var item = model.To<PropertyGroup>();
            // The row is chosen by PropertyGroup_ID equal to id. The mapped entity gives the new
            // values and is returned to the caller.
            repository.Update(o => o.PropertyGroup_ID == id, item, "Error Update(s)").Save("Save Changes").Dispose();
            return item;
        }

        protected override object Remove(long id)
        {
            ProductsEntities entity = new ProductsEntities();
            var repository = entity.PropertyGroups.EFRepository();
            repository.EfException += repository_EfException;

            repository.
                Delete(o => o.PropertyGroup_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
            // Remove returns null once the delete has been saved.
            return null;
        }

        private void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new NotImplementedException();
        }
    }
}
