using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

// ReSharper disable once InconsistentNaming
namespace Services.Controllers
{
    /// <summary>
    /// Uses its own small types instead of the Nan placeholders the other controllers pass.
    /// </summary>
    public class CheckOutController: ApiBaseController<Insert1, Search1, Insert1, Actions, Int32>
    {
        protected override IEnumerable<Insert1> Search(Search1 s)
        {
            // Returns null rather than an empty list, so callers get no rows to enumerate.
            return null;
        }
    }

    public class Insert1
    {
        public string Name { get; set; }
        public Int32 Id { get; set; } 
    }

    public class Search1
    {
        public string Name { get; set; }
    }

}
