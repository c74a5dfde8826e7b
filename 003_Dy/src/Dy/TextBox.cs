/*
 * TextBox adds autocomplete mode, script and result class and a watermark to Input. Color and
 * Password add only their type names, which ControlBase maps to the DyColor and DyPassword views.
 */
using System.Web;

namespace Dy
{
    public class TextBox:Input
    {
        public TextBox()
        {
            BlockIsParent = true;
        }
        public AutoCompleteModes AutoComplete { get; set; }
        public string AutoCompleteScript { get; set; }
        public string AutoCompleteResultClass { get; set; }
        public string Watermark { get; set; }
    }
    public class Color:TextBox
    {
        public Color()
        {
            
        }
    }
    public class Password:TextBox
    {
        public Password()
        {
            
        }
    }
}
