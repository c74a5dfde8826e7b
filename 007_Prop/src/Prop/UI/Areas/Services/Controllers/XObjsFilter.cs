using System.Web.Http;
using Prop.UI.Areas.Admin.Models.XObj;

namespace Prop.UI.Areas.Services.Controllers
{
    /// <summary>
    /// Query of XObjsController.Search. The short names are the query-string aliases that fill the
    /// long ones left empty: c = PageCount, i = PageIndex, p = Partition, s = SearchTerm, o = Output.
    /// </summary>
    public class XObjsFilter
    {
        public int? PageCount { get; set; }
        public int? PageIndex { get; set; }
        public string Partition { get; set; }
        public string SearchTerm { get; set; }
        public string Output { get; set; }
        public int? c { get; set; }
        public int? i { get; set; }
        public string p { get; set; }
        public string s { get; set; }
        public string o { get; set; }
        public string key { get; set; }
        public string cat { get; set; }
        public string f { get; set; }
        public string spf { get; set; }
        public string pr { get; set; }
    }

    public class XObjsCaller : ApiFace<XObjsController, XOBJModel, XObjsFilter, Nan, NanEnum, long>
    {
    }
}
