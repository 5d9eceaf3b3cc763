namespace CYTADOR.ZALTAZO.DependencyInjection;

/// <summary>
/// Marks a class that RegisterZALTAZODependencyObjects registers as one shared instance.
/// </summary>
public interface ISingletonDependency
{
}
