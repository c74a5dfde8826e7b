/*
 * Fetches entity sets: dynamic texts are loaded once into the static DynamicCache and served from
 * it on later calls, and Item rows are returned as their set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prop.Foundation.Resources
{
  public class DynamicTextFetcher : FetchersBase<Dynamic.DynamicText>
  {
    public List<Dynamic.DynamicText> GetTexts(bool cache = true)
    {
      // If the table is empty, the cache stays empty, so every call queries again.
      if (!cache || DynamicCache.Texts == null || DynamicCache.Texts.Count == 0)
      {
        DynamicCache.Texts = Set.Select(x => x).ToList();
      }

      return DynamicCache.Texts;
    }
  }
}

namespace Prop.Foundation.Resources
{
  public class SampleFetcher : FetchersBase<Item>
  {
    public IEnumerable<Item> Get()
    {
      return Set;
    }
  }

  public class Item
  {
    public int Id { get; set; }
  }
}
