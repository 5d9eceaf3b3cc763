/*
 * Sets the default culture and UI culture for threads to the given culture, or to en-US when none
 * is passed, so lookups and formatting follow it.
 */
using System.Globalization;
using System.Resources;
using CYTADOR.ZALTAZO.Mobile.Extensions;

namespace CYTADOR.ZALTAZO.Mobile.Utils
{
    public class LocalizationManager
    {
        static readonly CultureInfo DefaultCulture = new CultureInfo("en-US");

        public static void SetAppCulture(CultureInfo cultureInfo = null)
        {
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo ?? DefaultCulture;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo ?? DefaultCulture;
        }
    }
}
