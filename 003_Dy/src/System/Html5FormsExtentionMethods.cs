/*
 * Extension methods that tie the Dy control models to Razor. They render PartialViewResults to
 * strings with optional text substitution, fill control properties from Razor templates by
 * stripping <div> wrappers or <script> tags, pick between two language variants, and write client
 * scripts as files under contents/scripts/dy, tracking known names in a locked static list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using System.Web.UI;

using Dy;
using System.Web;
using Prop.Foundation.Dy.Areas.Dynamic.Controllers;
using Microsoft.CSharp.RuntimeBinder;
using System.Web.WebPages;
using System.Web.Mvc.Ajax;
using Prop.Common;

namespace System
{
    public static class Html5FormsExtentionMethods
    {

        public static AjaxOptions FillEventsByDefault(this AjaxOptions ajaxOptions,string ctlId)
        {
            // Each of the three properties must be non-null, because Trim runs before the
            // emptiness test; whitespace-only counts as empty. Example: ctlId "f1" gives OnBegin
            // "Dy.__begin('f1')". The failure handler expects an xhr variable in scope when it
            // runs.
            if (string.IsNullOrEmpty(ajaxOptions.OnBegin.Trim())) ajaxOptions.OnBegin = "Dy.__begin('" + ctlId + "')";
            if (string.IsNullOrEmpty(ajaxOptions.OnComplete.Trim())) ajaxOptions.OnComplete = "Dy.__end('" + ctlId + "')";
            if (string.IsNullOrEmpty(ajaxOptions.OnFailure.Trim())) ajaxOptions.OnFailure = "Dy.__error(xhr.responseText ,'" + ctlId + "')";
            return ajaxOptions;

        }
        /// <summary>
        /// Renders the partial view to string.
        /// </summary>
        /// <param name="partialView">The partial view.</param>
        /// <returns>A string representing a partial view.</returns>
        public static string RenderToString(this PartialViewResult partialView)
        {
            var httpContext = HttpContext.Current;
            if (httpContext == null)
            {
                throw new NotSupportedException("An HTTP context is required to render the partial view to a string");
            }

            // The current route must carry a controller value; a new controller of that name
            // supplies the context for view lookup.
            var controllerName = httpContext.Request.RequestContext.RouteData.Values["controller"].ToString();
            var controller = (ControllerBase)ControllerBuilder.Current.GetControllerFactory().CreateController(httpContext.Request.RequestContext, controllerName);
            var controllerContext = new ControllerContext(httpContext.Request.RequestContext, controller);
            // Searches the registered engines, in MvcApplication's path order, for the partial's
            // ViewName.
            var view = ViewEngines.Engines.FindPartialView(controllerContext, partialView.ViewName).View;

            var sb = new StringBuilder();
            using (var sw = new StringWriter(sb))
            {
                using (var tw = new HtmlTextWriter(sw))
                {
                    // The partial's own ViewData and TempData reach the view, and output goes into
                    // sb instead of the response.
                    view.Render(new ViewContext(controllerContext, view, partialView.ViewData, partialView.TempData, tw), tw);
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Renders the partial view to string.
        /// </summary>
        /// <param name="partialView">The partial view.</param>
        /// <returns>A string representing a partial view.</returns>
        public static MvcHtmlString Render(this PartialViewResult partialView, Dictionary<string, string> replace = null)
        {
            if (replace == null) return  MvcHtmlString.Create(partialView.RenderToString());
            var html = partialView.RenderToString();
            // Keys are replaced one after another in the dictionary's enumeration order, so a
            // later key can match text inserted by an earlier one.
            foreach (var key in replace.Keys)
            {
                html = html.Replace(key, replace[key]);
            }
            return MvcHtmlString.Create(html);
        }
        public static string Template(this string s, Func<dynamic, HelperResult> template)
        {
            // The receiver string is not used; the result is only the template's output, invoked
            // with a null item.
            return template.Invoke(null).ToHtmlString();
        }
        /// <summary>
        /// Names of scripts known to exist on disk, shared process-wide; every access goes through
        /// GeneratedListLock.
        /// </summary>
        public static List<string> GeneratedList { get; set; }
        static readonly object GeneratedListLock = new object();

        public static string ValidateJs(this string name)
        {
            lock (GeneratedListLock)
            {
                if (GeneratedList == null) GeneratedList = new List<string>();
                //Validate
                if (GeneratedList.Any(x => x == name)) return "/contents/scripts/dy/" + name + ".js";
            }
            var appPath = System.Web.HttpContext.Current.Server.MapPath("/");
            var fileName = "contents\\scripts\\dy\\" + name + ".js";
            // The file test runs outside the lock; only a file present under <app
            // root>\contents\scripts\dy\ is cached, otherwise "" is returned.
            if (System.IO.File.Exists(appPath + fileName))
            {
                lock (GeneratedListLock) GeneratedList.Add(name);
                return "/contents/scripts/dy/" + name + ".js";
            }
            
            return "";
            
        }
        /// <summary>
        /// Writes the script only when no file exists yet. An existing file is kept unchanged, even
        /// if script differs from its contents.
        /// </summary>
        public static string GenerateJs(this string script, string name)
        {
            lock (GeneratedListLock) if (GeneratedList == null) GeneratedList = new List<string>();
            var fileName = "contents\\scripts\\dy\\" + name + ".js";
            
            // An existing or cached file is reused unchanged.
            if (ValidateJs(name) != "") return "/contents/scripts/dy/" + name + ".js";
            
            var appPath = System.Web.HttpContext.Current.Server.MapPath("/");
            try
            {

                // CreateNew throws if the file already exists, for example when another request
                // wrote it after the check above; the catch then turns this into a return value.
                using (var file = new System.IO.FileStream(appPath + fileName, FileMode.CreateNew))
                {
                    var bytes = new byte[script.Length];
                    // UTF8.GetBytes writes no byte order mark.
                    bytes = System.Text.Encoding.UTF8.GetBytes(script);
                    file.Write(bytes, 0, bytes.Length);
                    file.Close();
                }
                lock (GeneratedListLock) GeneratedList.Add(name);
                return "/contents/scripts/dy/" + name + ".js";
            }
            catch (Exception ex)
            {
                // Callers get "error:" plus the message instead of a URL, so they must test for
                // that prefix.
                return "error:" + ex.Message;
            }

        }


        public static MvcHtmlString Dy<T>(this HtmlHelper htmlHelper, T control, Dictionary<string, string> replace = null) where T : Dy.ControlBase
        {
            // The HtmlHelper is not used; rendering comes from the control itself.
            return control.Render(replace);
        }
        public static MvcHtmlString Lang(this HtmlHelper htmlHelper, string term)
        {
            // Passes the current second-language flag to the ToDynamic extension on the term.
            return MvcHtmlString.Create(term.ToDynamic(Utility.SecondLanguage()));
        }
        public static MvcHtmlString Lang(this HtmlHelper htmlHelper, string firstLanguage, string secondLanguage)
        {
            return MvcHtmlString.Create(Utility.SecondLanguage() ? secondLanguage : firstLanguage);
        }
        public static string LangTemplate(this HtmlHelper htmlHelper, Func<dynamic, HelperResult> firstLanguageTemplate, Func<dynamic, HelperResult> secondLanguageTemplate)
        {
           
            string html="";
            // Only the chosen template is invoked, so the other one's Razor code never runs.
            if (Utility.SecondLanguage())
            {
                html = secondLanguageTemplate.Invoke(null).ToHtmlString();

            }
            else
            {
                html = firstLanguageTemplate.Invoke(null).ToHtmlString();
            }
            return html;
            
        }


        public static T ValueTemplate<T>(this T control, Func<dynamic, HelperResult> template) where T: Dy.Block
        {
            var html = template.Invoke(null).ToHtmlString();
            // "<div></div>" is 11 characters, so at least one content character is required.
            // Example: "<div>ab</div>" has length 13, and Substring(5, 2) gives "ab". The first 5
            // and last 6 characters are cut whatever they are, so leading whitespace shifts the
            // cut.
            if (html.Length < 12) throw new System.Exception("Please Create Template Between <div> And </div>");
            control.Value = html.Substring(5, html.Length - 11);
            return control;
        }


        public static T XPanel<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.XPanel
        {
            var html = template.Invoke(null).ToHtmlString();
            // Same cut as ValueTemplate: 5 leading and 6 trailing characters.
            if (html.Length < 12) throw new System.Exception("Please Create Template Between <div> And </div>");
            control.Editor = html.Substring(5, html.Length - 11);
            return control;
        }
        public static T XView<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.XView
        {
            var html = template.Invoke(null).ToHtmlString();
            // Same cut as ValueTemplate, stored as the view markup.
            if (html.Length < 12) throw new System.Exception("Please Create Template Between <div> And </div>");
            control.View = html.Substring(5, html.Length - 11);
            return control;
        }

        public static T XSuccess<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.XPanel
        {
            // Only the exact tags <script>, </script>, <Script> and </Script> are removed; other
            // casings or tags with attributes stay in the text.
            control.Success = template.Invoke(null).ToHtmlString().Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");
            return control;
        }

        public static T XEdit<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.XPanel
        {
            // Same tag stripping as XSuccess, stored as the before-edit script.
            control.BeforeEdit= template.Invoke(null).ToHtmlString().Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");
            return control;
        }

        public static T XInitialize<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.XView
        {
            // Same tag stripping as XSuccess, stored as the initialize script.
            control.Initialize = template.Invoke(null).ToHtmlString().Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");
            return control;
        }


        public static T ChangeScriptTemplate<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.Input
        {
            // Same tag stripping; a non-empty result makes GetFunctionName return ChangeName.
            control.ChangeScript = template.Invoke(null).ToHtmlString().Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");
            return control;
        }
        public static T LoadScriptTemplate<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.Select
        {
            // Same tag stripping, stored as the Select's load script.
            control.Script = template.Invoke(null).ToHtmlString().Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");
            return control;
        }

        public static T ItemsTemplate<T>(this T control, Func<dynamic, HelperResult> template)  where T : Dy.Select
        {
            var html = template.Invoke(null).ToHtmlString();
            // Same 5 and 6 character cut as ValueTemplate.
            if (html.Length < 12) throw new System.Exception("Please Create Template Between <div> And </div>");
            control.ItemsTemplate = html.Substring(5, html.Length - 11);
            return control;
        }

        public static T ScriptTemplate<T>(this T control, Func<dynamic, HelperResult> template) where T : Dy.Form
        {
            // Same tag stripping, stored as the form script.
            control.Script = template.Invoke(null).ToHtmlString().Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");
            return control;
        }

        public static T PartTemplate<T, S>(this T scriptBase, S part, Func<dynamic, HelperResult> template ) where T : Dy.ScriptBase<S>
        {
            var script= template.Invoke(null).ToHtmlString().Replace("<script>", "").Replace("</script>", "").Replace("<Script>", "").Replace("</Script>", "").Replace("<Script>", "").Replace("</Script>", "");
            // Build follows ScriptBase's rules: Main replaces the whole script, other parts fill
            // their placeholder. The same instance is returned for chaining further parts.
            scriptBase.Build(part,script);
            return scriptBase;
        }


        public static T ScriptTemplate<T>(this T control,  string script) where T : Dy.Form
        {
            // Unlike the template overload, the string is stored as given, with no tag stripping.
            control.Script = script;
            return control;
        }
    }
}
