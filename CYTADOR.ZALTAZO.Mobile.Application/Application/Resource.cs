/*
 * Exposes the Android resource designer's generated Resource class under this application's
 * namespace.
 */
using System.Diagnostics.CodeAnalysis;
using _Microsoft.Android.Resource.Designer;

namespace CYTADOR.ZALTAZO.Mobile.Application;

public class Resource : _Microsoft.Android.Resource.Designer.Resource
{
    public Resource(){}
}
