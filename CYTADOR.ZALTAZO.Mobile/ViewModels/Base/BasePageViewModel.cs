/*
 * Base for page view models that exposes the shared LangAppStrings instance as L, so bindings and
 * code can read translations as L[key].
 */
using Prism.Navigation;
using CYTADOR.ZALTAZO.Mobile.Models.Prism;
using CYTADOR.ZALTAZO.Mobile.Utils;

namespace CYTADOR.ZALTAZO.Mobile.ViewModels.Base
{
    public class BasePageViewModel : ViewModelBase
    {
        public BasePageViewModel(BaseServices baseServices) : base(baseServices)
        {
             L = LangAppStrings.Instance;
        }
        public LangAppStrings L { get; private set; }
    }
}
