/*
 * Exposes the Product resource type unchanged as a service model.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;
using System.Web.Mvc;
namespace Services.Models
{
    public class ProductModel :Lorvebex.Resources.Product
    {
    }
}
