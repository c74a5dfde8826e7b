/*
 * Inserts or updates a payment keyed by user and invoice. An existing match only gets its payment
 * type replaced; otherwise the posted model is inserted. The posted model is returned in both
 * cases.
 */
using Models.Fetchers;
using System;
using System.Linq;
using System.Web.Http;
using Lorvebex.Resources;
namespace Services.Controllers
{
    public class PaymentController : ApiBaseController<Payment, Nan, Nan, NanEnum, long>
    {

        protected override object Insert(Payment model)
        {
            using (ProductsEntities entity = new ProductsEntities())
            {

                // SingleOrDefault throws if more than one payment shares the same user and invoice
                // pair.
                var payment = entity.Payments.Where(w => w.Payment_Users_Ref == model.Payment_Users_Ref && w.Payment_Invoices_Ref == model.Payment_Invoices_Ref).SingleOrDefault();

                if (payment != null)
                {
                    payment.Payment_PaymentsTypes_Ref = model.Payment_PaymentsTypes_Ref;
                    entity.SaveChanges();

                }
                else
                {
                    entity.Payments.EFRepository().Insert(model, "Error Insert").Save("Save Changes");

                }
            }

            return model;
        }
    }
}
