/*
 * An MVC action filter that, just before a result executes, writes cache headers onto the
 * response. With the defaults, the response is already expired, marked no-cache and must be
 * revalidated by all caches. Each property can be changed per use of the attribute.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace System
{
    public class MVCCacheAttribute : ActionFilterAttribute
    {
        public MVCCacheAttribute()
        {
            // One day in the past, so the response counts as expired when it arrives.
            Expires = DateTime.UtcNow.AddDays(-1);
            InvalidationHeaders = false;
            Revalidation = HttpCacheRevalidation.AllCaches;
            Cacheability = HttpCacheability.NoCache;
        }

        public DateTime Expires { get; set; }
        public bool InvalidationHeaders { get; set; }
        public HttpCacheRevalidation Revalidation { get; set; }
        public HttpCacheability Cacheability { get; set; }
        public override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            filterContext.HttpContext.Response.Cache.SetExpires(Expires);
            filterContext.HttpContext.Response.Cache.SetValidUntilExpires(InvalidationHeaders);
            filterContext.HttpContext.Response.Cache.SetRevalidation(Revalidation);
            filterContext.HttpContext.Response.Cache.SetCacheability(Cacheability);
            // no-store is added whatever the four properties are set to.
            filterContext.HttpContext.Response.Cache.SetNoStore();
            base.OnResultExecuting(filterContext);
        }
    }
}
