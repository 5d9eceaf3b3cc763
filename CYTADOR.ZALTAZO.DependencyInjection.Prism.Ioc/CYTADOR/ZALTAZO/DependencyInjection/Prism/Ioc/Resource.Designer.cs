namespace CYTADOR.ZALTAZO.DependencyInjection.Prism.Ioc
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
        public Resource()
        {
        }
    }
}
