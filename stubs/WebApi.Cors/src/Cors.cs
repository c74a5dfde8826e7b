// Stand-in for the NuGet package Microsoft.AspNet.WebApi.Cors 5.2.x (assembly System.Web.Http.Cors), which is not
// served here: EnableCorsAttribute and HttpConfiguration.EnableCors(). The message handler that EnableCors() adds
// answers a preflight OPTIONS and puts the Access-Control-Allow-* headers on the answers of the Web API controllers
// whose class carries [EnableCors] (inherited from a base class, as ApiBaseController has it).
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Cors;

namespace System.Web.Http.Cors
{
    /// <summary>
    /// Lets other origins call the controller. Each argument is a comma-separated list or "*" for any.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class EnableCorsAttribute : Attribute
    {
        public EnableCorsAttribute(string origins, string headers, string methods, string exposedHeaders = null)
        {
            Origins = Split(origins);
            Headers = Split(headers);
            Methods = Split(methods);
            ExposedHeaders = Split(exposedHeaders);
            PreflightMaxAge = -1;
        }

        public IList<string> Origins { get; private set; }
        public IList<string> Headers { get; private set; }
        public IList<string> Methods { get; private set; }
        public IList<string> ExposedHeaders { get; private set; }
        public bool SupportsCredentials { get; set; }
        public long PreflightMaxAge { get; set; }

        internal static bool Allows(IList<string> list, string value)
        {
            return list.Contains("*") || list.Contains(value, StringComparer.OrdinalIgnoreCase);
        }

        static IList<string> Split(string s)
        {
            return (s ?? "").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }
    }

    /// <summary>
    /// Answers a preflight (OPTIONS with Access-Control-Request-Method) and adds the CORS headers to the answer of
    /// a request with an Origin header, as the target controller's EnableCorsAttribute asks.
    /// </summary>
    public class CorsMessageHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var origin = First(request, "Origin");
            var policy = origin == null ? null : FindPolicy(request);
            if (policy == null) return await base.SendAsync(request, cancellationToken);

            var method = First(request, "Access-Control-Request-Method");
            if (request.Method == HttpMethod.Options && method != null)
            {
                var headers = (First(request, "Access-Control-Request-Headers") ?? "").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
                if (!EnableCorsAttribute.Allows(policy.Origins, origin) || !EnableCorsAttribute.Allows(policy.Methods, method)
                    || headers.Any(x => !EnableCorsAttribute.Allows(policy.Headers, x)))
                    return request.CreateErrorResponse(HttpStatusCode.BadRequest, "The CORS preflight request is not allowed.");
                var preflight = new HttpResponseMessage(HttpStatusCode.OK) { RequestMessage = request };
                AddOrigin(preflight, policy, origin);
                preflight.Headers.Add("Access-Control-Allow-Methods", method);
                if (headers.Count > 0) preflight.Headers.Add("Access-Control-Allow-Headers", string.Join(",", headers));
                if (policy.PreflightMaxAge >= 0) preflight.Headers.Add("Access-Control-Max-Age", policy.PreflightMaxAge.ToString());
                return preflight;
            }

            var response = await base.SendAsync(request, cancellationToken);
            if (EnableCorsAttribute.Allows(policy.Origins, origin))
            {
                AddOrigin(response, policy, origin);
                if (policy.ExposedHeaders.Count > 0) response.Headers.Add("Access-Control-Expose-Headers", string.Join(",", policy.ExposedHeaders));
            }
            return response;
        }

        static void AddOrigin(HttpResponseMessage response, EnableCorsAttribute policy, string origin)
        {
            response.Headers.Add("Access-Control-Allow-Origin", policy.Origins.Contains("*") && !policy.SupportsCredentials ? "*" : origin);
            if (policy.SupportsCredentials) response.Headers.Add("Access-Control-Allow-Credentials", "true");
        }

        static string First(HttpRequestMessage request, string header)
        {
            IEnumerable<string> values;
            return request.Headers.TryGetValues(header, out values) ? values.FirstOrDefault() : null;
        }

        /// <summary>
        /// The EnableCorsAttribute of the controller the request is routed to, or null.
        /// </summary>
        static EnableCorsAttribute FindPolicy(HttpRequestMessage request)
        {
            var config = request.GetConfiguration();
            var routeData = request.GetRouteData() ?? config.Routes.GetRouteData(request);
            if (routeData == null) return null;
            request.SetRouteData(routeData);
            try
            {
                var controller = config.Services.GetHttpControllerSelector().SelectController(request);
                return controller.GetCustomAttributes<EnableCorsAttribute>(true).FirstOrDefault();
            }
            catch (Exception)
            {
                return null; // no such controller: the dispatcher gives its own answer
            }
        }
    }
}

namespace System.Web.Http
{
    public static class CorsHttpConfigurationExtensions
    {
        /// <summary>
        /// Turns on the EnableCorsAttribute of the controllers.
        /// </summary>
        public static void EnableCors(this HttpConfiguration httpConfiguration)
        {
            httpConfiguration.MessageHandlers.Add(new CorsMessageHandler());
        }
    }
}
