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
            var imagePropertyId = EFExtentionMethods.EFRepository(propertyEntites, propertyEntites.Properties).Get(x => x.Property_SystemNumber == 9, "Error Exist(s)").Property_ID;
            List<object> Result = new List<object>();
            for (int i = 0; i < HttpContext.Current.Request.Files.Count; i++)
            {
                var F = HttpContext.Current.Request.Files[i];
                if (helper.Validate(F))
                {
                    string F_Path = helper.UploadUniqe(F, root, "api\\productimages", id.ToString(), true);
                    var _db = new Prop.UI.Areas.Services.Models.Publish.PReadEntities();
                    var pr = EFExtentionMethods.EFRepository(_db, _db.Products).Get(x => x.Product_ID == id, "Error Exist(s)");
                    if (pr != null)
                    {
                        if (pr.PropertyValueDtls.Any(x => x.PropertyValueDtl_Properties_Ref == imagePropertyId))
                        {
                            pr.PropertyValueDtls.First(x => x.PropertyValueDtl_Properties_Ref == imagePropertyId).PropertyImage.PropertyImageTitle = HttpContext.Current.Request.QueryString[1];
                            pr.PropertyValueDtls.First(x => x.PropertyValueDtl_Properties_Ref == imagePropertyId).PropertyImage.PropertyImage_Value = F_Path;
                        }
                        else
                        {
                            pr.PropertyValueDtls.Add(new Models.Publish.PropertyValueDtl
                            {
                                PropertyValueDtl_Properties_Ref = imagePropertyId,
                                PropertyImage = new Models.Publish.PropertyImage
                                {
                                    PropertyImageTitle = HttpContext.Current.Request.QueryString[1],
                                    PropertyImage_Value = F_Path
                                }
                            });
                        }
                        EFExtentionMethods.EFRepository(_db, _db.Products).Save("Save Changes");
                        Result.Add(new { F = F_Path, W = 0, H = 0 });
                    }
                    else
                    {
                        Result.Add(new { E = "Product Not Found" });
                    }
                }
                else
                {
                    Result.Add(new { E = "Image Not Valid Try With another Image" });
                }
            }
            return Result;
        }
    }
}
