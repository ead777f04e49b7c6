/*
 * Factory contract whose Create method returns an INotifyWindow.
 */
namespace SoldeVik.Utils.UI
{
    public interface IBlockingUIThreadNotifyWindowCreator
    {
        INotifyWindow Create();
    }
}
