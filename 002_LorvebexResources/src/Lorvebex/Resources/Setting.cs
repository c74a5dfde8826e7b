/*
 * Keeps numeric settings: imposition, package weight, courier price, a maximum for courier price
 * calculation, and a main city center value. Each is either a double or an int.
 */
namespace Lorvebex.Resources
{
    public partial class Setting
    {
        public int Settings_Id { get; set; }
        public double Settings_Imposition { get; set; }
        public int Settings_PackageWeight { get; set; }
        public double Settings_PriceCourier { get; set; }
        public double Settings_MaxCalculatePriceCourier { get; set; }
        public int Settings_MainCityCenter { get; set; }
    }
}
