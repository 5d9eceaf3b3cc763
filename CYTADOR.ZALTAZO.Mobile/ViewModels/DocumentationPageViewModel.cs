/*
 * Shows the fault code passed in the navigation parameters under a localized title and offers
 * going back. Each time the page is navigated to, it runs a callback if one was passed in the
 * parameters.
 */
using System.Windows.Input;
using CYTADOR.ZALTAZO.Mobile.Models.Prism;
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.ViewModels.Base;
using Prism.Navigation;

namespace CYTADOR.ZALTAZO.Mobile.ViewModels
{
    public class DocumentationPageViewModel : BasePageViewModel
    {
        private FaultCodeViewModel _faultCode;

        public DocumentationPageViewModel(BaseServices baseServices) : base(baseServices)
        {
            GoBackCommand = new Command(async () => await _navigationService.GoBackAsync());
        }

        public FaultCodeViewModel FaultCode
        {
            get => _faultCode;
            set => SetProperty(ref _faultCode, value);
        }

        public ICommand GoBackCommand { get; }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // When the parameter is missing, GetValue gives the default, and FaultCode stays null.
            FaultCode = parameters.GetValue<FaultCodeViewModel>(NavParamName.FaultCodeData);
            Title = L["Documentation"];
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Execute callback
            parameters.GetValue<Action>(NavParamName.Callback)?.Invoke();
        }
    }
}
