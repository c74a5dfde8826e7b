/*
 * Form is a Block that gets fresh generated identifiers for its name and its script function, and
 * carries a service URL, a method type and an HTML-permitted script. DefaultFormScript supplies
 * the client template that ScriptBase fills: a switch on option.type whose begin, end, error and
 * success cases toggle the hdn class on .wait, .waitico, .wwait and .rwait under the ctl selector,
 * then run the matching #[part] placeholder.
 */
using System;
using System.Web;

namespace Dy
{
    public class Form:Block
    {
       
        public Form()     {
            // Each call gives "f_" plus 32 hex digits, the GUID without hyphens. The prefix keeps
            // the result a valid identifier when the GUID starts with a digit, and two GUIDs make
            // Name and FunctionName differ.
            Name = "f_" + Guid.NewGuid().ToString().Replace("-", "");
            FunctionName = "f_" + Guid.NewGuid().ToString().Replace("-", "");
            BlockIsParent = true;
        }
        public string ServiceUrl { get; set; }
        public MethodTypes MethodType { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Script { get; set; }
        public string FunctionName { get; set; }
    }
    public class DefaultFormScript : ScriptBase<FormScriptParts>
    {
        protected override string DefaultScript()
        {
            // The script needs option and ctl in scope where it is inserted; unfilled placeholders
            // stay as text until ToScript removes them.
            return @"
            switch (option.type) {
                case 'begin': {
                    first(ctl + ' .wait', function (at) { at.classList.remove('hdn'); })
                    first(ctl + ' .waitico', function (at) { at.classList._add('hdn'); })
                    #[begin]
                    break;
                }
                case 'end': {
                    first(ctl + ' .waitico', function (at) { at.classList.remove('hdn'); })
                    first(ctl + ' .wait', function (at) { at.classList._add('hdn'); })
                    first(ctl + ' .wwait', function (at) { at.classList._add('hdn'); })
                    first(ctl + ' .rwait', function (at) { at.classList._add('hdn'); })
                    #[end]
                    break;
                }

                case 'error': {
                    first(ctl + ' .rwait', function (at) { at.classList.remove('hdn'); })
                    first(ctl + ' .wait', function (at) { at.classList._add('hdn'); })
                     #[error]
                    break;
                }
                case 'success': {
                    first(ctl + ' .wwait', function (at) { at.classList.remove('hdn'); })
                    first(ctl + ' .wait', function (at) { at.classList._add('hdn'); })
                    #[success]
                    break;
                }

            } ";
        }
    }
}
