/*
 * Base class for near-style tools, holding the shared background-execution test, input-feature
 * validation and parameter helpers. Subclasses use the helpers to enable or clear the
 * distance-units parameter, depending on the input's coordinate system and the chosen method. They
 * also use them to read the map from near-parameter options to output field names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
  internal abstract class XtNearBaseTool : XtBaseTool
  {
    /// <summary>
    /// Starts true. Each failing check in CanBeExecutedInBackground sets it false, and nothing in
    /// this class sets it back to true, so later calls keep returning false.
    /// </summary>
    protected bool? _canBeExecutedInBackground = true;

    protected XtNearBaseTool(string name, string category)
      : base(name, category)
    {}

    /// <summary>
    /// Background execution is refused during an edit session, for input features in a personal
    /// geodatabase or shapefile workspace, or for any near layer in a personal geodatabase. Any
    /// exception during these checks is swallowed, and the stored flag is returned, with null read
    /// as false.
    /// </summary>
    public override bool CanBeExecutedInBackground(IXtParameters parameters)
    {
      try
      {
        if (NullableFlagChecks.IsEditInProgress())
        {
          _canBeExecutedInBackground = false;
          return _canBeExecutedInBackground.Value;
        }
        XtFeatureLayerParameter inFeatures = (XtFeatureLayerParameter) parameters[ToolParameterNames.InFeatures];
        IWorkspace personalGdbWorkspace = ((IDataset) inFeatures.FeatureLayer.FeatureClass).Workspace;
        if (personalGdbWorkspace.IsPersonalGdbWorkspace() ||
            personalGdbWorkspace.IsShapefileWorkspace())
        {
          _canBeExecutedInBackground = false;
          return _canBeExecutedInBackground.Value;
        }
        // Near layers are checked only for personal geodatabases, not for shapefiles.
        IFeatureLayer[] nearLayers = ((XtFeatureLayersParameter) parameters[ToolParameterNames.NearFeatures]).Layers.Select(l => l.OriginalObject as IFeatureLayer).ToArray();
        for (int layerIndex = 0; layerIndex < nearLayers.Length; ++layerIndex)
        {
          if (((IDataset) nearLayers[layerIndex].FeatureClass).Workspace.IsPersonalGdbWorkspace())
          {
            _canBeExecutedInBackground = false;
            return _canBeExecutedInBackground.Value;
          }
        }
      }
      catch {}
      return _canBeExecutedInBackground.GetValueOrDefault();
    }

    #region Validation

    public IXtValidationResult ValidateParameter(IXtValidationResult result,
                                                 IXtParameter param,
                                                 IXtParameters parameters,
                                                 XtGpEnvManager gpEnvManager = null,
                                                 bool invokedFromGpTool = false)
    {
      return ValidateParameterInternal(result, param, parameters, gpEnvManager, invokedFromGpTool);
    }

    /// <summary>
    /// Checks run only when a feature layer is set. Tables and annotation feature classes both get
    /// the same error and return at once. Otherwise, including when no layer wrapper exists, a
    /// warning is added if the input has no records.
    /// </summary>
    protected IXtValidationResult ValidateInFeaturesParameter(IXtValidationResult result, XtFeatureLayerParameter param)
    {
      IFeatureLayer fc = param.FeatureLayer;
      if (fc != null)
      {
        IXtLayer layer = param.Layer;
        if (layer != null)
        {
          if (layer.LayerType == XtLayerType.Table)
          {
            result.AddError(Resources.LocalizedText53);
            return result;
          }

          IFeatureLayer layerEx;
          if ((layerEx = layer.AsTable.OriginalObject as IFeatureLayer) != null &&
              layerEx.FeatureClass.FeatureType == esriFeatureType.esriFTAnnotation)
          {
            result.AddError(Resources.LocalizedText53);
            return result;
          }
        }
        XtParameterValidator.WarnIfNoRecords(result, param);
      }

      return result;
    }
    #endregion

    /// <summary>
    /// Distance units are enabled only when the input layer has a geographic coordinate system or
    /// the method is Geodesic.
    /// </summary>
    protected void UpdateGeodesicUnitsAvailability(IXtParameters parameters,
                                                   XtGpEnvManager gpEnvManager = null)
    {
      if (parameters == null) return;
      NearMethodType methodType = ((XtEnumValueParameter<NearMethodType>) parameters[ToolParameterNames.Method]).Value;
      XtEnumValueParameter<Units> distanceUnits = (XtEnumValueParameter<Units>)parameters[ToolParameterNames.DistanceUnits];

      IXtLayer layer = ((XtFeatureLayerParameter) parameters[ToolParameterNames.InFeatures]).Layer;
      // A layer that is not an XtFeatureLayer is passed on as null, which leaves sr null.
      IXtSpatialReference sr = layer != null && layer.Valid
                                 ? GetValidCoordinateSystem(layer as XtFeatureLayer)
                                 : null;
      // The && is evaluated before the ||, so a geographic input enables the units whatever the
      // method.
      bool geodesicUnitsAvailable = sr != null && sr.SpatialReferenceType == XtSpatialReferenceType.Geographic ||
                                    methodType == NearMethodType.Geodesic;

      // The early return when the state is unchanged keeps a user's chosen unit from being reset
      // on every validation pass.
      if (geodesicUnitsAvailable == distanceUnits.Enabled)
        return;
      distanceUnits.Enabled = geodesicUnitsAvailable;
      var emptyCode = new GPStringClass() { Value = string.Empty };
      // When disabling, an empty code is added to the domain so that the blank value set next is
      // legal. When enabling, that code is removed and the value resets to Meters. For example, a
      // projected input with a non-geodesic method gives a disabled, blank unit, and switching to
      // Geodesic gives an enabled unit set to Meters.
      if (!geodesicUnitsAvailable)
      {
        ((IGPCodedValueDomain)distanceUnits.GpParameter.Domain).AddCode(emptyCode, string.Empty);
        distanceUnits.ValueAsText = string.Empty;
        return;
      }
      else
        ((IGPCodedValueDomain)distanceUnits.GpParameter.Domain).DeleteCode(emptyCode);
      distanceUnits.ValueAsText = Units.Meters.ToString();
    }

    /// <summary>
    /// Brings the near-parameters list value into a valid state before the other parameters are
    /// validated.
    /// </summary>
    protected void PreValidateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
    {
      ((XtParametersParameter<NearParameter>)parameters[ToolParameterNames.Parameters]).MakeValueValid();
    }

    /// <summary>
    /// True only when the option is present and mapped to a non-empty field name.
    /// </summary>
    protected static bool GetAddParameter(NearParameter parameter, IDictionary<NearParameter, string> selectedParameters)
    {
      return selectedParameters.ContainsKey(parameter) && !string.IsNullOrEmpty(selectedParameters[parameter]);
    }

    /// <summary>
    /// A missing option gives an empty string. A present one returns its stored name as is, which
    /// may be null or empty.
    /// </summary>
    protected static string GetParameterFieldName(NearParameter parameter, IDictionary<NearParameter, string> selectedParameters)
    {
      return !selectedParameters.ContainsKey(parameter) ? string.Empty : selectedParameters[parameter];
    }

    private static IXtSpatialReference GetValidCoordinateSystem(IXtLayer layer)
    {
      if (layer == null) return null;
      IXtSpatialReference sr = layer.SpatialReference;
      // A reference of Unknown type is treated the same as having no reference.
      if (sr != null && sr.SpatialReferenceType != XtSpatialReferenceType.Unknown)
      {
        return sr;
      }

      return null;
    }
  }
}
