/*
 * Saves uploaded images under the "xim" root and reports where each one went, without touching the
 * database. Each valid file gets a new Guid-based name, so repeated uploads never share a name.
 * The result has one entry per posted file, in order: either the stored path or an error message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Net.Http;
using System.Web.Http;
using Prop.UI.Areas.Services.Models.Publish;

namespace Prop.UI.Areas.Services.Controllers
{
    public class XImagesController : ApiBaseController<Texture, Nan, UploadSetting, NanEnum, long>
    {
        protected override object Upload(long id, UploadSetting helper)
        {
            string root = HttpContext.Current.Server.MapPath(".");
            // set uploader
            helper.LenMax = 1024;
            helper.Group = "";
            helper.DirFormat = "/";
            helper.Root = "xim";
            // base parameters
            long? objectId = long.TryParse(HttpContext.Current.Request.QueryString["obj"], out var obj) ? obj : (long?)null;
            string propertyName = HttpContext.Current.Request.QueryString["prp"]?.ToLower();
            List<object> Result = new List<object>();
            for (int i = 0; i < HttpContext.Current.Request.Files.Count; i++)
            {
                var file = HttpContext.Current.Request.Files[i];
                if (helper.Validate(file))
                {
                    // Dashes become underscores, so a name looks like "1a2b..._..." with only
                    // letters, digits and underscores.
                    var fileName = Guid.NewGuid().ToString().Replace("-", "_");
                    var filePath = helper.UploadUniqe(file, root, "api\\ximages", fileName, true);
                    Result.Add(new { FP = filePath });
                }
                else
                {
                    // The entry keeps its position, so callers can match results to files by
                    // index.
                    Result.Add(new { E = "Image Not Valid Try With another Image" });
                }
            }
            return Result;
        }
    }
}
