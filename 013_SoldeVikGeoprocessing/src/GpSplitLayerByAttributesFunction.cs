using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Utils.Logging;
using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using BriteTra.Executors;

namespace SoldeVik.Geoprocessing {
	public sealed class GpSplitLayerByAttributesFunction : SoldeVikGPFunctionBase {
		private readonly char[] _invalidPathCharacters = Path.GetInvalidFileNameChars();

		private SoldeVikGPFeatureLayerParameter _inputLayerParameter;
		private SoldeVikGPFieldsListParameter _splitFieldsParameter;
		private SoldeVikGPWorkspaceParameter _outputWorkspaceParameter;
		private SoldeVikGPStringParameter _outputLayerParameter;
		private SoldeVikGPBooleanParameter _fieldValueAppendParameter;

		#region IGPFunction Members

		public override string Name {
			get { return "SplitLayerByFields"; }
		}

		public override string DisplayName {
			get { return Resources.TitleGPSplitLayerByFields; }
		}

		public override string Category {
			get { return Resources.CategoryGeneral; }
		}

		public override int HelpContext {
			get { return 31000; }
		}

		#endregion

		protected override IList<SoldeVikGPParameterBase> GetParameters() {
			this._inputLayerParameter = new SoldeVikGPFeatureLayerParameter("Input_Layer", Resources.DescSplitLayerByFieldsInputLayer);
			this._inputLayerParameter.AddFilter(esriGeometryType.esriGeometryPoint);
			this._inputLayerParameter.AddFilter(esriGeometryType.esriGeometryPolyline);
			this._inputLayerParameter.AddFilter(esriGeometryType.esriGeometryPolygon);

			this._splitFieldsParameter = new SoldeVikGPFieldsListParameter("Fields_To_Split_By", Resources.DescSplitLayerByFieldsFieldToSplit);
			this._splitFieldsParameter.AddDependency(this._inputLayerParameter);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeString);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeDouble);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeOID);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeInteger);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeDate);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeGlobalID);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeGUID);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeSingle);
			this._splitFieldsParameter.AddFilter(esriFieldType.esriFieldTypeSmallInteger);

			this._outputLayerParameter = new SoldeVikGPStringParameter("Output_Layer_Name", Resources.DescSplitLayerByFieldsOutputName);
			this._outputWorkspaceParameter = new SoldeVikGPWorkspaceParameter("Output_Workspace", Resources.DescSplitLayerByFieldsOutputWorkspace) { Direction = esriGPParameterDirection.esriGPParameterDirectionInput };
			this._outputWorkspaceParameter.AddWorkspaceTypeFilter(esriWorkspaceType.esriFileSystemWorkspace);
			this._outputWorkspaceParameter.AddWorkspaceTypeFilter(esriWorkspaceType.esriLocalDatabaseWorkspace);
			this._outputWorkspaceParameter.AddWorkspaceTypeFilter(esriWorkspaceType.esriRemoteDatabaseWorkspace);
			this._outputWorkspaceParameter.AddDatasetTypeFilter(esriDatasetType.esriDTFeatureDataset);

			this._fieldValueAppendParameter = new SoldeVikGPBooleanParameter("Append_Field_Values", Resources.DescSplitLayerByFieldsValueAppend, false, esriGPParameterType.esriGPParameterTypeOptional) { Enabled = false };

			return new List<SoldeVikGPParameterBase> {
				this._inputLayerParameter,
				this._splitFieldsParameter,
				this._outputLayerParameter,
				this._outputWorkspaceParameter,
				this._fieldValueAppendParameter
			};
		}

		public override void UpdateParameters(IArray paramvalues, IGPEnvironmentManager pEnvMgr) {
			base.UpdateParameters(paramvalues, pEnvMgr);

			IGPParameter fieldsGP = this._splitFieldsParameter.UnpackParameter(paramvalues);
			IGPParameter appendGP = this._fieldValueAppendParameter.UnpackParameter(paramvalues);

			IGPMultiValue gpValue = _gpUtilities.UnpackGPValue(fieldsGP) as IGPMultiValue;
			((IGPParameterEdit)appendGP).Enabled = gpValue.Count == 1;
			if (gpValue.Count == 1) {
				return;
			}

			IGPBoolean gpBoolean = _gpUtilities.UnpackGPValue(appendGP) as IGPBoolean;
			// The value is reset to false while more than one field is being split.
			// Append Values checkbox is only enabled while only one split field is selected - else disabled
			// to prevent processing fields values without append since that will result in bad field naming,
			// could not find a better way how to handle or show this in the gp tool dialog.
			gpBoolean.Value = false;
		}

		public override void UpdateMessages(IArray paramvalues, IGPEnvironmentManager pEnvMgr, IGPMessages messages) {
			base.UpdateMessages(paramvalues, pEnvMgr, messages);

			IGPValue variant = this._outputLayerParameter.UnpackValue(paramvalues);
			String value = variant.GetAsText();
			if (value.IndexOfAny(_invalidPathCharacters) >= 0) {
				messages.ReplaceError(this._outputLayerParameter.Index, 0, Resources.SplitLayerByFieldsLayerNameValueError);
			}
		}

		public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message) {
			SplitLayerByAttributesExecutor executor = new SplitLayerByAttributesExecutor();

			IFeatureLayer inputLayer = this._inputLayerParameter.FeatureLayer as IFeatureLayer;
			if (inputLayer != null) {
				executor.InputLayer = inputLayer;
				Boolean isSelected = inputLayer is IFeatureSelection && (((IFeatureSelection)inputLayer).SelectionSet.Count > 0);
				executor.InputLayerUseSelectedFeatures = isSelected;
			} else {
				executor.InputFeatureClass = this._inputLayerParameter.FeatureClass;
			}

			executor.OutputLayerName = this._outputLayerParameter.Value;
			executor.OutputStorage = this._outputWorkspaceParameter.Workspace;

			executor.FieldsToSplit = this._splitFieldsParameter.SelectedFields;
			// Always make sure there will be a unique name - else the executor will fail on unique classnames in output.
			if (executor.FieldsToSplit.Count == 1) {
				// The optional parameter applies to a single split field only
				executor.AppendFieldValues = this._fieldValueAppendParameter.Value;
				executor.AppendOrderNumbers = !this._fieldValueAppendParameter.Value;
			} else {
				// Field values are never appended when processing multiple fields - need to use sequence number.
				executor.AppendFieldValues = false;
				executor.AppendOrderNumbers = true;
			}

			try {
				ICollection<IFeatureClass> result = executor.Execute(trackCancel);

				if (_gpUtilities.InApplication() && ((IGeoProcessorSettings)envMgr).AddOutputsToMap && _gpUtilities.CanAddToMap()) {
					IGPUtilities2 utilities2 = _gpUtilities;
					foreach(IFeatureClass fc in result) {
						if (trackCancel != null && !trackCancel.Continue()) {
							throw new OperationCanceledException();
						}

						IGPValue value = utilities2.MakeGPValueFromObject(fc);
						_gpUtilities.AddToMap(value, fc.AliasName ?? ((IDataset)fc).Name, false, null);
					}
				}
#region Common
			} catch (OperationCanceledException) {
				message.AddAbort(Resources.TextUserCancelled);
			} catch (Exception e) {
#if DEBUG
				Logger.Error(e);
#endif
				message.AddError(0, String.Format(Resources.TextSplitLayerByFieldsError, e.Message));
			}
#endregion
		}
	}
}
