/*
 * Reads and saves Material records. Detail loads one material through MaterialFetcher with its
 * context closed on return. Update inserts the posted model when no material has the given id, or
 * else overwrites four of its fields. Errors that the repository reports during Update are passed
 * to ApiUtility.ThrowEx through the EfException handler. MaterialCaller binds this controller's
 * type arguments into ApiFace.
 */
using Prop.UI.Areas.Services.Models.Publish;
using System;
using System.Web.Http;

namespace Prop.UI.Areas.Services.Controllers
{
    public class MaterialController : ApiBaseController<Material, Nan, Nan, NanEnum, long>
    {

        protected override Material Detail(long id)
        {

            using (var db = new PublishEntities())
            {
                // Lazy loading is off because the entity is returned after the using block
                // disposes the context, and a lazy load on a disposed context throws.
                db.Configuration.LazyLoadingEnabled = false;

                return db.Materials
                    .EFRepository()
                    .Fetch<MaterialFetcher>()
                    .Get(id);
            }
        }



        protected override object Update(long id, Material model)
        {



            using (var db = new PublishEntities())
            {

                // Both EashStruct and Template must be non-blank; other fields are not checked.
                if (string.IsNullOrWhiteSpace(model.EashStruct) || string.IsNullOrWhiteSpace(model.Template))
                {
                    ApiUtility.ThrowEx("Please check aterial data.");
                }

                var ef = db.Materials.EFRepository();
                ef.EfException += ef_EfException;
                var material = ef.Fetch<MaterialFetcher>().Get(id);

                if (material == null)
                {
                    // When no row has this id, the posted model is inserted with MaterialId reset
                    // to 0, so the database picks the key. The reply reports that new id, which
                    // can differ from the id requested.
                    material = model;
                    material.MaterialId = 0;
                    ef.Insert(material, "Error Insert")
                                 .Save("Save Changes");

                    return "اطلاعات با شناسه " + material.MaterialId + " ذخیره شد";
                }
                

                    // Only Name, GroupName, EashStruct and Template are overwritten on the row
                    // whose MaterialId equals id.
                    ef.Update(x => x.MaterialId == id, new
                    {
                        Name = model.Name,
                        GroupName = model.GroupName,
                        EashStruct = model.EashStruct,
                        Template = model.Template
                    }, "Error Update(s)")
                  .Save("Save Changes");


                    return "اطلاعات به روز شد";
            }
        }

        void ef_EfException(EFRepositoryErrorTypes type, string message, object model, System.Exception ex)
        {
            ApiUtility.ThrowEx(message);
        }
    }

    public class MaterialCaller : ApiFace<MaterialController, Material, Nan, Nan, NanEnum, long> { }
}
