using Microsoft.Extensions.DependencyInjection;

namespace CYTADOR.ZALTAZO.Mobile.Utils
{
    /// <summary>
    /// Provide services like DI is an anti-pattern, but is often necessary to get services in some cases. In this scenario, 
    /// we are using this class to get the service provider and get the services we need.
    /// </summary>
    public static class ServicesProviderUtil
    {
        /// <summary>
        /// Throws if T is not registered, and needs IPlatformApplication.Current to be set.
        /// </summary>
        public static T GetService<T>()
        {
            return Microsoft.Maui.IPlatformApplication.Current.Services.GetRequiredService<T>();
        }
    }
}
