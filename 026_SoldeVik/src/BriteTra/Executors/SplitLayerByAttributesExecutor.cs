/*
 * Splits the features of one input layer or feature class into new feature classes, one per
 * composite key built from the values of the chosen split fields. Execute validates the settings
 * and counts the input rows for progress. It then walks the features, builds each feature's key
 * and creates an output class the first time that key appears, then copies the feature into that
 * class inside its own edit session. Each output class clones the input schema and spatial
 * reference and goes into the workspace or feature dataset given as OutputStorage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using BriteTra.Resources;
using ac;

namespace BriteTra.Executors
{
	public class SplitLayerByAttributesExecutor
	{
		/// <summary>
		/// The two properties keep these in step: assigning a layer replaces the class with the
		/// layer's own class, while assigning a different class drops the layer so that features
		/// are read straight from the class.
		/// </summary>
		private IFeatureLayer m_InputFeatureLayer;
		private IFeatureClass m_InputFeatureClass;

		public bool CreateSpatialIndex { get; set; }

		public IFeatureClass InputFeatureClass
		{
			get
			{
				return m_InputFeatureClass;
			}
			set
			{
				if (m_InputFeatureClass != value)
				{
					m_InputFeatureClass = value;
					m_InputFeatureLayer = null;
				}
			}
		}

		public IFeatureLayer InputLayer
		{
			get
			{
				return m_InputFeatureLayer;
			}
			set
			{
				m_InputFeatureLayer = value;
				// A null layer throws here, because its FeatureClass is read at once.
				m_InputFeatureClass = m_InputFeatureLayer.FeatureClass;
			}
		}

		/// <summary>
		/// Only used when InputLayer is set, where it picks both the count and the features that
		/// are iterated.
		/// </summary>
		public bool InputLayerUseSelectedFeatures { get; set; }

		public string OutputLayerName { get; set; }

		/// <summary>
		/// Must be an IWorkspace or IFeatureDataset; ValidateParameters rejects anything else.
		/// </summary>
		public object OutputStorage { get; set; }

		public List<string> FieldsToSplit { get; set; }

		/// <summary>
		/// Only applies when exactly one split field is given.
		/// </summary>
		public bool AppendFieldValues { get; set; }

		public bool AppendOrderNumbers { get; set; }

		/// <summary>
		/// The helper is disposed after the run; any failure, including the
		/// OperationCanceledException raised on cancel, is logged and rethrown.
		/// </summary>
		public ICollection<IFeatureClass> Execute(ITrackCancel trackCancel = null)
		{
			try
			{
				using (var trackCancelHelper = new TrackCancelHelper(trackCancel))
				{
					return Execute(trackCancelHelper);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw;
			}
		}

		private ICollection<IFeatureClass> Execute(TrackCancelHelper trackCancelHelper)
		{
			trackCancelHelper.Message = Resource.Executor_ValidatingParameters;
			ValidateParameters();

			double count;
			if (InputLayer != null)
			{
				int noSelectionCount, selectionCount;
				TableUtils.GetRowsCount((IAttributeTable)InputLayer, out selectionCount, out noSelectionCount);
				// The flag chooses the count that matches the features LayerUtils returns below,
				// so progress reaches its maximum.
				count = InputLayerUseSelectedFeatures ? selectionCount : noSelectionCount;
			}
			else
				count = InputFeatureClass.FeatureCount(new QueryFilter());
			trackCancelHelper.MinRange = 0;
			trackCancelHelper.MaxRange = (int)count;
			trackCancelHelper.StepValue = 1;
			trackCancelHelper.Message = Resource.SplitLayerByAttributesExecutor_Message0;
			var fieldIndexes = GetFieldsIndexes();

			var outFeatureClasses = new Dictionary<CompositeIndex<object>, IFeatureClass>();

			if (trackCancelHelper.CancellationPending)
				throw new OperationCanceledException();


			// A feature dataset is resolved to its workspace, because edit sessions run on the
			// workspace.
			var featureWorkspace = OutputStorage as IWorkspace ??
								   ((IFeatureDataset)OutputStorage).Workspace;
			// Start a new edit operation (required editing the new feature-classes):
			var edit = new Editing(featureWorkspace);
			double processedFeatureCount = 0;
			// Counts only the outputs that received a numeric suffix.
			int fIdx = 0;
			foreach (var feature in InputLayer != null
										? LayerUtils.GetFeatures(InputLayer,
																	  useSelectionIfPossible:
																		  InputLayerUseSelectedFeatures)
										: FeatureClassUtils.GetFeatures(InputFeatureClass))
			{
				if (trackCancelHelper.CancellationPending)
					throw new OperationCanceledException();

				var outputLyrCIdx = GetCompositeIndexForFields(feature, fieldIndexes);
				IFeatureClass outClass;
				if (!outFeatureClasses.TryGetValue(outputLyrCIdx, out outClass))
				{
					var orderPart = string.Empty;
					var suffixPart = string.Empty;
					// Example with OutputLayerName "Roads" and one field whose value is "Main
					// St.": the name is "Roads_Main_St_" and the alias is "Roads_Main St.". If
					// AppendOrderNumbers is also set and fIdx is 0, the name is
					// "Roads_Main_St__0". A null value, or several fields, leaves the suffix
					// empty, so the number alone is used, giving "Roads_0".
					if (AppendFieldValues && fieldIndexes.Count == 1)
					{
						var valueObj = outputLyrCIdx[0];
						if (!Convert.IsDBNull(valueObj) && valueObj != null)
						{
							suffixPart += GetPartForFieldValue(valueObj,
															   feature.Fields.Field[fieldIndexes[0]]);
							orderPart = Convert.ToString(valueObj);
						}
					}
					if (AppendOrderNumbers || suffixPart.Length == 0)
					{
						if (suffixPart.Length == 0)
						{
							suffixPart += fIdx;
							orderPart += fIdx;
						}
						else
						{
							suffixPart += "_" + fIdx;
							orderPart += "_" + fIdx;
						}
						fIdx++;
					}
					var outputName = OutputLayerName + '_' + suffixPart;
					var outputAlias = OutputLayerName + '_' + orderPart;
					outClass = CreateNewFeatureClass(outputName, outputAlias);
					outFeatureClasses.Add(outputLyrCIdx, outClass);
				}

				// Each feature gets its own edit start and stop. A failed copy is logged and its
				// edit is stopped as aborted, then the loop moves on and still counts that feature
				// as processed.
				bool aborted = false;
				edit.Start();
				try
				{
					FeatureClassUtils.SmartAddFeature(outClass, feature);
				}
				catch (Exception err)
				{
					aborted = true;
					Logger.Error(err, "Cannot copy features from the source class");
				}
				finally
				{
					edit.Stop(aborted);
				}

				processedFeatureCount++;

				trackCancelHelper.Message = string.Format(Resource.SplitLayerByAttributesExecutor_Message1,
														  processedFeatureCount, count);
				trackCancelHelper.Step();
			}

			if (trackCancelHelper.CancellationPending)
				throw new OperationCanceledException();

			return outFeatureClasses.Values.ToList();
		}

		private IFeatureClass CreateNewFeatureClass(string name, string alias)
		{
			// The layer's spatial reference is preferred; the class's is used when there is no
			// layer or the layer gives null.
			var spatialReference = GetSpatialReference(InputLayer as IGeoDataset) ??
								   GetSpatialReference(InputFeatureClass as IGeoDataset);
			// The cloned field set means the output schema does not share the input's Fields
			// object.
			var fields = ((IClone)m_InputFeatureClass.Fields).Clone() as IFields;

			var fClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, name,
								 spatialReference, m_InputFeatureClass.FeatureType,
								 m_InputFeatureClass.ShapeType, fields);
			// Failing to set the alias is only logged, and the class is still returned.
			if (!String.IsNullOrEmpty(alias))
			{
				try
				{
					var classEditor = fClass as IClassSchemaEdit;
					if (classEditor != null)
						classEditor.AlterAliasName(alias);
				}
				catch (Exception e)
				{
					Logger.Error(e, "Cannot alter alias name of an output class");
				}

			}

			// The index is built only for shapefile outputs.
			if (CreateSpatialIndex && TableUtils.IsShapefileDataset((IDataset)fClass))
				FeatureClassUtils.CreateSpatialIndex(fClass);

			return fClass;
		}

		private List<int> GetFieldsIndexes()
		{
			var result = new List<int>(FieldsToSplit.Count);
			foreach (var name in FieldsToSplit)
				result.Add(m_InputFeatureClass.FindField(name));
			return result;
		}

		private static string GetPartForFieldValue(object value, IField field)
		{
			string result = String.Empty;
			switch (field.Type)
			{
				case esriFieldType.esriFieldTypeDate:
					result = Convert.ToString(value);
					break;
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
					result = Convert.ToString(value);
					break;
				case esriFieldType.esriFieldTypeGUID:
				case esriFieldType.esriFieldTypeGlobalID:
					// GUID values are taken as a string or from a UID's Value; any other object
					// gives an empty string.
					result = value as string ??
							 (value is UID ?
							  Convert.ToString(((UID)value).Value) :
							  result);
					break;
				case esriFieldType.esriFieldTypeSmallInteger:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeOID:
					// Returns without the character replacement below, so a minus sign stays.
					return Convert.ToString(value);
				case esriFieldType.esriFieldTypeString:
					result = Convert.ToString(value);
					break;
				default:
					break;
			}
			// Every character that is not a letter or digit becomes an underscore, so "3.5"
			// becomes "3_5". Unhandled field types yield an empty string, which makes Execute fall
			// back to an order number.
			result = new string(result.Select(ch => char.IsLetterOrDigit(ch) ? ch : '_').ToArray());
			return result;
		}

		private void ValidateParameters()
		{
			// Checking only the class covers layer input as well, because the layer setter fills
			// it.
			if (InputFeatureClass == null)
				throw new RequiredParameterNullException("InputFeatureClass");
			if (OutputStorage == null)
				throw new RequiredParameterNullException("OutputStorage");
			if (!((OutputStorage is IWorkspace) || (OutputStorage is IFeatureDataset)))
				throw new InvalidRequiredParameterException("OutputStorage");
			if (OutputLayerName == null)
				throw new RequiredParameterNullException("OutputLayerName");
			if (OutputLayerName.Length == 0)
				throw new InvalidRequiredParameterException("OutputLayerName");
		}

		private static ISpatialReference GetSpatialReference(IGeoDataset dataset)
		{
			if (dataset == null)
				return null;
			ISpatialReference result;
			try
			{
				result = dataset.SpatialReference;
			}
			catch (NotImplementedException e)
			{
				Logger.Error(e, "Cannot obtain a spatial reference from desired input layer");
				result = null;
			}
			return result;
		}

		private static CompositeIndex<object> GetCompositeIndexForFields(IFeature feature,
																  IList<int> fieldsIndexes)
		{
			var result = new CompositeIndex<object>(fieldsIndexes.Count);
			for (int i = 0; i < fieldsIndexes.Count; i++)
				result[i] = feature.Value[fieldsIndexes[i]];
			// The hash is refreshed after every slot is filled, because Execute then uses the key
			// for dictionary lookup.
			result.UpdateHashCode();
			return result;
		}
	}
}
