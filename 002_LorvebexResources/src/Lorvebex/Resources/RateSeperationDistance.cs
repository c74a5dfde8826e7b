/*
 * Stores one row of double values named for distance cases: City, InterProvincial,
 * NeighboringProvince, NanNeighboringProvince and LessThan. It also holds a boolean Kind and an
 * int Id.
 */
namespace Lorvebex.Resources
{
    public partial class RateSeperationDistance
    {
        public int RateSeperationDistances_Id { get; set; }
        public double RateSeperationDistances_City { get; set; }
        public double RateSeperationDistances_InterProvincial { get; set; }
        public double RateSeperationDistances_NeighboringProvince { get; set; }
        public double RateSeperationDistances_NanNeighboringProvince { get; set; }
        public double RateSeperationDistances_LessThan { get; set; }
        public bool RateSeperationDistances_Kind { get; set; }
    }
}
