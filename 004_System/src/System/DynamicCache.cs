/*
 * Holds the static list of dynamic texts that DynamicTextFetcher fills.
 */
using Prop.Foundation.Resources;
using Prop.Foundation.Resources.Dynamic;
using System.Collections.Generic;

namespace System
{
  public class DynamicCache
  {
    public static List<DynamicText> Texts { get; set; }
  }
}
