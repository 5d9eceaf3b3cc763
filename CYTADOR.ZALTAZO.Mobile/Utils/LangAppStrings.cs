/*
 * Wraps the AppStrings resource manager in one shared instance whose string indexer is the binding
 * source for translated text. Views and view models read strings by key through it. Raising
 * PropertyChanged with no property name makes bindings on the indexer fetch every string again.
 */
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using CYTADOR.ZALTAZO.Mobile.Resources.Strings;

namespace CYTADOR.ZALTAZO.Mobile.Utils {
	public class LangAppStrings : INotifyPropertyChanged
	{
		private static LangAppStrings _instance;
		private readonly ResourceManager _resManager;

		
		public event PropertyChangedEventHandler PropertyChanged;

		static LangAppStrings()
		{
			_instance = new LangAppStrings();
		}

		public LangAppStrings()
		{

			_resManager = AppStrings.ResourceManager;
		}

		public static LangAppStrings Instance
		{
			get { return _instance; }
		}

		#region Localization

		/// <summary>
		/// Returns the translated string
		/// </summary>
		/// <param name="resourceName"></param>
		/// <returns></returns>
		public string GetString(string resourceName)
		{
			// Without a culture argument, ResourceManager looks up the current UI culture; an
			// unknown key yields null.
			return _resManager.GetString(resourceName);
		}

		/// <summary>
		/// Notifies bindings that all translated strings must be refreshed
		/// </summary>
		/// <param name="cultureInfo"></param>
		public void SetCultureInfo(CultureInfo cultureInfo)
		{
			// A null property name means all properties changed, so bindings such as L[Key]
			// re-read every key under the culture now in effect.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
		}

		public void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
		}

		public string this[string key]
		{
			get
			{
				return this.GetString(key);
			}
		}
		#endregion
	}
}
