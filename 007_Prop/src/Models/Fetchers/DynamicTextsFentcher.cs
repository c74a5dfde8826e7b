/*
 * Returns the text stored under an enum name, in Farsi when TypeLanguage is 1 and in English for
 * any other value. It returns null when no row matches.
 */
using Lorvebex.Resources;
using System;
using System.Linq;

namespace Models.Fetchers
{
    public class DynamicTextsFentcher : FetchersBase<DynamicText>
    {
        public string GetDynamicTxt(string txt, short TypeLanguage)
        {
            string d = this.Set.Where(x => x.DynamicText_EnumName == txt).Select(x => TypeLanguage == 1 ? x.DynamicText_Farsi : x.DynamicText_English).SingleOrDefault();
            if (d != null)
            {
                return d;
            }
            return null;
        }
    }
}
