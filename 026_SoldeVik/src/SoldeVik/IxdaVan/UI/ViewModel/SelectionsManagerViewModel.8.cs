using System;
using System.ComponentModel;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public partial class SelectionsManagerViewModel : IDisposable, INotifyPropertyChanged, IDropTarget
    {
    }
}
