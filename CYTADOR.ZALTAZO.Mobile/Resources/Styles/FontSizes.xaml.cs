/*
 * Resource dictionary that loads its XAML-defined entries on construction via InitializeComponent.
 */
using Microsoft.Maui.Controls.Xaml;

namespace CYTADOR.ZALTAZO.Mobile.Resources.Styles;
public partial class FontSizes : ResourceDictionary
{
	public FontSizes()
	{
		InitializeComponent();
	}
}
