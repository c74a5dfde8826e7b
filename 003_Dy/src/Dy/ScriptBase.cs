/*
 * ScriptBase assembles a client script from a template with #[name] placeholders. Build with part
 * Main replaces the whole content; any other part loads DefaultScript on first use, then
 * substitutes its lowercased placeholder. ToScript blanks the listed placeholders and returns the
 * text. Setting holds a layout path.
 */
using System;
using System.Linq;
using System.Web;

namespace Dy
{
    public class ScriptBase<PartsEnum> : IScriptBase<PartsEnum>
    {
        public string MainContent { get; set; }
        public IScriptBase<PartsEnum> Build(PartsEnum part , string script)
        {
            return Builder(part, script);
        }
        public string ToScript(params string[] emptyParts)
        {
            // Parts must be passed lowercase or uppercase as needed; each is lowercased before
            // matching. MainContent must already be set when parts are given.
            if (emptyParts != null && emptyParts.Count() > 0)
            {
                foreach (var part in emptyParts)
                {
                    MainContent = MainContent.Replace("#[" + part.ToLower() + "]", "");
                }
            }
            return MainContent;
        }

        protected virtual IScriptBase<PartsEnum> Builder(PartsEnum part, string script)
        {
            // Example: part Begin with "go()" turns "#[begin]" into "go()". A Main built after
            // other parts discards their substitutions.
            switch (part.ToString())
            {
                case "Main":
                    {
                        MainContent = script;
                        break;
                    }
                default:
                    {
                        // The base DefaultScript throws, so non-Main parts need a subclass
                        // override or a prior Main.
                        if (MainContent == null) MainContent = DefaultScript();
                        MainContent = MainContent.Replace("#[" + part.ToString().ToLower() + "]", script);
                        break;
                    }
            }
            return this;
        }
        protected virtual string DefaultScript() { throw new NotImplementedException("genrate script and use contain #[part name] "); }
    }
    public class Setting
    {
        public string LayoutPath { get; set; }
    }
}
