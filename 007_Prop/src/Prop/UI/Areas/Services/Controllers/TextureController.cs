/*
 * Stores uploaded texture files and links each one to a material. For every valid file, a fresh
 * context loads the material by id, and the file's unique path is added to the material as a new
 * Texture with the tag from P1, then saved. Invalid files get no result entry, so the result may
 * be shorter than the file count.
 */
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
                var file = HttpContext.Current.Request.Files[i];
                if (helper.Validate(file))
                {
                    var filePath = helper.UploadUniqe(file, root, "api\\texture", "", false);
                    var db = new PublishEntities();
                    Texture texture = new Texture { Path = filePath, Name = "" };
                    // record mapping texture and material
                    var material = EFExtentionMethods.EFRepository(db, db.Materials).Fetch<MaterialFetcher>().Get(id);
                    var tag = helper.P1;
                    material.MaterialTextures.Add(new MaterialTexture { Tag = tag, Texture = texture });
                    EFExtentionMethods.EFRepository(db, db.Materials).Save("Save Changes");
                    // TexturesId is read after the save, and C is the material's texture count
                    // including the new one.
                    Result.Add(new { F = texture.Path, T = texture.TexturesId, C = material.MaterialTextures.Count });
                }
            }
            return Result;
        }
    }
}
