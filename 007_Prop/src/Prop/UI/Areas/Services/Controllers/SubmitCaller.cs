/*
 * Exposes SubmitController through ApiFace, typed for XSubmit requests keyed by Guid.
 */
using System.Web.Http;

namespace Prop.UI.Areas.Services.Controllers
{
    public class SubmitCaller : ApiFace<SubmitController, Nan, Nan, XSubmit, NanEnum, System.Guid> { }
}
