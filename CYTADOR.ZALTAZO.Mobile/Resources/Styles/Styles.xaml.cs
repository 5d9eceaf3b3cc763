/*
 * Empty resource dictionary subclass with no constructor or members.
 */
using Microsoft.Maui.Controls.Xaml;

namespace CYTADOR.ZALTAZO.Mobile.Resources.Styles;
public class Styles : ResourceDictionary { }
