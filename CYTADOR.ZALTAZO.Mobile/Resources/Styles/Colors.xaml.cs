/*
 * Declares an empty resource dictionary type with no members.
 */
using Microsoft.Maui.Controls.Xaml;

namespace CYTADOR.ZALTAZO.Mobile.Resources.Styles;

public class Colors : ResourceDictionary { }
