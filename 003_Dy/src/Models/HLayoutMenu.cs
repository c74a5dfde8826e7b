/*
 * HLayoutMenu holds the menu title, logo and CSS class strings for the container, inner area,
 * items, the selected item and the default and move states.
 */
using System.Web;

namespace Models
{
    public class HLayoutMenu
    {
        /// <summary>
        /// Defaults give a horizontal menu row with title "main page"; any value can be overwritten
        /// before rendering.
        /// </summary>
        public HLayoutMenu()
        {
            MainMenuTitle = "main page";
            CssClass = "t-00 l-00 r-00 ";
            InnerCssClass = "f f-rr h-02 h-mx-02";
            DefaultCssClass = "ctrblue";
            MoveCssClass = "cnavy";
            Item = "trans c-twgray  h-02 c-htrwhite c-t-hblack";
            ItemSelect = "cblack";
        }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string MainMenuTitle { get; set; }
        public string CssClass { get; set; }
        public string MoveCssClass { get; set; }
        public string Item { get; set; }
        public bool HidInContainer { get; set; }
        public string ItemSelect { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Logo { get; set; }
        public string DefaultCssClass { get; set; }
        public string InnerCssClass { get; set; }
    } 
}
