namespace Prop.Models.XObject
{
    /// <summary>
    /// A key, a value and a helper string: a settable pair for LINQ projections and view models.
    /// </summary>
    public class KV<K, V>
    {
        public K Key { get; set; }
        public V Value { get; set; }
        public string helper { get; set; }
    }
}
