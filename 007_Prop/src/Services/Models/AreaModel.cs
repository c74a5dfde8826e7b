namespace Services.Models
{
    /// <summary>
    /// Models of the empty Area controllers; the tree has no Area entities to base them on.
    /// </summary>
    public class AreaModel
    {
    }

    public class AreaDtlModel
    {
    }

    public class AreaPositionModel
    {
    }
}
