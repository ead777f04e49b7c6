/*
 * Implements a geoprocessing tool that reads values from one or more rasters for point features.
 * GetParameters sets up four parameters: the raster list, a band-to-field mapping that depends on
 * it, a point-only feature layer, and a derived output. DoExecute reads these back after they are
 * assigned. For each raster it collects the band/field pairs into one RasterBandFieldMapping,
 * warning when a field name already exists on the point class. It then runs RasterToPointExecutor
 * on the layer and all mappings.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;

using ObriNo.UI.Controls;
using SoldeVik.Utils.Logging;
using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using SoldeVik.Geoprocessing.UI;
using BriteTra.Executors;

namespace SoldeVik.Geoprocessing {
	public sealed class GpExtractRasterValuesFunction : SoldeVikGPFunctionBase {
		private SoldeVikGPMultipleRasterDatasetParameter _rasterLayers;
		private SoldeVikGPBandMapParameter _bandMap;
		private SoldeVikGPFeatureLayerParameter _targetPolys;
		private OutputParameter _outputLayer;

		#region IGPFunction Members
		public override string Name {
			get { return "ExtractRasterValues"; }
		}

		public override string DisplayName {
			get { return Resources.TitleExtractRasterValues; }
		}

		public override string Category {
			get { return Resources.CategoryFeatureClass; }
		}

		public override int HelpContext {
			get { return 31001; }
		}
		#endregion

		protected override IList<SoldeVikGPParameterBase> GetParameters() {
			this._rasterLayers = new SoldeVikGPMultipleRasterDatasetParameter("Input_Rasters", Resources.DescExtractRasterValuesInputRasters);
			this._bandMap = new SoldeVikGPBandMapParameter("Input_Band_Field_Mapping", Resources.DescExtractRasterValuesRasterFieldMapping);
			// The band map depends on the raster parameter, so its mapping is built against the
			// selected rasters.
			this._bandMap.AddDependency(this._rasterLayers);
			this._targetPolys = new SoldeVikGPFeatureLayerParameter("Input_Features", Resources.DescExtractRasterValuesFeatures);
			// Despite the field name, only point geometry is added to this filter.
			this._targetPolys.AddFilter(esriGeometryType.esriGeometryPoint);
			this._outputLayer = new OutputParameter("Output_Point_Class", Resources.DescExtractRasterValuesOutput);

			return new List<SoldeVikGPParameterBase> { 
				this._rasterLayers, 
				this._bandMap,
				this._targetPolys, 
				this._outputLayer };
		}

		public override void UpdateParameters(IArray paramvalues, IGPEnvironmentManager pEnvMgr) {
			base.UpdateParameters(paramvalues, pEnvMgr);
		}

		public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message) {
			IFeatureLayer featureLayer = this._targetPolys.FeatureLayer;
			// Valid is checked as well as null, so a layer that is present but not valid is
			// rejected before any raster is read.
			if (featureLayer == null || !featureLayer.Valid || featureLayer.FeatureClass == null) {
                            message.AddError(0, Resources.TextExtractRasterMissingTargetLayer);
				return;
			}
			ICollection<IRasterLayer> rasterLayers = this._rasterLayers.RasterLayers;
			// Capacity matches the raster count, since exactly one mapping is added per raster.
			List<RasterBandFieldMapping> bandFieldMapping = new List<RasterBandFieldMapping>(rasterLayers.Count);
			IFeatureClass targetClass = featureLayer.FeatureClass;
			foreach (IRasterLayer rasterLayer in rasterLayers) {
				RasterBandFieldMapping rasterFieldMapping = new RasterBandFieldMapping(rasterLayer);
				foreach (RasterBandFieldPair pair in this._bandMap.GetMapping(rasterLayer)) {
					// FindField returns -1 when the name is absent. An existing name only raises a
					// warning, and the pair is still added, so the executor receives it anyway.
					if (targetClass.FindField(pair.FieldName) != -1) {
                                                message.AddWarning(String.Format(Resources.TextExtractRasterFieldNameExists, pair.FieldName));
					}
					rasterFieldMapping.Add(pair);
				}
				bandFieldMapping.Add(rasterFieldMapping);
			}
            try {
                // The progress viewer is built from trackCancel, the tracker passed in by the
                // geoprocessing framework.
                RasterToPointExecutor executor = new RasterToPointExecutor(featureLayer, bandFieldMapping) { ProgressViewer = new GpProgressViewer(trackCancel) };
                executor.Execute();
            } catch (Exception e) {
                // Any failure, including one from the executor's constructor, is logged in full
                // and reported as a single error built from its top-level message.
                Logger.Error(e);
                message.AddError(0, String.Format(Resources.TextExtractRasterValuesGeneralError, e.Message));
            }
		}

		#region Nested class

		/// <summary>
		/// This derived output is typed as a feature layer, with a feature class domain and value.
		/// It has no dependency and is never read or set by DoExecute.
		/// </summary>
		private class OutputParameter : SoldeVikGPParameterBase {
			public OutputParameter(String name, String displayName) :
				base(name, displayName) {
				Domain = new GPFeatureClassDomainClass();
				DataType = new GPFeatureLayerTypeClass();
				GpValue = new DEFeatureClassClass();
				ParameterType = esriGPParameterType.esriGPParameterTypeDerived;
				Direction = esriGPParameterDirection.esriGPParameterDirectionOutput;
			}
		}
		#endregion
	}
}
