/*
 * Presents a graphics layer model for one chosen graphics type: point, line or polygon. The
 * current GraphicsType drives the selection summary text and the total and selected element
 * counts, which the model supplies. Setting IsSelected raises changing and changed notifications
 * and then the SelectionChanged event. Changing GraphicsType also refreshes SelectionString.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
using System;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.Properties;

public class XtGraphicsLayerViewModel : XtBaseVM<XtGraphicsLayer>
{
    public XtGraphicsLayerViewModel(XtGraphicsLayer layer)
    {
        Model = layer;
    }

    public event EventHandler SelectionChanged;

    /// <summary>
    /// Fills a resource format with the selected and total feature counts for the current type. Any
    /// other type yields an empty string, for example a type that is none of the three.
    /// </summary>
    [DisplayNameLocalizable(typeof(Resources), "XtGraphicsLayerSelection_Alias")]
    public string SelectionString
    {
        get 
        {
            if (GraphicsType == GraphicsType.Point)
            {
                return string.Format(Resources.XtGraphicsLayerPointsSelected_Format, Model.SelectedPointFeatures,
                    Model.PointFeatures);
            }
            if (GraphicsType == GraphicsType.Line)
            {
                return string.Format(Resources.XtGraphicsLayerPolylinesSelected_Format, Model.SelectedPolylineFeatures,
                    Model.PolylineFeatures);
            }
            if (GraphicsType == GraphicsType.Polygon)
            {
                return string.Format(Resources.XtGraphicsLayerPolygonsSelected_Format, Model.SelectedPolygonFeatures,
                    Model.PolygonFeatures);
            }
            return string.Empty;
        }
    }

    [DisplayNameLocalizable(typeof(Resources), "XtGraphicsLayerName_Alias")]
    public string Name
    {
        get { return Model.Name; }
    }

    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            // An unchanged value returns early, so such a set fires no notification and no
            // SelectionChanged.
            if (value == _isSelected) return;
            OnPropertyChanging(PropertyNames.IsSelectedProperty);
            _isSelected = value;
            OnPropertyChanged(PropertyNames.IsSelectedProperty);
            // SelectionChanged fires only after the changed notification, so handlers read the new
            // value.
            OnSelectionChanged(EventArgs.Empty);
        }
    }

    private void OnSelectionChanged(EventArgs e)
    {
        EventHandler handler = SelectionChanged;
        // Copying the handler to a local first keeps an unsubscribe between the null check and the
        // call from causing a null reference.
        if (handler != null) handler(this, EventArgs.Empty);
    }

    public bool HasSelection
    {
        // True when the model reports at least one selected element of the current GraphicsType.
        get { return SelectedElementsCountByType > 0; }
    }

    public int ElementCountByType
    {
        get
        {
            return Model.GetElementCountByType( GraphicsType );
        }
    }

    public int SelectedElementsCountByType
    {
        get
        {
            return Model.GetSelectedElementCountByType(GraphicsType);
        }
    }

    public GraphicsType GraphicsType 
    {
        get { return _graphicsType; }
        set
        {
            // There is no equality check, so every set notifies. SelectionString is notified too
            // because its text depends on the type.
            OnPropertyChanged(() => GraphicsType);
            _graphicsType = value;
            OnPropertyChanged(() => GraphicsType);
            OnPropertyChanged(() => SelectionString);
        }
    }

    #region "Data"

    bool _isSelected;
    GraphicsType _graphicsType;

    #endregion //"Data"


    #region PropertyNames Helper Class

    /// <summary>
    /// Holds the IsSelected property name, taken once from a lambda, for the notifications raised
    /// in IsSelected.
    /// </summary>
    internal abstract class PropertyNames
    {

        protected PropertyNames() { }

        public static readonly string IsSelectedProperty =
            ReflectionUtils.GetPropertyName<XtGraphicsLayerViewModel, bool>(vm => vm.IsSelected);
    }

    #endregion //PropertyNames Helper Class
}
} //namepsace SoldeVik.IxdaVan.UI.ViewModel
