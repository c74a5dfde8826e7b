/*
 * Web API controller that creates, updates and deletes Tag rows through the base controller's
 * Insert, Update and Remove hooks. Each method builds its own ProductsEntities context and EF
 * repository. It then chains the change, Save and Dispose.
 */
using Lorvebex.Resources;
using Services.Models;
using System;
using System.Web;
using System.Web.Http;

namespace Services.Controllers
{
    public class TagController : ApiBaseController<TagModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(TagModel model)
        {
            var ctx = new ProductsEntities();
            var repository = ctx.Tags.EFRepository();

            // The model is mapped onto a new Tag, and that instance is returned after saving.
            var entity = model.To(new Tag());
            repository.Insert(entity, "Error Insert")
                .Save("Save Changes")
                .Dispose();
            return entity;
        }
        protected override object Update(long id, TagModel model)
        {
            var ctx = new ProductsEntities();

            var repository = ctx.Tags.EFRepository();

            var entity = model.To(new Tag());
            // Rows whose Tag_ID equals id take the mapped entity's values, and the unsaved mapped
            // object, not a reloaded row, is returned.
            repository.Update(x => x.Tag_ID == id, entity, "Error Update(s)")

                .Save("Save Changes")
                .Dispose();
            return entity;
        }
        protected override object Remove(long id)
        {
            var ctx = new ProductsEntities();
            var repository = ctx.Tags.EFRepository();

            repository.Delete(x => x.Tag_ID == id, "Error Delete(s)")
                .Save("Save Changes")
                .Dispose();
            // Returns null whether or not a row matched id.
            return null;
        }
    }
}
