/*
 * Request body for SubmitController: an optional target Id, partition, category ids, a priority
 * list, a parent id, and Data as a JSON string of name/value pairs.
 */
using System.Collections.Generic;

namespace Prop.UI.Areas.Services.Controllers
{
    public class XSubmit
    {
        public long? Id { get; set; }
        public long Part { get; set; }
        public List<long> Cats { get; set; }
        /// <summary>
        /// Entries 1 to 7 set P1 to P7, and entry 0 is not used.
        /// </summary>
        public List<double> Priorities { get; set; }
        public long? Parent { get; set; }
        public string Data { get; set; }
    }
}
