/*
 * Resources describes a request target: URL, method type and query string.
 */
namespace Dy
{
    public class Resources
    {
        public string Url { get; set; }
        public MethodTypes Method { get; set; }
        public string Query { get; set; }
        public   Resources()
        {
            
        }
    }
}
