/*
 * Serves invoice state detail rows through the shared API base controller, and every operation
 * here opens its own ProductsEntities context and repository. Insert adds a row only when a
 * fetcher finds no Start-state row for the same user and invoice. Update rewrites the user
 * reference of the row with the given ID. UpdateState passes an invoice ID and a state value to
 * the fetcher's changestat. Remove deletes by ID.
 */
using Lorvebex.Resources;
using Models.Fetchers;
using System;
using System.Web.Http;
using Services.Models;
using System.Linq.Expressions;
using Services.Enums;

namespace Services.Controllers
{
    public class InvoiceStateDtlController : ApiBaseController<InvoiceStateDtlModel, Nan, Nan, NanEnum, long>
    {
        protected override object Insert(InvoiceStateDtlModel model)
        {
            var entity = new ProductsEntities();

            var repository = entity.InvoiceStateDtls.EFRepository();
            repository.EfException += repository_EfException;

            // The lookup uses a repository from a new EFRepository() call on the same context. If
            // user 5 already has a Start row on invoice 9, a request for that pair gets null back
            // and nothing is written.
            var startStateDtl = entity.InvoiceStateDtls.EFRepository().
                              Fetch<InvoiceStateDtlFetcher>()
                              .GetInvoiceStateDtl(model.InvoiceStateDtl_Users_Ref, model.InvoiceStateDtl_Invoices_Ref, InvoiceStates.Start);
            if (startStateDtl == null)
            {
                var item = model.To<InvoiceStateDtl>();

                repository.Insert(item, "Error Insert").Save("Save Changes").Dispose();
                return item;
            }
            else {
                return null;
            }

        }

        protected override object Update(long id, InvoiceStateDtlModel model)
        {

            var entity = new ProductsEntities();
            var repository = entity.InvoiceStateDtls.EFRepository();

            var item = new InvoiceStateDtl()
            {
                InvoiceStateDtl_Users_Ref = model.InvoiceStateDtl_Users_Ref,
            };


            // Only the user reference is passed as new values, through an anonymous object whose
            // property name matches the entity's. The returned item carries just that field, not
            // the stored row.
            repository.Update(o => o.InvoiceStateDtl_ID == id,
             new { model.InvoiceStateDtl_Users_Ref }, "Error Update(s)").Save("Save Changes");

            return item;
        }


        public object UpdateState(long invoiceid, long state) 
        {
            var entity = new ProductsEntities();
            var repository = entity.InvoiceStateDtls.EFRepository();
            // The state change is left entirely to the fetcher's changestat, which gets the
            // invoice ID and state value as given.
            repository.Fetch<InvoiceStateDtlFetcher>().changestat(invoiceid, state);
            return repository;
        }


        protected override object Remove(long id)
        {

            var entity = new ProductsEntities();

            var repository = entity.InvoiceStateDtls.EFRepository();
            repository.EfException += repository_EfException;

            repository.
                Delete(o => o.InvoiceStateDtl_ID == id, "Error Delete(s)").Save("Save Changes").Dispose();
            return null;
        }

        private void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new NotImplementedException();
        }
    }
}
