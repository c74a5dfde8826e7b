using System;
using System.Collections.Generic;
using System.Web;
using System.Net.Http;
using System.IO;
using System.Web.Http;
using Prop.UI.Areas.Services.Models.Publish;

namespace Prop.UI.Areas.Services.Controllers
{
    public class TextureController : ApiBaseController<Texture, Nan, UploadSetting, NanEnum, long>
    {
        protected override object Upload(long id, UploadSetting helper)
        {
            string root = HttpContext.Current.Server.MapPath(".");
            // upload
            helper.Root = "images/textures/pubs";
            List<object> Result = new List<object>();
            for (int i = 0; i < HttpContext.Current.Request.Files.Count; i++)
            {
                var F = HttpContext.Current.Request.Files[i];
                if (helper.Validate(F))
                {
                    var F_Path = helper.UploadUniqe(F, root, "api\\texture", "", false);
                    var db = new PublishEntities();
                    Texture A = new Texture { Path = F_Path, Name = "" };
                    // record mapping group and material
                    var group = EFExtentionMethods.EFRepository(db, db.Materials).Fetch<MaterialFetcher>().Get(id);
                    var tag = helper.P1;
                    group.MaterialTextures.Add(new MaterialTexture { Tag = tag, Texture = A });
                    EFExtentionMethods.EFRepository(db, db.Materials).Save("Save Changes");
                    Result.Add(new { F = A.Path, T = A.TexturesId, C = group.MaterialTextures.Count });
                }
            }
            return Result;
        }
    }
}
