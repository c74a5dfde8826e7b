using System.Web.Http;
using System.Web.Security;
using Lorvebex.Resources;
using Services.Models;
using System.Linq.Expressions;
using System.Web.Mvc;

namespace Services.Controllers
{
    // ReSharper disable InconsistentNaming
    public class AreaController : ApiBaseController<AreaModel, Nan, Nan, NanEnum, long>
    {
    }
}
