/*
 * COM-visible factory that returns a new UIThreadBlockingNotificationWindow, typed as
 * INotifyWindow, on each Create call, so every caller gets its own window instance.
 */
using System.Runtime.InteropServices;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.ArcGIS.UI;

[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("2EE57E6C-E765-4E65-ADA0-588F1060D449")]
public sealed class BlockingUIThreadNotifyWindowCreator : IBlockingUIThreadNotifyWindowCreator
{
    public INotifyWindow Create()
    {
        return new UIThreadBlockingNotificationWindow();
    }
}
