/*
 * Inserts a posted Offer into the Products database and returns the same model. When entity
 * validation fails, it rethrows a plain Exception naming the failing property, with the original
 * as its inner exception.
 */
using Prop.UI.Areas.Services.Models.Publish;
using Lorvebex.Resources;
using System;
using System.Web.Http;
using System.Data.Entity;
using System.Data.Entity.Validation;

namespace Prop.UI.Areas.Services.Controllers
{
    public class OfferController : ApiBaseController<Offer, Nan, Nan, Nan, long>
    {
        protected override object Insert(Offer model)
        {
            var db = new ProductsEntities();

            var ef = db.Offers.EFRepository();
            ef.Insert(model, "Error Insert");

            try
            {
                db.SaveChanges();
            }
            catch (DbEntityValidationException e)
            {
                foreach (var eve in e.EntityValidationErrors)
                {
                    foreach (var ve in eve.ValidationErrors)
                    {
                        // The throw inside the loops stops at the first error, so a failure such
                        // as "Price: required" is the only one reported.
                        throw new Exception(ve.PropertyName + ": " + ve.ErrorMessage, e);

                    }
                }
            }

            return model;
        }
    }
}
