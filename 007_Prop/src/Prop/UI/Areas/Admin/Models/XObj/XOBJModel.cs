using System.Collections.Generic;

namespace Prop.UI.Areas.Admin.Models.XObj
{
    /// <summary>
    /// One XObjs search row: object id, its category ids and its values in Output order.
    /// </summary>
    public class XOBJModel
    {
        public long o { get; set; }
        public List<long> c { get; set; }
        public List<string> p { get; set; }
    }

    public class XOBJModelHelper
    {
        public long o { get; set; }
        public List<long> c { get; set; }
    }
}
