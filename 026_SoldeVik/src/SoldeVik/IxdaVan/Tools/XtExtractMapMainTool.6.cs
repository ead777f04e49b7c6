/*
 * Caches whether the ArcGIS license level allows replication, adjusts geoprocessing validation
 * messages for the output workspace, map layers, replica option and boundary parameters, and
 * copies tool options between the parameter collection and stored properties. SaveParametersState
 * reads each named parameter into a property and exports the chosen coordinate system to a string.
 * LoadParametersState writes those values back and rebuilds the spatial reference from that
 * string. FocusMap takes the map from the open ArcMap document or, failing that, from the active
 * view of a map document. IsLayerSuitable accepts only non-composite polygon feature layers that
 * currently have selected features.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using log4net;
using SoldeVik;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        #region Properties
        /// <summary>
        /// Gets a value indicating whether [is arc map license replicatable].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is arc map license replicatable]; otherwise, <c>false</c>.
        /// </value>
        private bool IsArcMapLicenseReplicatable
        {
            get
            {
                // The license level is read once and the result is kept in the nullable field, so
                // later calls return the cached value.
                if (_isArcMapLicenseReplicatable.HasValue) return _isArcMapLicenseReplicatable.Value;

                string level = global::IxdaVan.EnvironmentReports.ArcGisReport.ArcGisLicense;
                // Only the Advanced and Standard level strings count as replicatable, compared by
                // exact ordinal match; any other value, including null, gives false.
                _isArcMapLicenseReplicatable = string.Equals(level, "esriLicenseAdvanced", StringComparison.Ordinal)
                                               ||
                                               string.Equals(level, "esriLicenseStandard", StringComparison.Ordinal);
                return _isArcMapLicenseReplicatable.Value;
            }
        }
        #endregion
        /// <summary>
        /// Validates the parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="gpEnvManager">The gp env manager.</param>
        /// <param name="gpMessages">The GP messages.</param>
        public override void ValidateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            base.ValidateParameters(parameters, gpEnvManager, gpMessages);
            // Base validation always runs, but without a message collection there is nothing to
            // adjust, so all later refinement is skipped.
            if (gpMessages == null) return;

            XtBooleanValueParameter createReplica = parameters["CreateReplica"] as XtBooleanValueParameter;

            IXtParameter outputWorkspace = parameters["new_Output_Workspace"];
            IGPMessage message = gpMessages.GetMessage(outputWorkspace.GpParameter.Index);
            if (!message.IsError())
            {
                // When the workspace holds the checkout-only message, a replica is requested and
                // the workspace cannot take a checkout, the message moves from the workspace
                // parameter to the replica parameter as an error; returning here leaves the
                // messages of the later parameters as they are.
                if (message.Description.Equals(BriteTra.Resources.Resource.ExtractMapOnly1CheckoutSupported,
                                           StringComparison.Ordinal)
                    && createReplica.Value && !IsValidOutWorkspaceForCheckout(outputWorkspace))
                {
                    GpUtils.ClearMessage(gpMessages, outputWorkspace.GpParameter.Index);
                    gpMessages.ReplaceError(createReplica.GpParameter.Index, 0,
                                            BriteTra.Resources.Resource.ExtractMapOnly1CheckoutSupported);
                    return;
                }

                string fgdb, message1;
                // A workspace path that passes this check has its earlier message cleared, and any
                // non-empty text it returns is shown again as a warning instead.
                if (ValidateWorkspacePath(parameters, outputWorkspace.ValueAsText, out fgdb, out message1))
                {
                    GpUtils.ClearMessage(gpMessages, outputWorkspace.GpParameter.Index);
                    if (!string.IsNullOrEmpty(message1)) gpMessages.ReplaceWarning(outputWorkspace.GpParameter.Index, message1);
                }
            }

            IXtParameter hMapLayers = parameters["in_Maps"];
            message = gpMessages.GetMessage(hMapLayers.GpParameter.Index);
            // Only an error with code 732 on the map layers is re-checked; valid layers clear it,
            // otherwise the collected errors are joined one per line and reported in its place.
            if (message.IsError() && message.ErrorCode == 732)
            {
                var result = new XtCollectionValidationResult<string>();
                if (AreMapLayersValid(parameters, result))
                    GpUtils.ClearMessage(gpMessages, hMapLayers.GpParameter.Index);
                else
                {
                    GpUtils.ClearMessage(gpMessages, hMapLayers.GpParameter.Index);
                    ReportParamError(hMapLayers, string.Join(Environment.NewLine, result.Errors).Trim(), gpMessages);
                }
            }

            message = gpMessages.GetMessage(createReplica.GpParameter.Index);
            // A replica error is dropped when no replica is requested or the output workspace
            // supports a checkout.
            if (message.IsError() && (!createReplica.Value || IsValidOutWorkspaceForCheckout(outputWorkspace)))
                GpUtils.ClearMessage(gpMessages, createReplica.GpParameter.Index);

            IXtParameter hBoundary = parameters["b_Boundary_Fc"];
            message = gpMessages.GetMessage(hBoundary.GpParameter.Index);
            // A boundary error is cleared as soon as the parameter holds any text, without
            // checking what that text is.
            if (message.IsError())
            {
                if (!string.IsNullOrEmpty(hBoundary.ValueAsText))
                    GpUtils.ClearMessage(gpMessages, hBoundary.GpParameter.Index);
            }

            // Report issues with the extraction boundary
            IXtParameter hExtractionBoundary = parameters["ExtentBoundExtractionBoundary"];
            message = gpMessages.GetMessage(hExtractionBoundary.GpParameter.Index);
            // Same rule as the boundary above: any non-empty value clears an existing error.
            if (message.IsError())
            {
                if (!string.IsNullOrEmpty(hExtractionBoundary.ValueAsText)) GpUtils.ClearMessage(gpMessages, hExtractionBoundary.GpParameter.Index);
            }
        }

        /// <summary>
        /// Saves the parameters state.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            // Each named parameter must exist with the matching parameter type, since the as-cast
            // result is used without a null check.
            ExtractionSourceType_ = (parameters["ExtractionSourceType"] as XtEnumValueParameter<ExtractionSourceType>).Value;
            ExtractionBoundary = (parameters["ExtractionBoundary"] as XtEnumValueParameter<ExtractionBoundaries>).Value;
            ClipFeatures = (parameters["ClipFeatures"] as XtBooleanValueParameter).Value;
            DropEmptyLayers = (parameters["DropEmptyLayers"] as XtBooleanValueParameter).Value;
            WriteDomainDescription = (parameters["WriteDomainDescription"] as XtBooleanValueParameter).Value;
            OpenInAnotherSession = (parameters["OpenInAnotherSession"] as XtBooleanValueParameter).Value;
            CreateMapPackage = (parameters["CreateMapPackage"] as XtBooleanValueParameter).Value;
            CreateReplica = (parameters["CreateReplica"] as XtBooleanValueParameter).Value;
            KeepLayout = (parameters["KeepLayout"] as XtBooleanValueParameter).Value;

            XtCoordinateSystemParameter coordinateSystem = parameters["coordinateSystem"] as XtCoordinateSystemParameter;
            // The reference is null when the parameter is missing, holds no coordinate system, or
            // its underlying object does not expose the export interface.
            IESRISpatialReferenceGEN spatialRef = coordinateSystem == null || coordinateSystem.CoordinateSystem == null
                                               ? null
                                               : coordinateSystem.CoordinateSystem.OriginalObject as
                                                 IESRISpatialReferenceGEN;
            if (spatialRef != null)
            {
                string strRefOut;
                int intRef;
                // Only the exported string is kept; it is what LoadParametersState later turns
                // back into a spatial reference.
                spatialRef.ExportToESRISpatialReference(out strRefOut, out intRef);
                StrOutputProjection = strRefOut;
            }
            else StrOutputProjection = string.Empty;
        }

        /// <summary>
        /// Loads the parameters state.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            (parameters["ExtractionSourceType"] as XtEnumValueParameter<ExtractionSourceType>).Value = ExtractionSourceType_;

            XtEnumValueParameter<ExtractionBoundaries> extractionBoundary = (parameters["ExtractionBoundary"] as XtEnumValueParameter<ExtractionBoundaries>);
            ExtractionBoundaries extractionBound = ExtractionBoundary;
            // If the stored boundary is not among the values the parameter currently allows, the
            // loop steps to the next enum value, wrapping around, for at most as many steps as the
            // enum has values. For example, with three values and stored value 2 not allowed, it
            // tries 0 and then 1; if none fits, after three steps it is back at 2 and assigns
            // that.
            int sum = Enum.GetValues(typeof(ExtractionBoundaries)).Length;
            int i = 0;
            while (!extractionBoundary.Values.Contains(extractionBound) && i != sum)
            {
                // The wrap-around by modulo assumes the enum values run from zero up to one less
                // than their count.
                extractionBound = (ExtractionBoundaries)(((int)extractionBound + 1) % sum);
                i += 1;
            }
            extractionBoundary.Value = extractionBound;

            (parameters["ClipFeatures"] as XtBooleanValueParameter).Value = ClipFeatures;
            (parameters["DropEmptyLayers"] as XtBooleanValueParameter).Value = DropEmptyLayers;
            (parameters["WriteDomainDescription"] as XtBooleanValueParameter).Value = WriteDomainDescription;
            (parameters["OpenInAnotherSession"] as XtBooleanValueParameter).Value = OpenInAnotherSession;
            (parameters["CreateMapPackage"] as XtBooleanValueParameter).Value = CreateMapPackage;
            XtBooleanValueParameter param = (parameters["CreateReplica"] as XtBooleanValueParameter);
            // A stored replica choice is applied only if the parameter is enabled, so a disabled
            // replica option always loads as false.
            param.Value = CreateReplica && param.Enabled;
            (parameters["KeepLayout"] as XtBooleanValueParameter).Value = KeepLayout;

            if (!string.IsNullOrEmpty(StrOutputProjection))
            {
                try
                {
                    int factoryCode;
                    ISpatialReference spatialRef;
                    // A string that cannot be turned into a spatial reference raises a
                    // COMException, which is swallowed, leaving the coordinate system parameter as
                    // it was.
                    Utils.Localization2.SpatialReference.CreateFactory().CreateESRISpatialReference(StrOutputProjection, out spatialRef, out factoryCode);
                    ((XtCoordinateSystemParameter)parameters["coordinateSystem"]).CoordinateSystem = XtAoFactory.Instance.ConstructXtSpatialReference(spatialRef);
                }
                catch (COMException) { }
             }
             else ((XtCoordinateSystemParameter)parameters["coordinateSystem"]).CoordinateSystem = null;
        }

        #region Private instance methods

        private IMap FocusMap
        {
            get
            {
                // The ArcMap document's focus map is preferred; the map document's active view is
                // used only when that gives no map, and null is returned if neither is available.
                IMap map = _mxDocument == null ? null : _mxDocument.FocusMap;
                if (map == null)
                {
                    IMapDocument document = _mapDocument;
                    if (document == null) return null;
                    IActiveView view = document.ActiveView;
                    if (view == null) return null;
                    map = view.FocusMap;
                }
                return map;
           }
        }

        private bool IsLayerSuitable(ILayer layer)
        {
            ICompositeLayer composite = layer as ICompositeLayer;
            // Composite layers such as group layers are rejected before any feature checks.
            if (composite != null) return false;

            IFeatureLayer lyr = layer as IFeatureLayer;
            if (lyr == null) return false;

            IFeatureLayer defLayer = lyr;
            // Only polygon feature layers qualify.
            if (((defLayer == null || Utils.Localization2.LayerUtils.GetShapeType(defLayer) != esriGeometryType.esriGeometryPolygon)))
                return false;

            IDisplayTable displayTable = layer as IDisplayTable;
            ISelectionSet selSet = null;
            if (displayTable != null)
                selSet = displayTable.DisplaySelectionSet;
            // The layer qualifies only when its display selection set has at least one feature; a
            // layer without a display table always fails.
            return (selSet != null) && (selSet.Count > 0);
        }

        public bool UseSelectedTOCLayers { get; set; }
        #endregion
    }
}
