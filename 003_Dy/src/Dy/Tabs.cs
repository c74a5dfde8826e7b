/*
 * Tabs describes a tab container: HLayoutPart parts, an HLayoutMenu, HTML-permitted prefix,
 * postfix, body attributes and script, and a default full-size class. VerticalTabs turns
 * ChangeEventInMiddleArea on; TabMenu adds only its type name, which ControlBase maps to the
 * DyTabMenu view.
 */
using Models;
using System.Collections.Generic;
using System.Web;

namespace Dy
{
    public class Tabs:ControlBase
    {
        public string Name { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string BodyAttributes { get; set; }

        [System.Web.Mvc.AllowHtmlAttribute]
        public string Prefix { get; set; }
        public List<HLayoutPart> Parts { get; set; }
        public string Class { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Postfix { get; set; }

        public HLayoutMenu Menu { get; set; }

        [System.Web.Mvc.AllowHtmlAttribute]
        public string Script { get; set; }
        public Tabs()
        {
            Class = " rt w-full h-full ";
        }
    }
    public class VerticalTabs:Tabs
    {
        public bool ChangeEventInMiddleArea { get; set; }
        public VerticalTabs()
        {
            Class = " rt w-full h-full ";
            ChangeEventInMiddleArea = true;
        }
    }
    public class TabMenu:Tabs
    {
        public TabMenu()
        {
            
        }

    }
}
