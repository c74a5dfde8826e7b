/*
 * Carries a validation result as a type string and a list of ValidateItem entries, both exposed as
 * settable properties.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;

using System.Collections.Generic;
using System.Web.Mvc;

namespace Services.Models
{
    public class ValidationModel
    {
        private string type;
        private List<ValidateItem> data;

        public string Type { get; set; }

        public List<ValidateItem> Data { get; set; }
    }
}
