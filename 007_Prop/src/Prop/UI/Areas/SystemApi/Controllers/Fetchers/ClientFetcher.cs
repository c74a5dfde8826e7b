/*
 * Looks up a Client in the inherited Set by MacId, returning the first match or null.
 */
using Prop.UI.Areas.SystemApi.Models;
using System;
using System.Linq;

namespace Prop.UI.Areas.SystemApi.Controllers.Fetchers
{
    public class ClientFetcher : FetchersBase<Client>
    {
        public Client GetByMac(string macId)
        {
            return Set.Where(x => x.MacId == macId).FirstOrDefault();
        }
    }
}
