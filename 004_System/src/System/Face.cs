/*
 * Wraps an entity in a chosen Face subclass that exposes it as both Base and Model, and reads it
 * back.
 */
using System.Linq.Expressions;

namespace System
{
  public class Face<T> where T : class
  {
    public T Base { get; set; }

    public T Model { get { return Base; } }
  }

  public static class EntityExtentionMethod
  {
    public static C Face<C,T>(this T entity)
      where C:Face<T> where T:class
    {
      var type = typeof(C);
      // C needs a public parameterless constructor.
      var face = ((C)type.Assembly.CreateInstance(type.FullName));
      face.Base = entity;
      return face;
    }

    public static T Base<T>(this Face<T> face)
      where T : class
    {
      return face.Base;
    }
  }
}
