/*
 * Plain data holder for a layout: a title string plus header and footer typed as object, so any
 * value fits.
 */
namespace Prop.Models.General
{
    public class BaseLayout
    {
        public string Title { get; set; }
        public object Header { get; set; }
        public object Footer { get; set; }
    }
}
