/*
 * Exposes the User resource type unchanged as a service model.
 */
using Lorvebex.Resources;
using Lorvebex.Resources;
using Newtonsoft.Json;
using System.Web.Mvc;
namespace Services.Models
{
    public class UserModel : Lorvebex.Resources.User
    {
    }
}
