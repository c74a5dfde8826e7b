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
                    var entityName = eve.Entry.Entity.GetType().Name;
                    var state = eve.Entry.State;

                    foreach (var ve in eve.ValidationErrors)
                    {
                        var propertyName = ve.PropertyName;
                        var errorMessage = ve.ErrorMessage;
                        throw new Exception(propertyName + ": " + errorMessage, ex);
                    }
                }
            }

            return model;
        }

        protected override Invoice Detail(long Id)
        {
            var context = new ProductsEntities();
            context.Configuration.LazyLoadingEnabled = false;
            var r = context.EFRepository(c => c.Invoices);
            r.EfException += repository_EfException;

            var obj = r.Fetch<InvoiceFetcher>().GetInvoice(Id);

            if (obj == null) throw new Exception("Object not found.");

            return obj;
        }

        protected override object Action(InvoiceActions action, InvoiceModel helper)
        {
            var obj = new Invoice();
            var context = new ProductsEntities();
            context.EFRepository(c => c.Invoices).EfException += repository_EfException;
            if (helper != null && helper.Invoice_ID != 0)
            {
                obj = context.EFRepository(c => c.Invoices).Fetch<InvoiceFetcher>().GetInvoice(helper.Invoice_ID);
                if (obj == null) throw new Exception("Object not found.");
            }

            if (obj.Invoice_ID == 0)
            {
                context.EFRepository(c => c.Invoices).Insert(obj, "Error Insert");
                obj.InvoiceStateDtls.Add(new InvoiceStateDtl
                {
                    InvoiceStateDtl_InvoiceStates_Ref = 1,
                    InvoiceStateDtl_CreatedOn = DateTime.Now,
                    InvoiceStateDtl_Users_Ref = 1,
                });
            }


            switch (action)

            {
                case InvoiceActions.AddDtls:
                    {
                        if (helper.InvoiceDtls != null)
                        {
                            var list = new List<long>();
                            var list2 = new List<GiftProduct>();
                            foreach (var item in helper.InvoiceDtls)
                            {
                                obj.InvoiceDtls.Add(new InvoiceDtl
                                {
                                    InvoiceDtl_ProductDtls_Ref = item.InvoiceDtl_ProductDtls_Ref,
                                    InvoiceDtl_Amount = 1,
                                    InvoiceDtl_Discount = 0,
                                    InvoiceDtl_Price = item.InvoiceDtl_Price
                                });
                                list.Add(item.InvoiceDtl_ProductDtls_Ref);
                            }

                            list2 = context.EFRepository(x => x.GiftProducts)
                                .Fetch<GiftProductFetcher>()
                                .GetGifts(list);

                            foreach (var item in list2)
                            {
                                obj.InvoiceDtls.Add(new InvoiceDtl
                                {
                                    InvoiceDtl_ProductDtls_Ref = item.GiftProduct_LinkedProductDtls_Ref,
                                    InvoiceDtl_Amount = 1,
                                    InvoiceDtl_Discount = 0,
                                    InvoiceDtl_Price = 0
                                });
                            }

                            var res = context.EFRepository(c => c.Invoices).Save("Save Changes");
                        }
                    }
                    break;
                case InvoiceActions.RemoveDtl:
                    {
                        if (helper.InvoiceDtl_ID != 0)
                        {
                            var invoiceDtl = new InvoiceDtl();
                            invoiceDtl = obj.InvoiceDtls.Where(o => o.InvoiceDtl_ID == helper.InvoiceDtl_ID)
                                .FirstOrDefault();
                            if (invoiceDtl != null)
                            {
                                context.EFRepository(x => x.InvoiceDtls)
                                    .Delete(invoiceDtl, "Error Delete");
                                var res = context.EFRepository(c => c.Invoices).Save("Save Changes");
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
                case InvoiceActions.ChangeState:
                    {
                        if (helper.InvoiceStateDtl_Invoices_Ref != 0)
                        {
                            obj.InvoiceStateDtls.Add(new InvoiceStateDtl
                            {
                                InvoiceStateDtl_InvoiceStates_Ref = helper.InvoiceStateDtl_InvoiceStates_Ref,
                                InvoiceStateDtl_CreatedOn = DateTime.Now,
                                InvoiceStateDtl_Users_Ref = helper.InvoiceStateDtl_Users_Ref,
                            });

                            var res = context.EFRepository(c => c.Invoices).Save("Save Changes");
                        }
                        else
                        {
                            throw (new Exception("wrong inforamtion."));
                        }
                    }
                    break;
                case InvoiceActions.Delivery:
                    {
                        obj.Invoice_Address = helper.Invoice_Address;
                        obj.Invoice_PostalCode = helper.Invoice_PostalCode;
                        obj.Invoice_MobileNumber = helper.Invoice_MobileNumber;

                        obj.Invoice_Phone = helper.Invoice_Phone;

                        obj.Invoice_Company = helper.Invoice_Company;
                        obj.Invoice_EconomicCode = helper.Invoice_EconomicCode;

                        obj.Invoice_NationalID = helper.Invoice_NationalID;
                        obj.Invoice_RegistrationNumber = helper.Invoice_RegistrationNumber;
                        obj.Invoice_LegalInfo = helper.Invoice_LegalInfo;
                        obj.Invoice_PostType = Convert.ToInt32(helper.Invoice_PostType);
                        obj.Location = helper.Location;
                        obj.GiftType = helper.GiftType;
                        var res = context.EFRepository(c => c.Invoices).Save("Save Changes");
                    }
                    break;
                case InvoiceActions.UpdateAmount:
                    {
                        if (helper.InvoiceDtl_ID != 0)
                        {
                            var obj2 = new InvoiceDtl();
                            obj2 = obj.InvoiceDtls.Where(o => o.InvoiceDtl_ID == helper.InvoiceDtl_ID).FirstOrDefault();                            

                            if (obj2 != null)
                            {
                                obj2.InvoiceDtl_Amount = helper.InvoiceDtl_Amount;
                                var res = context.EFRepository(c => c.Invoices).Save("Save Changes");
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


            object returnString = null;

            return returnString;
        }

        private void repository_EfException(EFRepositoryErrorTypes type, string message, object model, Exception e)
        {
            throw new Exception(message, e);
        }

        // PUT api/<controller>/5
        protected override object Update(long id, Invoice model)
        {
            var x1 = model.Validate(new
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

            var x2 = new List<ValidateItem>();
            if ((bool) model.Invoice_LegalInfo)
            {
                x2 = model.Validate(new
                {
                    Invoice_CompanyPhone = VU.Multi(
                        VU.Empty("تلفن شرکت را پر کنید")
                        )
                });
            }
            
            var x3 = new List<ValidateItem>();
            if (model.Invoice_Location_Ref == 1)
            {
                x3 = model.Validate(new
                {
                    Invoice_CompanyPhone = VU.Multi(
                        VU.Empty("تلفن شرکت را پر کنید")
                        )
                });
            }


            if (x1.Count != 0 || x2.Count != 0 || x3.Count != 0)
                return new ValidationModel
                {
                    Type = "Validate",
                    Data = x1.Concat(x2).Concat(x3).ToList()
                };
            
            var context = new ProductsEntities();
            context.Configuration.LazyLoadingEnabled = false;
            var r = context.EFRepository(c => c.Invoices);
            var obj = r.Fetch<InvoiceFetcher>().GetInvoice(id);
            if (obj == null) throw new Exception("Object not found.");
			

			obj.Invoice_Users_Ref = model.Invoice_Users_Ref;
            obj.Invoice_Company = model.Invoice_Company == null ? "" : model.Invoice_Company;
            obj.Invoice_ActionType = model.Invoice_ActionType;
            obj.Invoice_Address = model.Invoice_Address;
            obj.Invoice_Description = model.Invoice_Description == null ? "" : model.Invoice_Description;
            obj.Invoice_EconomicCode = model.Invoice_EconomicCode == null ? "" : model.Invoice_EconomicCode;
            obj.Invoice_Email = model.Invoice_Email == null ? "" : model.Invoice_Email;
            obj.Invoice_GiftTypesPaper_Ref = model.Invoice_GiftTypesPaper_Ref;
            obj.Invoice_IsGift = model.Invoice_IsGift;
            obj.Invoice_LegalInfo = model.Invoice_LegalInfo;
            obj.Invoice_Location_Ref = model.Invoice_Location_Ref;
            obj.Invoice_MobileNumber = model.Invoice_MobileNumber;
            obj.Invoice_NationalID = model.Invoice_NationalID == null ? "" : model.Invoice_NationalID;
            obj.Invoice_Phone = model.Invoice_Phone;
            obj.Invoice_PostalCode = model.Invoice_PostalCode == null ? "0" : model.Invoice_PostalCode;
			obj.Invoice_PostType = model.Invoice_PostType;
            obj.Invoice_RegistrationNumber = model.Invoice_RegistrationNumber == null ? "" : model.Invoice_RegistrationNumber;
			obj.Invoice_SendFactor = model.Invoice_SendFactor;
            obj.Invoice_CompanyPhone = model.Invoice_CompanyPhone == null ? "" : model.Invoice_CompanyPhone;
            obj.Invoice_FirstName = model.Invoice_FirstName;
            obj.Invoice_LastName = model.Invoice_LastName;
            
            try
            {
                context.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                foreach (var eve in ex.EntityValidationErrors)
                {
                    var entityName = eve.Entry.Entity.GetType().Name;
                    var state = eve.Entry.State;

                    foreach (var ve in eve.ValidationErrors)
                    {
                        var propertyName = ve.PropertyName;
                        var errorMessage = ve.ErrorMessage;
                        throw new Exception(propertyName + ": " + errorMessage, ex);
                    }
                }
            }

            return obj;
        }

        protected override object Remove(long id)
        {
            var obj = new Invoice();
            using (var context = new ProductsEntities())
            {
                var r = context.EFRepository(c => c.Invoices);
                obj = r.Fetch<InvoiceFetcher>().GetInvoice(id);
                r.Delete(obj, "Error Delete");
                r.Save("Save Changes");
            }
            return new { Success = "حذف کاربر" };
        }

        [Route("api/Invoice/updateTransdfereeInfo/{id}")]
        public Boolean updateTransdfereeInfo(long id, Invoice model)
        {

            var context = new ProductsEntities();
            var r = context.EFRepository(c => c.Invoices);

            var LastInvoive = r.Fetch<InvoiceFetcher>().GetLastInvoiceValidByUserID(id, 1);
            if (LastInvoive != null)
            {
                LastInvoive.Invoice_Address = model.Invoice_Address;
                LastInvoive.Invoice_PostalCode = model.Invoice_PostalCode;
            }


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
