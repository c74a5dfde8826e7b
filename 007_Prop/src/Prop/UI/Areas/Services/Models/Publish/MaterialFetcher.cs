/*
 * Loads one material by id together with its texture join rows and each row's Texture, or null for
 * an unknown id.
 */
using System;
using System.Linq;

namespace Prop.UI.Areas.Services.Models.Publish
{
    public class MaterialFetcher : FetchersBase<Material>
    {
        public Material Get(long id)
        {
            return Set.Include("MaterialTextures.Texture").Where(x => x.MaterialId == id).FirstOrDefault();
        }

    }
}
