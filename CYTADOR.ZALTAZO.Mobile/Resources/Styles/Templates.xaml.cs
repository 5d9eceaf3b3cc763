/*
 * Code-behind for a XAML resource dictionary whose constructor loads the dictionary's markup
 * through the generated InitializeComponent.
 */
using CYTADOR.ZALTAZO.Mobile.UI;
using CYTADOR.ZALTAZO.Mobile.UI.Behaviors;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml.Diagnostics;
using Mopups.Pages;
using Newtonsoft.Json.Linq;

namespace CYTADOR.ZALTAZO.Mobile.Resources.Styles
{
    public partial class Templates : ResourceDictionary
    {
        public Templates()
        {
            InitializeComponent();
        }
    }
}
