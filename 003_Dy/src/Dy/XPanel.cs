using System.Web;

namespace Dy
{
    /// <summary>
    /// XPanel extends XView with editor markup, a title, success and before-edit scripts, and turns
    /// EditableHelper on. The XPanel, XSuccess and XEdit template extensions fill these.
    /// </summary>
    public class XPanel:XView
    {
       
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Editor { get; set; }
        public string Title { get; set; }
        public string Success { get; set; }
        public string BeforeEdit { get; set; }

        public XPanel()
        {
            EditableHelper = true;
        }
    }
    /// <summary>
    /// XView holds a name, view markup and an initialize script, filled by the XView and
    /// XInitialize extensions.
    /// </summary>
    public class XView : ControlBase
    {
        public string Name { get; set; }
        
        [System.Web.Mvc.AllowHtmlAttribute]
        public string View { get; set; }

        [System.Web.Mvc.AllowHtmlAttribute]
        public string Initialize { get; set; }
        
        public bool EditableHelper { get; set; }
    }
}
