/*
 * Lets the user pick feature layers and erases their metadata through MetadataEraser.
 * ConstructParameters defines one "layers" input that accepts polygon, polyline, point and
 * no-geometry layers. UpdateParameters drops repeated data sources. Execute records usage
 * statistics and then runs the eraser. CanBeExecutedInBackground refuses background runs while an
 * edit session is active, or when any chosen layer lives in a personal geodatabase workspace.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtBatchEraseMetadataTool : XtBaseTool
    {
        public XtBatchEraseMetadataTool() : base("_T_BatchEraseMedataToolName_", Resources.LocalizedText253) { }

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // An active edit session keeps the tool in the foreground.
                if (NullableFlagChecks.IsEditInProgress())
                    return false;

                IXtLayer[] layers = ((XtFeatureLayersParameter)parameters["layers"]).Layers.ToArray();
                foreach (IXtLayer layer in layers)
                {
                    // Layers that are not feature layers, or have no feature class, give null here
                    // and are skipped.
                    IDataset dataset = (layer.OriginalObject as IFeatureLayer)?.FeatureClass as IDataset;
                    if (dataset != null && SoldeVik.Utils.AL.WorkspaceExtensions.IsPersonalGdbWorkspace(dataset.Workspace))
                        return false;
                }
            }
            catch { }
            // Any exception raised by the checks above is swallowed, so the method then reports
            // that background execution is allowed.
            return true;
        }

        public override IXtParameters ConstructParameters()
        {
            XtParameters parameters = new XtParameters();
            XtFeatureLayersParameter param = new XtFeatureLayersParameter(Name, "layers", XtParameterType.Auto, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline | XtGeometryType.Point | XtGeometryType.NoGeometry,
                SupportLayers = false
            };
            parameters.Add(param);
            return parameters;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayersParameter featureLayers = (XtFeatureLayersParameter)parameters["layers"];
            ParameterStatistics.WriteFeatureLayersMultipleInput(featureLayers, Name);
            // If Layers is null, the null-conditional hands a null count to the registry.
            StatisticsRegistry.SetValue(Name, Statistics.StatisticsPropertyType.Layers, featureLayers.Layers?.Count());

            MetadataEraser eraseMetadata = new MetadataEraser(featureLayers.Layers);
            // Without a tracker, the eraser gets a null cancel handle.
            eraseMetadata.EraseMetadata(tracker?.TrackCancel);
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var featureLayers = parameters["layers"] as XtFeatureLayersParameter;

            // The loop walks backwards, so removing entry i never shifts the indices still to
            // visit, and the first occurrence of each path survives. For example, the paths A, B,
            // a lose index 2, which matches index 0 ignoring case, leaving A, B.
            for (int i = featureLayers.DataSourcesCount - 1; i >= 0; i--)
            {
                var dataSourcePath = featureLayers[i].DataSourcePath;

                if (Enumerable.Range(0, i).Select(x => featureLayers[x]).Any(x => string.Equals(x?.DataSourcePath, dataSourcePath, StringComparison.OrdinalIgnoreCase)))
                    featureLayers.RemoveLayer(i);
            }
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // The tool adds no validation of its own and returns the incoming result unchanged.
            return result;
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
        }
    }
}
