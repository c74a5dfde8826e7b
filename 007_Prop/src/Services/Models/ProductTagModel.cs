/*
 * Exposes the ProductTag resource type unchanged as a service model.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;
using System.Web.Mvc;
namespace Services.Models
{
    public class ProductTagModel : Lorvebex.Resources.ProductTag
    {
    }
}
