// Stand-in for the COM class interface IxdaVan.DotNetProgressor of the host's type library, which DotNetProgressorClass implements.
namespace IxdaVan
{
    public interface DotNetProgressor : IDotNetProgressor
    {
    }
}
