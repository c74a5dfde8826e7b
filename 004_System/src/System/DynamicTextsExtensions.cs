using Prop.Foundation.Resources;
using Prop.Foundation.Resources.Dynamic;
using System.Linq;

namespace System
{
  public static class DynamicTextsExtensions
  {
    /// <summary>
    /// Looks up the text whose enum name equals key. Only the first call reads the table; later calls
    /// use DynamicCache.Texts.
    /// </summary>
    public static string ToDynamic(this string key, bool secondLanguage=false)
    {
      DynamicText text;
      using (var context = new DynamicEntities())
        text = context.EFRepository<DynamicEntities, DynamicText>(context.DynamicTexts).Fetch<DynamicTextFetcher>().GetTexts()
          .Where(x => x.DynamicText_EnumName == key).FirstOrDefault();

      // A missing key comes back as "#[key]", never as null.
      if (text == null) return "#[" + key + "]";

      if (secondLanguage) return text.DynamicText_English;

      return text.DynamicText_Farsi;
    }
  }
}
