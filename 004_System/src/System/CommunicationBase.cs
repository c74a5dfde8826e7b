using System.Collections.Generic;

namespace System
{
  public interface ICommunication
  {
    string Name { get; set; }
    object Value { get; set; }
  }

  /// <summary>
  /// A Name/Value tree, like a JSON object: a node with a null Value is a group whose children
  /// hold the values. Every child is itself a CommunicationBase.
  /// </summary>
  public class CommunicationBase : List<ICommunication>, ICommunication
  {
    public string Name { get; set; }
    public object Value { get; set; }

    public CommunicationBase AddItem(ICommunication item)
    {
      this.Add(item);
      return this;
    }
  }
}
