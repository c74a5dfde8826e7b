using Prop.Foundation.Resources;
using Prop.Foundation.Resources.Dynamic;
using System.Linq;

namespace System
{
  public static class DynamicTextsExtensions
  {
    /// <summary>
    /// Looks up the text whose enum name equals s. Only the first call reads the table; later calls
    /// use DynamicCache.Texts.
    /// </summary>
    public static string ToDynamic(this string s, bool secondLanguage=false)
    {
      DynamicText f;
      using (var c = new DynamicEntities())
        f = c.EFRepository<DynamicEntities, DynamicText>(c.DynamicTexts).Fetch<DynamicTextFetcher>().GetTexts()
          .Where(x => x.DynamicText_EnumName == s).FirstOrDefault();

      // A missing key comes back as "#[key]", never as null.
      if (f == null) return "#[" + s + "]";

      if (secondLanguage) return f.DynamicText_English;

      return f.DynamicText_Farsi;
    }
  }
}
