// Stand-in for the COM interface IxdaVan.IDotNetProgressor of the host's type library, which DotNetProgressorClass implements: the members it declares; no COM object behind them.
namespace IxdaVan
{
    public interface IDotNetProgressor
    {
        void SetRange(int min, int max);
        void SetPosition(int position);
        int GetPosition();
        int GetMinPosition();
        int GetMaxPosition();
        void SetDescription(string description);
        bool IsCancelled();
    }
}
