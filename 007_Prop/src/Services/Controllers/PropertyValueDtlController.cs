/*
 * Web API controller that creates, updates and deletes PropertyValueDtl rows through the base
 * controller's Insert, Update and Remove hooks. Each call builds its own ProductsEntities context
 * and wraps the set in an EF repository. It then chains the change, Save and Dispose in one
 * expression.
 */
using Lorvebex.Resources;
using Services.Models;
using System;
using System.Web;
using System.Web.Http;

namespace Services.Controllers
{
    public class PropertyValueDtlController : ApiBaseController<PropertyValueDtlModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(PropertyValueDtlModel model)
        {
            var ctx = new ProductsEntities();
            var repository = ctx.PropertyValueDtls.EFRepository();

            // Model values are copied onto a fresh entity, and that same object is returned once
            // the save finishes.
            var entity = model.To(new PropertyValueDtl());
            repository.Insert(entity, "Error Insert")
                .Save("Save Changes")
                .Dispose();
            return entity;
        }
        protected override object Update(long id, PropertyValueDtlModel model)
        {
            var ctx = new ProductsEntities();

            var repository = ctx.PropertyValueDtls.EFRepository();

            var entity = model.To(new PropertyValueDtl());
            // Rows whose PropertyValueDtl_ID equals id get their values from the freshly mapped
            // entity, and the method returns that entity rather than a reloaded row.
            repository.Update(x => x.PropertyValueDtl_ID == id, entity, "Error Update(s)")

                .Save("Save Changes")
                .Dispose();
            return entity;
        }
        protected override object Remove(long id)
        {
            var ctx = new ProductsEntities();
            var repository = ctx.PropertyValueDtls.EFRepository();

            repository.Delete(x => x.PropertyValueDtl_ID == id, "Error Delete(s)")
                .Save("Save Changes")
                .Dispose();
            // The response body is null whether or not any row matched id.
            return null;
        }
    }
}
