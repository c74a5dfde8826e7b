/*
 * Binds a checkout API controller to the generic base with an Int32 key. The name-and-id model
 * serves as both item and result type, and a name-only filter is passed to Search.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

// ReSharper disable once InconsistentNaming
namespace Services.Controllers
{
    public class CheckOutController: ApiBaseController<CheckOutModel, CheckOutFilter, CheckOutModel, CheckOutActions, Int32>
    {
        protected override IEnumerable<CheckOutModel> Search(CheckOutFilter s)
        {
            return null;
        }
    }

    public class CheckOutModel
    {
        public string Name { get; set; }
        public Int32 Id { get; set; } 
    }

    public class CheckOutFilter
    {
        public string Name { get; set; }
    }

}
