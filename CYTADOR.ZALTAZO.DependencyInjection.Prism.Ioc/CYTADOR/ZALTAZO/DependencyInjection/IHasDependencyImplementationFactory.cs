/*
 * Marks types built by their own public static GetDependencyObject from the container provider;
 * this default throws.
 */
using Prism.Ioc;
namespace CYTADOR.ZALTAZO.DependencyInjection;
public interface IHasDependencyImplementationFactory
{
    public static object GetDependencyObject(IContainerProvider containerProvider)
    {
        throw new NotImplementedException($"{nameof(GetDependencyObject)} must be implemented by the class that implements IHasDependencyImplementationFactory");    
    }
}
