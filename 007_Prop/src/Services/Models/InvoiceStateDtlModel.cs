/*
 * Exposes the InvoiceStateDtl resource type unchanged as a service model.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;
using System.Web.Mvc;
namespace Services.Models
{
    public class InvoiceStateDtlModel : Lorvebex.Resources.InvoiceStateDtl
    {
    }
}
