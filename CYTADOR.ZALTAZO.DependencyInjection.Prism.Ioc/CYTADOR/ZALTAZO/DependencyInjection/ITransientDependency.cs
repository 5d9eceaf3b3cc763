namespace CYTADOR.ZALTAZO.DependencyInjection;

/// <summary>
/// Marks a class that RegisterZALTAZODependencyObjects registers as a new instance on every resolve.
/// </summary>
public interface ITransientDependency
{
}
