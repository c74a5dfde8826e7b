/*
 * ControlBase turns a control model into HTML by naming a view "Dy" plus the runtime type name and
 * handing the model to HelpersController.GeneralHandler. BindItem pairs a typed item with an
 * untyped source.
 */
using System;
using Prop.Foundation.Dy.Areas.Dynamic.Controllers;
using System.Collections.Generic;
using System.Web;

namespace Dy
{
    public class BindItem<T>
    {
        public T Item { get; set; }
        public object Source { get; set; }
    }
    public class ControlBase
    {
        /// <summary>
        /// Uses the runtime type, so a Password model renders through DyPassword, not DyTextBox.
        /// </summary>
        public string ControlType { get { return GetType().Name; } }

        public string RenderToString()
        {
            return new HelpersController().GeneralHandler("Dy" + this.ControlType, this).RenderToString();
        }
        public System.Web.Mvc.MvcHtmlString Render(Dictionary<string, string> replace = null)
        {
            return new HelpersController().GeneralHandler("Dy" + this.ControlType, this).Render(replace);
        }
    }
     
    
}
