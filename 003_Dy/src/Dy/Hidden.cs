/*
 * Hidden is the root of the control chain, holding a name, an HTML-permitted value and an input
 * CSS class.
 */
using System.Web;
namespace Dy
{
    public class Hidden:ControlBase
    {
        public string Name { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Value { get; set; }
        public string InputClass { get; set; }    
    }
}
