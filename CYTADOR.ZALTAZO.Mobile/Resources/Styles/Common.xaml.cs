/*
 * Resource dictionary whose constructor loads its XAML-defined resources through
 * InitializeComponent, with behavior and converter namespaces imported.
 */
using Microsoft.Maui.Controls.Xaml;

using CYTADOR.ZALTAZO.Mobile.UI.Behaviors;
using CYTADOR.ZALTAZO.Mobile.UI.Converters;

namespace CYTADOR.ZALTAZO.Mobile.Resources.Styles;
public partial class Common : ResourceDictionary
{
	public Common()
	{
		InitializeComponent();
	}
}
