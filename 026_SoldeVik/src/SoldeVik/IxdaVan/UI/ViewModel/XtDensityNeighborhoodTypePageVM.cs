using System;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Extensions;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Logging;
using SoldeVik.IxdaVan.Core.Resources;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Units;
using SoldeVik.IxdaVan.Utilities.Extensions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtDensityNeighborhoodTypePageVM : XtBaseParamPageVM
  {
    private XtDistanceControlVM _circleRadiusVM;
    private XtDistanceControlVM _majorRadiusVM;
    private XtDistanceControlVM _minorRadiusVM;
    private XtDistanceControlVM _angleVM;
    private XtDistanceControlVM _innerRadiusVM;
    private XtDistanceControlVM _outerRadiusVM;
    private XtDistanceControlVM _heightVM;
    private XtDistanceControlVM _widthVM;
    private XtDistanceControlVM _startAngleVM;
    private XtDistanceControlVM _endAngleVM;
    private XtDistanceControlVM _wedgeRadiusVM;

    /// <summary>
    /// Construct and return the tool view.
    /// </summary>
    protected override UserControl ConstructView() { return new XtDensityNeighborhoodTypePage(); }

    /// <summary>
    /// Called when a property on a parameter changes.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    /// <param name="paramPropertyName">Name of parameter property that changed.</param>
    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      base.OnParameterPropertyChanged(parameter, paramPropertyName);

      if (parameter.Name == DensityNeighborhoodTool.ParamNames.KernelFunction)
      {
        if (Type != DensityNeighborhoodType.Circle &&
          Type != DensityNeighborhoodType.Ellipse) Type = DensityNeighborhoodType.Circle;

        OnPropertyChanged(PropertyNames.KernelFunctionSelectedPropertyName);
        OnPropertyChanged(PropertyNames.WedgeEnabledPropertyName);
      }
      else if (parameter.Name == DensityNeighborhoodTool.ParamNames.InFeatures)
        OnPropertyChanged(PropertyNames.WedgeEnabledPropertyName);
      else if (parameter.Name == DensityNeighborhoodTool.ParamNames.NeighborhoodType)
      {
        OnPropertyChanged(PropertyNames.ErrorPropertyName);
        OnPropertyChanged(PropertyNames.Type);
        OnPropertyChanged(PropertyNames.KernelFunctionSelectedPropertyName);
        OnPropertyChanged(PropertyNames.WedgeEnabledPropertyName);
      }
      else if ((parameter.Name == DensityNeighborhoodTool.ParamNames.InnerRadius &&
        (ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName) ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.XtUnits ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.Value)) ||
        (parameter.Name == DensityNeighborhoodTool.ParamNames.OuterRadius &&
        (ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName) ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.XtUnits ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.Value)))
      {
        InnerRadiusVM.OnPropertyChanged("");
        InnerRadiusVM.ValidateValue();

        OuterRadiusVM.OnPropertyChanged("");
        OuterRadiusVM.ValidateValue();
      }
      else if ((parameter.Name == DensityNeighborhoodTool.ParamNames.MajorRadius &&
        (ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName) ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.XtUnits ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.Value)) ||
        (parameter.Name == DensityNeighborhoodTool.ParamNames.MinorRadius &&
        (ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName) ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.XtUnits ||
        paramPropertyName == XtLengthValueParameter.PropertyNames.Value)))
      {
        MajorRadiusVM.OnPropertyChanged("");
        MajorRadiusVM.ValidateValue();

        MinorRadiusVM.OnPropertyChanged("");
        MinorRadiusVM.ValidateValue();
      }
    }

    /// <summary>
    /// Call any necessary clean-up operations prior to removing the page.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!IsDisposed && disposing)
      {
        _circleRadiusVM?.Dispose();
        _majorRadiusVM?.Dispose();
        _minorRadiusVM?.Dispose();
        _angleVM?.Dispose();
        _innerRadiusVM?.Dispose();
        _outerRadiusVM?.Dispose();
        _heightVM?.Dispose();
        _widthVM?.Dispose();
        _startAngleVM?.Dispose();
        _endAngleVM?.Dispose();
        _wedgeRadiusVM?.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Technically read-only as the value of this property should be pulled from the parameter
    /// within this class itself. It has a public setter because it otherwise requires reflection
    /// to bind to this property.
    /// </summary>
    public DensityNeighborhoodType Type
    {
      get { return NeighborhoodTypeParam.Value; }
      set
      {
        OnPropertyChanging(PropertyNames.Type);
        NeighborhoodTypeParam.Value = value;

        _tool.UpdateParameters(_toolVM.Parameters); // REQUIRED for tool validation.

        OnPropertyChanged(PropertyNames.Type);
      }
    }

    /// <summary>
    /// Returns boolean indicating if a kernel function is actively selected.
    /// </summary>
    public bool IsKernelFunctionSelected
    {
      get { return (KernelFunctionParam.Value != KernelFunctionType.None); }
    }

    /// <summary>
    /// Returns boolean indicating if the wedge controls should be enabled.
    /// </summary>
    public bool IsWedgeEnabled
    {
      get
      {
        return (IsKernelFunctionSelected &&
          (InFeaturesParam.IsEmpty ||
          (InFeaturesParam.ShapeType == XtGeometryType.Point ||
          InFeaturesParam.ShapeType == XtGeometryType.Multipoint)));
      }
    }

    /// <summary>
    /// Circle radius distance controls.
    /// </summary>
    public XtDistanceControlVM CircleRadiusVM { get { return _circleRadiusVM; } }

    /// <summary>
    /// Major radius distance controls.
    /// </summary>
    public XtDistanceControlVM MajorRadiusVM { get { return _majorRadiusVM; } }

    /// <summary>
    /// Minor radius distance controls.
    /// </summary>
    public XtDistanceControlVM MinorRadiusVM { get { return _minorRadiusVM; } }

    /// <summary>
    /// Angle distance controls.
    /// </summary>
    public XtDistanceControlVM AngleVM { get { return _angleVM; } }

    /// <summary>
    /// Inner radius distance controls.
    /// </summary>
    public XtDistanceControlVM InnerRadiusVM { get { return _innerRadiusVM; } }

    /// <summary>
    /// Outer radius distance controls.
    /// </summary>
    public XtDistanceControlVM OuterRadiusVM { get { return _outerRadiusVM; } }

    /// <summary>
    /// Height distance controls.
    /// </summary>
    public XtDistanceControlVM HeightVM { get { return _heightVM; } }

    /// <summary>
    /// Width distance controls.
    /// </summary>
    public XtDistanceControlVM WidthVM { get { return _widthVM; } }

    /// <summary>
    /// Start angle distance controls.
    /// </summary>
    public XtDistanceControlVM StartAngleVM { get { return _startAngleVM; } }

    /// <summary>
    /// End angle distance controls.
    /// </summary>
    public XtDistanceControlVM EndAngleVM { get { return _endAngleVM; } }

    /// <summary>
    /// Wedge radius distance controls.
    /// </summary>
    public XtDistanceControlVM WedgeRadiusVM { get { return _wedgeRadiusVM; } }

    /// <summary>
    /// Access to the in Features parameter.
    /// </summary>
    private XtFeatureLayerParameter InFeaturesParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.InFeatures] as XtFeatureLayerParameter; }
    }

    /// <summary>
    /// Access to the kernel function enum parameter.
    /// </summary>
    private XtEnumValueParameter<KernelFunctionType> KernelFunctionParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.KernelFunction] as XtEnumValueParameter<KernelFunctionType>; }
    }

    /// <summary>
    /// Access to the density neighborhood type enum parameter.
    /// </summary>
    private XtEnumValueParameter<DensityNeighborhoodType> NeighborhoodTypeParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.NeighborhoodType] as XtEnumValueParameter<DensityNeighborhoodType>; }
    }

    /// <summary>
    /// Access to the circle radius parameter.
    /// </summary>
    private IXtNumericParameter RadiusParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.CircleRadius] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the major radius parameter.
    /// </summary>
    private IXtNumericParameter MajorRadiusParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.MajorRadius] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the minor radius parameter.
    /// </summary>
    private IXtNumericParameter MinorRadiusParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.MinorRadius] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the angle parameter.
    /// </summary>
    private IXtNumericParameter AngleParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.Angle] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the inner radius parameter.
    /// </summary>
    private IXtNumericParameter InnerRadiusParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.InnerRadius] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the outer radius parameter.
    /// </summary>
    private IXtNumericParameter OuterRadiusParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.OuterRadius] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the height parameter.
    /// </summary>
    private IXtNumericParameter HeightParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.Height] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the width parameter.
    /// </summary>
    private IXtNumericParameter WidthParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.Width] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the start angle parameter.
    /// </summary>
    private IXtNumericParameter StartAngleParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.StartAngle] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the end angle parameter.
    /// </summary>
    private IXtNumericParameter EndAngleParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.EndAngle] as IXtNumericParameter; }
    }

    /// <summary>
    /// Access to the wedge radius parameter.
    /// </summary>
    private IXtNumericParameter WedgeRadiusParam
    {
      get { return _toolVM.Parameters[DensityNeighborhoodTool.ParamNames.WedgeRadius] as IXtNumericParameter; }
    }

    /// <summary>
    /// Error string for this page is the errors for the circle radius control if
    /// the circle type is selected, or those for the major and minor radii controls
    /// for the ellipse type, or those for the inner and outer radii controls for the
    /// annulus type, or those for the width and height controls for the rectangle type,
    /// or, finally, those for the start and end angle controls for the wedge type.
    /// </summary>
    public override string Error
    {
      get
      {
        string error = String.Empty;

        switch (Type)
        {
          case DensityNeighborhoodType.Circle:
            error = _circleRadiusVM.Error;
            break;

          case DensityNeighborhoodType.Ellipse:
            error = _majorRadiusVM.Error;
            if (String.IsNullOrWhiteSpace(error))
              error = _minorRadiusVM.Error;
            else
            {
              var nextError = _minorRadiusVM.Error;
              error = String.IsNullOrWhiteSpace(nextError) ?
                error : (error + Environment.NewLine + nextError);
            }
            break;

          case DensityNeighborhoodType.Annulus:
            error = _innerRadiusVM.Error;
            if (String.IsNullOrWhiteSpace(error))
              error = _outerRadiusVM.Error;
            else
            {
              var nextError = _outerRadiusVM.Error;
              error = String.IsNullOrWhiteSpace(nextError) ?
                error : (error + Environment.NewLine + nextError);
            }
            break;

          case DensityNeighborhoodType.Rectangle:
            error = _heightVM.Error;
            if (String.IsNullOrWhiteSpace(error))
              error = _widthVM.Error;
            else
            {
              var nextError = _widthVM.Error;
              error = String.IsNullOrWhiteSpace(nextError) ?
                error : (error + Environment.NewLine + nextError);
            }
            break;

          case DensityNeighborhoodType.Wedge:
            error = _startAngleVM.Error;
            if (String.IsNullOrWhiteSpace(error))
              error = _endAngleVM.Error;
            else
            {
              var nextError = _endAngleVM.Error;
              error = String.IsNullOrWhiteSpace(nextError) ?
                error : (error + Environment.NewLine + nextError);
            }
            break;
        }

        return error;
      }
    }

    /// <summary>
    /// Property name constants.
    /// </summary>
    private static class PropertyNames
    {
      public static readonly string ErrorPropertyName =
        ReflectionUtils.GetPropertyName<XtDensityNeighborhoodTypePageVM, string>(x => x.Error);

      public static readonly string Type =
        ReflectionUtils.GetPropertyName<XtDensityNeighborhoodTypePageVM,
          DensityNeighborhoodType>(x => x.Type);

      public static readonly string KernelFunctionSelectedPropertyName =
        ReflectionUtils.GetPropertyName<XtDensityNeighborhoodTypePageVM,
          bool>(x => x.IsKernelFunctionSelected);

      public static readonly string WedgeEnabledPropertyName =
        ReflectionUtils.GetPropertyName<XtDensityNeighborhoodTypePageVM,
          bool>(x => x.IsWedgeEnabled);
    }
  }
}
