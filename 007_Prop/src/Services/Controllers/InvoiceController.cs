/*
 * Serves invoices through an API controller that overrides the base controller's Insert, Detail,
 * Update, Remove and Action methods and adds one routed endpoint. Each method opens its own
 * ProductsEntities context and works through EFRepository on the Invoices set, so no context is
 * shared between calls. Single invoices are loaded with InvoiceFetcher.GetInvoice, and a missing
 * one becomes an exception rather than a null result. Action drives the ordering flow: it loads
 * the invoice named by the helper, or starts a new one in the Start state, then applies one
 * InvoiceActions step and saves. Update validates contact fields before copying them onto the
 * stored invoice.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web.Http;
using Lorvebex.Resources;
using Services.Enums;
using Services.Models;
using Models.Fetchers;

// ReSharper disable once CheckNamespace

namespace Services.Controllers
{
    public class InvoiceController : ApiBaseController<Invoice, Nan, InvoiceModel, InvoiceActions, long>
    {
        /// <summary>
        /// Adds the posted invoice unchanged and saves it. On an Entity Framework validation
        /// failure only the first property error is rethrown, as "Property: message" with the
        /// original exception inside. Other save errors propagate unchanged, and the same model
        /// object is returned.
        /// </summary>
        protected override object Insert(Invoice model)
        {
            var context = new ProductsEntities();
            var r = context.EFRepository(c => c.Invoices);

            r.Insert(model, "Error Insert");

            try
            {
                context.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                foreach (var eve in ex.EntityValidationErrors)
                {
                    foreach (var ve in eve.ValidationErrors)
                    {
                        var propertyName = ve.PropertyName;
                        var errorMessage = ve.ErrorMessage;
                        // Throwing inside the inner loop ends both loops, so any later validation
                        // errors in the same save are not reported.
                        throw new Exception(propertyName + ": " + errorMessage, ex);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Loads one invoice with lazy loading off, so the result holds only what GetInvoice itself
        /// loads.
        /// </summary>
        protected override Invoice Detail(long Id)
        {
            var context = new ProductsEntities();
            context.Configuration.LazyLoadingEnabled = false;
            var r = context.EFRepository(c => c.Invoices);
            // Errors raised on this repository are turned into exceptions by
            // repository_EfException.
            r.EfException += repository_EfException;

            var invoice = r.Fetch<InvoiceFetcher>().GetInvoice(Id);

            if (invoice == null) throw new Exception("Object not found.");

            return invoice;
        }

        /// <summary>
        /// Runs one invoice step. A helper with a nonzero Invoice_ID selects an existing invoice,
        /// and a missing one throws; otherwise a fresh Invoice is used. Every path returns null, so
        /// the caller sees only success or an exception.
        /// </summary>
        protected override object Action(InvoiceActions action, InvoiceModel helper)
        {
            var invoice = new Invoice();
            var context = new ProductsEntities();
            context.EFRepository(c => c.Invoices).EfException += repository_EfException;
            if (helper != null && helper.Invoice_ID != 0)
            {
                invoice = context.EFRepository(c => c.Invoices).Fetch<InvoiceFetcher>().GetInvoice(helper.Invoice_ID);
                if (invoice == null) throw new Exception("Object not found.");
            }

            // An ID of 0 means the invoice is new. It is queued for insert with an initial Start
            // state row attributed to user 1, and it is written only when the chosen case calls
            // Save.
            if (invoice.Invoice_ID == 0)
            {
                context.EFRepository(c => c.Invoices).Insert(invoice, "Error Insert");
                invoice.InvoiceStateDtls.Add(new InvoiceStateDtl
                {
                    InvoiceStateDtl_InvoiceStates_Ref = (long)InvoiceStates.Start,
                    InvoiceStateDtl_CreatedOn = DateTime.Now,
                    InvoiceStateDtl_Users_Ref = 1,
                });
            }


            switch (action)

            {
                // Adds one line per posted product with amount 1, no discount and the posted
                // price. It then adds a zero-priced line for each gift linked to any of those
                // products, and all of them go out in one save. Example: two posted products with
                // one gift between them give three new lines. When InvoiceDtls is null, this
                // branch runs no Save.
                case InvoiceActions.AddDtls:
                    {
                        if (helper.InvoiceDtls != null)
                        {
                            var productDtlIds = new List<long>();
                            var gifts = new List<GiftProduct>();
                            foreach (var item in helper.InvoiceDtls)
                            {
                                invoice.InvoiceDtls.Add(new InvoiceDtl
                                {
                                    InvoiceDtl_ProductDtls_Ref = item.InvoiceDtl_ProductDtls_Ref,
                                    InvoiceDtl_Amount = 1,
                                    InvoiceDtl_Discount = 0,
                                    InvoiceDtl_Price = item.InvoiceDtl_Price
                                });
                                productDtlIds.Add(item.InvoiceDtl_ProductDtls_Ref);
                            }

                            // A single GetGifts call covers the product ids of all posted lines.
                            gifts = context.EFRepository(x => x.GiftProducts)
                                .Fetch<GiftProductFetcher>()
                                .GetGifts(productDtlIds);

                            foreach (var item in gifts)
                            {
                                invoice.InvoiceDtls.Add(new InvoiceDtl
                                {
                                    InvoiceDtl_ProductDtls_Ref = item.GiftProduct_LinkedProductDtls_Ref,
                                    InvoiceDtl_Amount = 1,
                                    InvoiceDtl_Discount = 0,
                                    InvoiceDtl_Price = 0
                                });
                            }

                            context.EFRepository(c => c.Invoices).Save("Save Changes");
                        }
                    }
                    break;
                // Deletes a line only if it is among the loaded invoice's InvoiceDtls. An ID of 0,
                // or an ID not found on this invoice, throws instead of deleting.
                case InvoiceActions.RemoveDtl:
                    {
                        if (helper.InvoiceDtl_ID != 0)
                        {
                            var invoiceDtl = new InvoiceDtl();
                            invoiceDtl = invoice.InvoiceDtls.Where(o => o.InvoiceDtl_ID == helper.InvoiceDtl_ID)
                                .FirstOrDefault();
                            if (invoiceDtl != null)
                            {
                                context.EFRepository(x => x.InvoiceDtls)
                                    .Delete(invoiceDtl, "Error Delete");
                                context.EFRepository(c => c.Invoices).Save("Save Changes");
                            }
                            else
                            {
                                throw (new Exception("object not found."));
                            }
                        }
                        else
                        {
                            throw (new Exception("wrong inforamtion."));
                        }
                    }
                    break;
                // Appends a state history row rather than editing a current state. The posted
                // InvoiceStateDtl_Invoices_Ref only acts as a nonzero guard, because the row is
                // attached to the invoice loaded above.
                case InvoiceActions.ChangeState:
                    {
                        if (helper.InvoiceStateDtl_Invoices_Ref != 0)
                        {
                            invoice.InvoiceStateDtls.Add(new InvoiceStateDtl
                            {
                                InvoiceStateDtl_InvoiceStates_Ref = helper.InvoiceStateDtl_InvoiceStates_Ref,
                                InvoiceStateDtl_CreatedOn = DateTime.Now,
                                InvoiceStateDtl_Users_Ref = helper.InvoiceStateDtl_Users_Ref,
                            });

                            context.EFRepository(c => c.Invoices).Save("Save Changes");
                        }
                        else
                        {
                            throw (new Exception("wrong inforamtion."));
                        }
                    }
                    break;
                // Copies the delivery and legal fields from the helper as given, with no
                // validation in this branch. Invoice_PostType goes through Convert.ToInt32, so a
                // null value is stored as 0.
                case InvoiceActions.Delivery:
                    {
                        invoice.Invoice_Address = helper.Invoice_Address;
                        invoice.Invoice_PostalCode = helper.Invoice_PostalCode;
                        invoice.Invoice_MobileNumber = helper.Invoice_MobileNumber;

                        invoice.Invoice_Phone = helper.Invoice_Phone;

                        invoice.Invoice_Company = helper.Invoice_Company;
                        invoice.Invoice_EconomicCode = helper.Invoice_EconomicCode;

                        invoice.Invoice_NationalID = helper.Invoice_NationalID;
                        invoice.Invoice_RegistrationNumber = helper.Invoice_RegistrationNumber;
                        invoice.Invoice_LegalInfo = helper.Invoice_LegalInfo;
                        invoice.Invoice_PostType = Convert.ToInt32(helper.Invoice_PostType);
                        invoice.Location = helper.Location;
                        invoice.GiftType = helper.GiftType;
                        context.EFRepository(c => c.Invoices).Save("Save Changes");
                    }
                    break;
                // Sets a line's amount straight from the helper. As in RemoveDtl, the line must be
                // one of the loaded invoice's lines, and an ID of 0 throws.
                case InvoiceActions.UpdateAmount:
                    {
                        if (helper.InvoiceDtl_ID != 0)
                        {
                            var invoiceDtl = new InvoiceDtl();
                            invoiceDtl = invoice.InvoiceDtls.Where(o => o.InvoiceDtl_ID == helper.InvoiceDtl_ID).FirstOrDefault();                            

                            if (invoiceDtl != null)
                            {
                                invoiceDtl.InvoiceDtl_Amount = helper.InvoiceDtl_Amount;
                                context.EFRepository(c => c.Invoices).Save("Save Changes");
                            }
                            else
                            {
                                throw (new Exception("object not found."));
                            }
                        }
                        else
                        {
                            throw (new Exception("wrong inforamtion."));
                        }
                    }
                    break;
            }


            return null;
        }

        /// <summary>
        /// Handles repository error events by throwing an exception that carries the repository's
        /// message and the original exception, so a failed repository step stops the request.
        /// </summary>
        private void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new Exception(message, e);
        }

        // PUT api/<controller>/5
        protected override object Update(long id, Invoice model)
        {
            // Checks the posted contact fields first. The address is required. The mobile is
            // required, exactly 11 characters long and digits only. The landline is required and
            // digits only. The first and last names take letters only. Example: a mobile of 12345
            // fails the length rule.
            var errors = model.Validate(new
            {
                Invoice_Address = VU.Multi(
                    VU.Empty("آدرس را پر کنید")),
                Invoice_MobileNumber = VU.Multi(
                    VU.Empty("موبایل خود را پر کنید"),
                    VU.Length(11, 11, true, "طول موبایل باید 11 تا باشد"),
                    VU.OnlyNumber("برای موبایل فقط عدد وارد کنید")),
                Invoice_Phone = VU.Multi(
                    VU.Empty("تلفن ثابت خود را پر کنید"),
                    VU.OnlyNumber("برای تلفن ثابت فقط عدد وارد کنید")),
                Invoice_FirstName = VU.OnlyCharacter("برای نام فقط حروف وارد کنید"),
                Invoice_LastName = VU.OnlyCharacter("برای نام خانوادگی فقط حروف وارد کنید")
            });

            var legalInfoErrors = new List<ValidateItem>();
            // The cast needs Invoice_LegalInfo to hold a value; when it is true, the company phone
            // must be filled in.
            if ((bool) model.Invoice_LegalInfo)
            {
                legalInfoErrors = model.Validate(new
                {
                    Invoice_CompanyPhone = VU.Multi(
                        VU.Empty("تلفن شرکت را پر کنید")
                        )
                });
            }
            
            var locationErrors = new List<ValidateItem>();
            // An Invoice_Location_Ref of 1 also makes the company phone required, checked
            // separately from the legal-info rule.
            if (model.Invoice_Location_Ref == 1)
            {
                locationErrors = model.Validate(new
                {
                    Invoice_CompanyPhone = VU.Multi(
                        VU.Empty("تلفن شرکت را پر کنید")
                        )
                });
            }


            // Any failure returns a ValidationModel of type "Validate" holding the entries of all
            // three lists, and the database is not touched.
            if (errors.Count != 0 || legalInfoErrors.Count != 0 || locationErrors.Count != 0)
                return new ValidationModel
                {
                    Type = "Validate",
                    Data = errors.Concat(legalInfoErrors).Concat(locationErrors).ToList()
                };
            
            var context = new ProductsEntities();
            context.Configuration.LazyLoadingEnabled = false;
            var r = context.EFRepository(c => c.Invoices);
            // The invoice is reloaded from the database by the route id, not taken from the posted
            // model, so only the fields copied below change.
            var invoice = r.Fetch<InvoiceFetcher>().GetInvoice(id);
            if (invoice == null) throw new Exception("Object not found.");
			

			// Every editable field is overwritten from the model. Optional text fields store an
			// empty string instead of null, and a missing postal code is stored as "0".
			invoice.Invoice_Users_Ref = model.Invoice_Users_Ref;
            invoice.Invoice_Company = model.Invoice_Company == null ? "" : model.Invoice_Company;
            invoice.Invoice_ActionType = model.Invoice_ActionType;
            invoice.Invoice_Address = model.Invoice_Address;
            invoice.Invoice_Description = model.Invoice_Description == null ? "" : model.Invoice_Description;
            invoice.Invoice_EconomicCode = model.Invoice_EconomicCode == null ? "" : model.Invoice_EconomicCode;
            invoice.Invoice_Email = model.Invoice_Email == null ? "" : model.Invoice_Email;
            invoice.Invoice_GiftTypesPaper_Ref = model.Invoice_GiftTypesPaper_Ref;
            invoice.Invoice_IsGift = model.Invoice_IsGift;
            invoice.Invoice_LegalInfo = model.Invoice_LegalInfo;
            invoice.Invoice_Location_Ref = model.Invoice_Location_Ref;
            invoice.Invoice_MobileNumber = model.Invoice_MobileNumber;
            invoice.Invoice_NationalID = model.Invoice_NationalID == null ? "" : model.Invoice_NationalID;
            invoice.Invoice_Phone = model.Invoice_Phone;
            invoice.Invoice_PostalCode = model.Invoice_PostalCode == null ? "0" : model.Invoice_PostalCode;
			invoice.Invoice_PostType = model.Invoice_PostType;
            invoice.Invoice_RegistrationNumber = model.Invoice_RegistrationNumber == null ? "" : model.Invoice_RegistrationNumber;
			invoice.Invoice_SendFactor = model.Invoice_SendFactor;
            invoice.Invoice_CompanyPhone = model.Invoice_CompanyPhone == null ? "" : model.Invoice_CompanyPhone;
            invoice.Invoice_FirstName = model.Invoice_FirstName;
            invoice.Invoice_LastName = model.Invoice_LastName;
            
            // Same handling as Insert: only the first validation error is rethrown.
            try
            {
                context.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                foreach (var eve in ex.EntityValidationErrors)
                {
                    foreach (var ve in eve.ValidationErrors)
                    {
                        var propertyName = ve.PropertyName;
                        var errorMessage = ve.ErrorMessage;
                        throw new Exception(propertyName + ": " + errorMessage, ex);
                    }
                }
            }

            // Returns the stored entity after the copy, not the posted model.
            return invoice;
        }

        /// <summary>
        /// Deletes the invoice found by id and saves inside a using block that disposes the
        /// context. The response is a fixed success object whose text does not depend on the
        /// invoice.
        /// </summary>
        protected override object Remove(long id)
        {
            var invoice = new Invoice();
            using (var context = new ProductsEntities())
            {
                var r = context.EFRepository(c => c.Invoices);
                invoice = r.Fetch<InvoiceFetcher>().GetInvoice(id);
                r.Delete(invoice, "Error Delete");
                r.Save("Save Changes");
            }
            return new { Success = "حذف کاربر" };
        }

        [Route("api/Invoice/updateTransdfereeInfo/{id}")]
        public Boolean updateTransdfereeInfo(long id, Invoice model)
        {

            var context = new ProductsEntities();
            var r = context.EFRepository(c => c.Invoices);

            // The route id is passed to GetLastInvoiceValidByUserID with the Start state, while
            // the invoice changed by Update below is chosen by model.Invoice_ID.
            var lastInvoice = r.Fetch<InvoiceFetcher>().GetLastInvoiceValidByUserID(id, (long)InvoiceStates.Start);
            if (lastInvoice != null)
            {
                // Only the address and postal code are copied onto the fetched invoice, and the
                // Save below writes them.
                lastInvoice.Invoice_Address = model.Invoice_Address;
                lastInvoice.Invoice_PostalCode = model.Invoice_PostalCode;
            }


            // Applies the address, postal code, mobile and phone from the model to the invoice
            // whose ID matches model.Invoice_ID. A single Save writes this change and the one
            // above, and true is returned whenever no exception occurs.
            r.Update(x => x.Invoice_ID == model.Invoice_ID,
                new
                {
                    model.Invoice_Address,
                    model.Invoice_PostalCode,
                    model.Invoice_MobileNumber,
                    model.Invoice_Phone
                }, "Error Update(s)");
            r.Save("Save Changes");


            return true;
        }

        }
    }
