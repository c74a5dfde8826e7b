/*
 * Binds PubObjectController, PubObject, Nan, PubHelper, PubActions and long as ApiFace type
 * arguments, adding nothing of its own.
 */
using System.Web.Http;
using Prop.UI.Areas.Services.Controllers;
using Prop.UI.Areas.Services.Models.Publish;

namespace Prop.UI.Areas.Services.Controllers
{
    public class PubObjectCaller : ApiFace<PubObjectController, PubObject, Nan, PubHelper, PubActions, long>
    {
        public PubObjectCaller()
        {
        }
    }
}
