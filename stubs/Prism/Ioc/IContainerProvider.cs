// Stand-in for Prism (Prism.Ioc), written for this project: the parts name this namespace in usings
// but call none of its members; the program's container is Unity.
namespace Prism.Ioc
{
    public interface IContainerProvider
    {
    }
}
