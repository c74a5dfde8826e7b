/*
 * Exposes invoice states through the base API controller, overriding only Insert, which stores the
 * posted state and returns it.
 */
using System;
using System.Web.Http;
using Lorvebex.Resources;

// ReSharper disable once CheckNamespace
namespace Services.Controllers
{
    public class InvoiceStateController : ApiBaseController<InvoiceState, Nan, Nan, Nan, long>
    {

        // POST api/<controller>
        protected override object Insert(InvoiceState model)
        {
            var context = new ProductsEntities();
            var r = context.EFRepository(c => c.InvoiceStates);
            r.Insert(model, "Error Insert")
                .Save("Save Changes");
            context.SaveChanges();
            return model;
        }
    }
}
