/*
 * Input is a Block that gets a generated "f_" plus GUID name for its change handler and holds the
 * change script and input class.
 */
using System;
using System.Web;

namespace Dy
{
    public class Input:Block
    {
        public Input()
        {
            ChangeName = "f_" + Guid.NewGuid().ToString().Replace("-", "");
            BlockIsParent = true;
        }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string ChangeScript { get; set; }
        
        public string ChangeName { get; set; }
        public string InputClass { get; set; }

        public string GetFunctionName{
            // Returns "" when no ChangeScript is set, so a view can skip wiring a handler;
            // otherwise it returns ChangeName.
            get { return string.IsNullOrEmpty(ChangeScript) ? "" : ChangeName; }
        }
    }
}
