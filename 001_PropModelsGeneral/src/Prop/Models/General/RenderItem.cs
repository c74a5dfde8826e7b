namespace Prop.Models.General
{
    /// <summary>
    /// What an Item renders as its command; Item.CommandPartial holds it and nothing reads it yet.
    /// </summary>
    public class RenderItem
    {
    }
}
