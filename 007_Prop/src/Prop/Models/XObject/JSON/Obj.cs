namespace Prop.Models.XObject.JSON
{
    /// <summary>
    /// A single value wrapped as an object.
    /// </summary>
    public class Obj<T>
    {
        public Obj(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}
