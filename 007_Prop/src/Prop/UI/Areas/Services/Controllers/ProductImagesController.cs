/*
 * Stores uploaded product images and records each one on the product as the value of its image
 * property. The image property id is looked up once by system number before the loop, and every
 * file then reuses it. Each valid file is saved under a unique path built from the product id,
 * then a fresh context loads the product, updates or adds its image detail, and saves. The result
 * has one entry per posted file, in order: the stored path on success, or an error object.
 */
using Prop.UI.Areas.Services.Models.Publish;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Web.Http;

namespace Prop.UI.Areas.Services.Controllers
{
    public class ProductImagesController : ApiBaseController<Texture, Nan, UploadSetting, NanEnum, long>
    {
        protected override object Upload(long id, UploadSetting helper)
        {
            string root = HttpContext.Current.Server.MapPath(".");
            // upload
            helper.LenMax = 50;
            helper.Group = "";
            helper.DirFormat = "/";
            helper.Root = "images/productimages";
            var propertyEntites = new Prop.UI.Areas.Services.Models.Publish.PReadEntities();
            // The property id is resolved once, so every file in the request attaches to the same
            // property.
            var imagePropertyId = EFExtentionMethods.EFRepository(propertyEntites, propertyEntites.Properties).Get(x => x.Property_SystemNumber == 9, "Error Exist(s)").Property_ID;
            List<object> Result = new List<object>();
            for (int i = 0; i < HttpContext.Current.Request.Files.Count; i++)
            {
                var file = HttpContext.Current.Request.Files[i];
                if (helper.Validate(file))
                {
                    // The product id is passed as the name part, so uploads for one product share
                    // a naming base, and the stored path is what ends up on the product.
                    string filePath = helper.UploadUniqe(file, root, "api\\productimages", id.ToString(), true);
                    // A new context per file means each file is saved on its own; when two files
                    // go to one product, the second overwrites the first's title and path.
                    var db = new Prop.UI.Areas.Services.Models.Publish.PReadEntities();
                    var product = EFExtentionMethods.EFRepository(db, db.Products).Get(x => x.Product_ID == id, "Error Exist(s)");
                    if (product != null)
                    {
                        // If the product already has a detail for the image property, it is edited
                        // in place; otherwise a new detail and image row are added.
                        if (product.PropertyValueDtls.Any(x => x.PropertyValueDtl_Properties_Ref == imagePropertyId))
                        {
                            // The title is read from the query string by position (the second
                            // entry), not by key, so the parameter order in the request matters.
                            product.PropertyValueDtls.First(x => x.PropertyValueDtl_Properties_Ref == imagePropertyId).PropertyImage.PropertyImageTitle = HttpContext.Current.Request.QueryString[1];
                            product.PropertyValueDtls.First(x => x.PropertyValueDtl_Properties_Ref == imagePropertyId).PropertyImage.PropertyImage_Value = filePath;
                        }
                        else
                        {
                            product.PropertyValueDtls.Add(new Models.Publish.PropertyValueDtl
                            {
                                PropertyValueDtl_Properties_Ref = imagePropertyId,
                                PropertyImage = new Models.Publish.PropertyImage
                                {
                                    PropertyImageTitle = HttpContext.Current.Request.QueryString[1],
                                    PropertyImage_Value = filePath
                                }
                            });
                        }
                        EFExtentionMethods.EFRepository(db, db.Products).Save("Save Changes");
                        // Width and height are always reported as 0.
                        Result.Add(new { F = filePath, W = 0, H = 0 });
                    }
                    else
                    {
                        Result.Add(new { E = "Product Not Found" });
                    }
                }
                else
                {
                    // Files that fail validation are neither stored nor saved, but still get an
                    // entry so that indexes line up with the posted files.
                    Result.Add(new { E = "Image Not Valid Try With another Image" });
                }
            }
            return Result;
        }
    }
}
