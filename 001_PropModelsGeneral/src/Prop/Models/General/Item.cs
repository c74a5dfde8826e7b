/*
 * Plain data holder with no behaviour: title, style and image strings, an untyped description,
 * prefix and postfix, a float rate, a long order and a RenderItem.
 */
namespace Prop.Models.General
{
    public class Item
    {
        public string Title { get; set; }
        public object Description { get; set; }
        public object Prefix { get; set; }
        public object Postfix { get; set; }
        public string Style { get; set; }
        public float Rate { get; set; }
        public long Order { get; set; }
        public RenderItem CommandPartial { get; set; }
        public string Image { get; set; }
    }
}
