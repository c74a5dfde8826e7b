namespace Prop.Models.XObject
{
    /// <summary>
    /// Values of XObject.Partition, taken by name. Custom stands for a partition of its own, stored as
    /// CustomPartition + 10000; Delete moves an object to Deleted.
    /// </summary>
    public enum Partitions
    {
        Temp = 0,
        Users = 1,
        Deleted = 5,
        Custom = 1000
    }
}
