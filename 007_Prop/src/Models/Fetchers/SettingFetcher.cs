using System;
using System.Linq;

namespace Models.Fetchers
{
    public class SettingFetcher : FetchersBase<Lorvebex.Resources.Setting>
    {
        /// <summary>
        /// The named column of the Settings row; 0 when there is no row.
        /// </summary>
        public double GetAmountOfField(Services.Enums.Setting field)
        {
            var setting = Set.FirstOrDefault();
            if (setting == null) return 0;
            switch (field)
            {
                case Services.Enums.Setting.ValueAddedTax:
                    return setting.Settings_Imposition;
            }
            return 0;
        }
    }
}
