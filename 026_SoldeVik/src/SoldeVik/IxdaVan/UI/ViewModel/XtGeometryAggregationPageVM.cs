/*
 * View model for the aggregation page whose primary parameter is GeometryAggregation. The chosen
 * aggregation type is read and written through an enum parameter, and the option availability
 * flags test that parameter's allowed Values on each read. Changing the aggregation stores the
 * value, calls the tool's UpdateParameters, then passes the previous type to
 * UpdateOutputParameters. Two distance-control view models edit the same buffer size parameter,
 * and Dispose releases them.
 */
using System; 
using System.Linq;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtGeometryAggregationPageVM : XtBaseParamPageVM
  {
    #region Constructors

    public XtGeometryAggregationPageVM(IXtTool tool, XtBaseToolVM toolVM) : base(tool, toolVM, XtAggregateUITool.ParameterNames.GeometryAggregation)
    {
      // Both distance view models wrap the same BufferSizeParameter and differ only in tooltip, so
      // a value entered in one is the value the other shows.
      BufferSizeVM = new XtDistanceControlVM(tool, toolVM, BufferSizeParameter)
      {
        Tooltip = Resources.XtGeometryAggregationPage_BufferSize_Tooltip_ConvexHull
      };

      DetailedBufferSizeVM = new XtDistanceControlVM(tool, toolVM, BufferSizeParameter)
      {
        Tooltip = Resources.XtGeometryAggregationPage_BufferSize_Tooltip_DetailedHull
      };
    }

    #endregion

    #region Overides/Event Handlers

    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtGeometryAggregationPage() { DataContext = this };
    }

    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      base.OnParameterPropertyChanged(parameter, paramPropertyName);

      // Only changes to the page's primary parameter are relayed here. Other parameters rely on
      // the base handling.
      if (parameter == PrimaryParam)
      {
        // When the allowed set or the value changes, notifications are raised under the names of
        // four enum members, so bindings keyed to those names reread.
        if (ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName)
            || paramPropertyName == XtEnumValueParameter<GeometryAggregationType>.PropertyNames.Values)
          OnPropertyChanged(new string[]{nameof(GeometryAggregationType.Original),
                                         nameof(GeometryAggregationType.MultiPart),
                                         nameof(GeometryAggregationType.ConvexHull),
                                         nameof(GeometryAggregationType.Polygon)});

        // Value changes, whether reported generically or as the Value property, refresh the
        // GeometryAggregation binding.
        if (ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName) || paramPropertyName == XtEnumValueParameter<GeometryAggregationType>.PropertyNames.Value)
          OnPropertyChanged(nameof(GeometryAggregation));
      }
    }

    protected override void Dispose(bool disposing)
    {
      // The child view models are disposed only once, and only on an explicit Dispose call. The
      // base Dispose is called in every case.
      if (!IsDisposed)
      {
        if (disposing)
        {
          BufferSizeVM?.Dispose();
          DetailedBufferSizeVM?.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Properties

    public XtDistanceControlVM BufferSizeVM { get; }

    public XtDistanceControlVM DetailedBufferSizeVM { get; }

    public XtEnumValueParameter<GeometryAggregationType> GeometryAggregationParameter => (XtEnumValueParameter<GeometryAggregationType>)_toolVM.Parameters[XtAggregateUITool.ParameterNames.GeometryAggregation];

    public IXtParameter BufferSizeParameter => _toolVM.Parameters[XtAggregateUITool.ParameterNames.BufferSize];

    public XtEnumValueParameter<UseGeometryOrderType> UseOrderParameter => (XtEnumValueParameter<UseGeometryOrderType>)_toolVM.Parameters[XtAggregateUITool.ParameterNames.UseOrder];

    public string ConvexHullLabel => Resources.XtConvexHullLodPage_ConvexHull;

    public string DetailedHullLabel => Resources.XtConvexHullLodPage_DetailedHull;

    /// <summary>
    /// Availability is computed from the parameter's current Values list, so it follows any later
    /// change to the allowed set.
    /// </summary>
    public bool IsMultipartOptionAvailable => GeometryAggregationParameter.Values.Contains(GeometryAggregationType.MultiPart);

    public bool IsConvexHullOptionAvailable => GeometryAggregationParameter.Values.Contains(GeometryAggregationType.ConvexHull);

    public bool IsPolylineOptionAvailable => GeometryAggregationParameter.Values.Contains(GeometryAggregationType.Polyline);

    public bool IsPolygonOptionAvailable => GeometryAggregationParameter.Values.Contains(GeometryAggregationType.Polygon);

    public GeometryAggregationType GeometryAggregation
    {
      get { return GeometryAggregationParameter.Value; }
      set
      {
        // Setting the current value returns early, with no notifications and no tool updates.
        if (GeometryAggregation == value)
          return;

        // The previous aggregation is captured before it is overwritten so it can be handed to
        // UpdateOutputParameters. That call needs the tool to be an XtAggregateUITool, or the cast
        // throws.
        var oldAggregation = GeometryAggregationParameter.Value;

        OnPropertyChanging(nameof(GeometryAggregation));
        GeometryAggregationParameter.Value = value;
        OnPropertyChanged(nameof(GeometryAggregation));
        _tool.UpdateParameters(_toolVM.Parameters, null);
        ((XtAggregateUITool)_tool).UpdateOutputParameters(_toolVM.Parameters, oldAggregation);
      }
    }

    public bool UseOrder
    {
      // Only UseGeometryOrderType.UseOrder reads as true, and any other stored value reads as
      // false.
      get => UseOrderParameter.Value == UseGeometryOrderType.UseOrder;

      set
      {
        if (UseOrder == value)
          return;

        OnPropertyChanging(nameof(UseOrder));
        // Setting false always stores RedrawAll.
        UseOrderParameter.Value = value ? UseGeometryOrderType.UseOrder : UseGeometryOrderType.RedrawAll;
        OnPropertyChanged(nameof(UseOrder));
        _tool.UpdateParameters(_toolVM.Parameters, null);
      }
    }

    #endregion
  }
}
