/*
 * Supplies translated text to XAML. The Key, set as the content property, is looked up in the
 * shared LangAppStrings instance. The result is returned, or first passed through Converter with
 * ConverterParameter and the current UI culture.
 */
using System;
using System.Globalization;
using System.Resources;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

using CYTADOR.ZALTAZO.Mobile.Extensions;
using CYTADOR.ZALTAZO.Mobile.Resources.Strings;

namespace CYTADOR.ZALTAZO.Mobile.Utils
{
	[ContentProperty("Key")]
	public class LangMarkupExtension : IMarkupExtension
	{
		private LangAppStrings _localizer;
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public string Key { get; set; } = string.Empty;

		public LangMarkupExtension()
		{
			_localizer = LangAppStrings.Instance;
		}

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			var translation = _localizer[Key];

			if (Converter != null)
            {
				// The converter gets the translated string with string as the target type, and its
				// return value replaces the translation.
				return Converter.Convert(translation, typeof(string), ConverterParameter, CultureInfo.CurrentUICulture);
            }

			return translation;
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return ProvideValue(serviceProvider);
		}
	}
}
