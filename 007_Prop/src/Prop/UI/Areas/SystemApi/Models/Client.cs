namespace Prop.UI.Areas.SystemApi.Models
{
    /// <summary>
    /// Only what ClientFetcher reads; no EF model holds a set of clients.
    /// </summary>
    public class Client
    {
        public string MacId { get; set; }
    }
}
