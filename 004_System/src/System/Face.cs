using System.Linq.Expressions;

namespace System
{
  /// <summary>
  /// Wraps an entity; Model and Base return the same object.
  /// </summary>
  public class Face<T> where T : class
  {
    public T Base { get; set; }

    public T Model { get { return Base; } }
  }

  public static class EntityExtentionMethod
  {
    /// <summary>
    /// C is made by reflection and needs a public parameterless constructor.
    /// </summary>
    public static C Face<C,T>(this T g)
      where C:Face<T> where T:class
    {
      var t = typeof(C);
      var f = ((C)t.Assembly.CreateInstance(t.FullName));
      f.Base = g;
      return f;
    }

    public static T Base<T>(this Face<T> a)
      where T : class
    {
      return a.Base;
    }
  }
}
