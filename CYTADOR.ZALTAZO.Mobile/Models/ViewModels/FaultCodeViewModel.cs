/*
 * Bindable view model for one fault code: eight string properties, each backed by a private field
 * and set through SetProperty so bindings refresh. AutoMapper maps it to and from FaultCode by
 * property name. A property renamed here but not on FaultCode is no longer copied.
 */
using Prism.Mvvm;

namespace CYTADOR.ZALTAZO.Mobile.Models.ViewModels;

public class FaultCodeViewModel : BindableBase
{
    #region fields

    /// <summary>
    /// The field is named _aTA but pairs with the property ATA; mapping uses the property name, not
    /// the field.
    /// </summary>
    private string _aTA;
    private string _applicability;
    private string _message;
    private string _description;
    private string _recommendations;
    private string _referenceType;
    private string _referenceSection;
    private string _referenceTitle;

    #endregion

    #region properties

    public string ATA
    {
        get => _aTA;
        set => SetProperty(ref _aTA, value);
    }

    public string Applicability
    {
        get => _applicability;
        set => SetProperty(ref _applicability, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public string Description
    {
        get => _description;
        set => SetProperty(ref _description, value);
    }

    public string Recommendations
    {
        get => _recommendations;
        set => SetProperty(ref _recommendations, value);
    }

    public string ReferenceType
    {
        get => _referenceType;
        set => SetProperty(ref _referenceType, value);
    }

    public string ReferenceSection
    {
        get => _referenceSection;
        set => SetProperty(ref _referenceSection, value);
    }

    public string ReferenceTitle
    {
        get => _referenceTitle;
        set => SetProperty(ref _referenceTitle, value);
    }

    #endregion
}
