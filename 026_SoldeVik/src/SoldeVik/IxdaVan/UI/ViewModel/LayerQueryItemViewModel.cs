/*
 * Wraps a layer query item as a tree leaf that can be dragged out and can also accept dragged
 * layers. After a time-limited license check, a drag carries the view model found in the tree
 * node's tag, keyed by this type's full name. A layer drop is read back from a memory stream into
 * active layers. It is offered as a copy only when at least one of those layers has a selection.
 * The dropped layers are then handed to the parent selection wrapper.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Windows;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.Designer;
using SoldeVik.IxdaVan.Utilities;

public class LayerQueryItemViewModel : DynamicViewModel<LayerQueryItem>, ITreeModel, IDragSource, IDropTarget
{
    public LayerQueryItemViewModel(LayerQueryItem layerQueryItem, SelectionExtensionItemWrapper selection)
        : base(layerQueryItem)
    {
        Parent = selection;
    }

    public LayerQueryItem LayerQueryItem
    {
        get { return Model; }
        set { Model = value; }
    }

    /// <summary>
    /// Reads and writes go straight to the wrapped query item, and only a set raises change
    /// notification.
    /// </summary>
    public int FeaturesCount
    {
        get
        {
            return LayerQueryItem.QueryItem.FeaturesCount;
        }
        set
        {
            LayerQueryItem.QueryItem.FeaturesCount = value;
            this.OnPropertyChanged("FeaturesCount");
        }
    }
    public SelectionExtensionItemWrapper Parent { get; set; }

    /// <summary>
    /// Query items are leaves, so no children are reported.
    /// </summary>
    public IEnumerable GetChildren(Object parent)
    {
        return null;
    }

    public bool HasChildren(object parent)
    {
        return false;
    }

    public DragDropEffects GetDragEffects(Object dataContext)
    {
        return DragDropEffects.All;
    }

    public IDictionary<string, Object> GetData(Object dataContext)
    {
        if (License.TimeLimitedLicense.Check(false, false) == false)
            return null;

        IDictionary<string, Object> data = new Dictionary<string, Object>();
        // The cast throws unless dataContext is a TreeNode, and item is null when the tag is of
        // another type.
        var item = ((TreeNode)dataContext).Tag as LayerQueryItemViewModel;
        data.Add(typeof(LayerQueryItemViewModel).FullName, item);
        return data;
    }

    public DragDropEffects GetDropEffects(IDraggedData dataObject)
    {
        Object obj;
        // The value must exist and be non-null before it is cast to MemoryStream and read back
        // into layers.
        if (dataObject.Values.TryGetValue(QueryExpLayer.LayerDragType, out obj) && obj != null)
        {
            IList<ActiveLayer> layers = DragLayers2SelectionWrapper.GetActiveLayersFromStream((MemoryStream)obj);
            if (layers != null)
                foreach (var layer in layers)
                    if (SelectionsUtilities.IsLayerHasSelection(layer))
                        return DragDropEffects.Copy;
        }

        return DragDropEffects.None;
    }

    public void Drop(IDraggedData dataObject, ControlDroping controlFlag, Boolean isAboveElement)
    {
        IList<ActiveLayer> layers = null;
        Object obj;
        if (dataObject.Values.TryGetValue(QueryExpLayer.LayerDragType, out obj))
            layers = DragLayers2SelectionWrapper.GetActiveLayersFromStream((MemoryStream)obj);

        // Nothing is added when the layer key was absent, the stream gave null, or no parent
        // wrapper was supplied.
        if (layers != null && this.Parent != null)
            this.Parent.AddLayers(layers);
    }

    public string GetDropMenuName(IDraggedData dataObject)
    {
        throw new NotSupportedException();
    }
}
} //namepsace SoldeVik.IxdaVan.UI.ViewModel
