/*
 * Holds the settings for importing a KML file into a geodatabase output, raising PropertyChanged
 * from many setters so a bound view can follow edits. Setters ignore a value equal to the current
 * one, so repeated assignment raises nothing. Setting OutputStorage derives OutputWorkspace and
 * TableType, and setting OutputDatasetBasename derives one dataset name per geometry kind.
 * InitFromConfig seeds values from the shared configuration, overwriting whatever was set before
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using IxdaVan;

namespace BriteTra.Executors.Kml.ImportFromKml
{
	public class KmlImportOptions : INotifyPropertyChanged
	{
		/// <summary>
		/// These strings are what listeners receive in PropertyChangedEventArgs; several differ
		/// from the property they belong to, e.g. CommonAttributes reports "KeptAttributes" and
		/// OutputLayer reports "OutputLayerFilename".
		/// </summary>
		public const string InputFilenamePropertyName = "InputFilename";
		public const string TableTypePropertyName = "TableType";
		public const string OutputStoragePropertyName = "OutputStorage";
		public const string OutputDatasetBasenamePropertyName = "OutputDatasetBasename";
		public const string OutputWorkspacePropertyName = "OutputWorkspace";
		public const string OutputLayerFilenameNamePropertyName = "OutputLayerFilename";
		public const string AddToCurrentMapPropertyName = "AddToCurrentMap";
		public const string CreateSpatialIndexPropertyName = "CreateSpatialIndex";
		public const string KeptAttributesPropertyName = "KeptAttributes";
		public const string KeepZCoordinatePropertyName = "KeepZCoordinate";
		public const string WithinDataframePropertyName = "WithinDataframe";
		public const string ImportVisibleFeaturesOnlyPropertyName = "ImportVisibleFeaturesOnly";

		private string _inputFilename;
		private GxTableType _tableType;
		private IDataset _outputStorage;
		private string _outputDatasetBasename;
		private IWorkspace _outputWorkspace;
		private string _outputLayerFilename;
		private bool _addToCurrentMap;
		private bool _createSpatialIndex;
		private IReadOnlyList<AttributeField> _commonAttributes;
		private bool _keepZCoordinate;
		private bool _withinDataframe;
		private bool _importVisiblePlacemarksOnly;

		public event PropertyChangedEventHandler PropertyChanged;

		 public string InputFileName
		{
			get { return _inputFilename; }
			set
			{
				// Paths compare ignoring case, so assigning "C:\A.KML" over "c:\a.kml" keeps the
				// old casing and raises no event.
				if (string.Equals(_inputFilename, value, StringComparison.InvariantCultureIgnoreCase))
				{
					return;
				}
				_inputFilename = value;
				NotifyPropertyChanged(InputFilenamePropertyName);
			}
		}

		public GxTableType TableType
		{
			get { return _tableType; }
			set
			{
				if (_tableType == value)
				{
					return;
				}
				_tableType = value;
				NotifyPropertyChanged(TableTypePropertyName);
			}
		}

		public IDataset OutputStorage
		{
			get { return _outputStorage; }
			set
			{
				// Equality is by dataset type, workspace and name, so a different object for the
				// same dataset leaves everything untouched.
				if (DatasetsAreEqual(_outputStorage, value))
				{
					return;
				}
				_outputStorage = value;
				// A workspace can itself be chosen as storage; any other dataset contributes the
				// workspace that contains it.
				var workspace = value as IWorkspace ?? value.Workspace;
				OutputWorkspace = workspace;
				// No event is raised for OutputStorage itself; listeners only see the TableType
				// notification, and only when the detected type differs.
				TableType = TableUtils.DetectGxTableType(value);
			}
		}

		public IWorkspace OutputWorkspace
		{
			get { return _outputWorkspace; }
			// Only OutputStorage sets this, and no change event is raised.
			private set
			{
				if (WorkspaceExtensions.Equals(_outputWorkspace, value))
				{
					return;
				}
				_outputWorkspace = value;
			}
		}
		public string OutputDatasetBasename
		{
			get { return _outputDatasetBasename; }
			set
			{
				// Unlike the path properties, this comparison is case-sensitive, so "roads" after
				// "Roads" regenerates all derived names.
				if (string.Equals(_outputDatasetBasename, value))
				{
					return;
				}
				_outputDatasetBasename = value;
				// For "Roads" this gives "Roads", "Roads_Point", "Roads_Polyline" and
				// "Roads_Polygon"; a null base yields null and "_Point", "_Polyline", "_Polygon".
				DatasetName = value;
				PointDatasetName = $"{value}_Point";
				PolylineDatasetName = $"{value}_Polyline";
				PolygonDatasetName = $"{value}_Polygon";
			}
		}

		public string DatasetName { get; private set; }

		public string PointDatasetName { get; private set; }

		public string PolylineDatasetName { get; private set; }

		public string PolygonDatasetName { get; private set; }
		public string OutputLayer
		{
			get { return _outputLayerFilename; }
			set
			{
				if (string.Equals(_outputLayerFilename, value, StringComparison.InvariantCultureIgnoreCase))
				{
					return;
				}
				_outputLayerFilename = value;
				NotifyPropertyChanged(OutputLayerFilenameNamePropertyName);
			}
		}

		public bool AddToCurrentMap
		{
			get { return _addToCurrentMap; }
			set
			{
				if (_addToCurrentMap == value)
				{
					return;
				}
				_addToCurrentMap = value;
				NotifyPropertyChanged(AddToCurrentMapPropertyName);
			}
		}

		public bool CreateSpatialIndex
		{
			get { return _createSpatialIndex; }
			set
			{
				if (_createSpatialIndex == value)
				{
					return;
				}
				_createSpatialIndex = value;
				NotifyPropertyChanged(CreateSpatialIndexPropertyName);
			}
		}

		public IReadOnlyList<AttributeField> CommonAttributes
		{
			get { return _commonAttributes; }
			set
			{
				// There is no equality check here, so every assignment raises the event, even with
				// the same list.
				_commonAttributes = value;
				NotifyPropertyChanged(KeptAttributesPropertyName);
			}
		}

		public IDictionary<string, List<AttributeField>> SplittedAttributes { get; set; }

		public bool SplitByFolders { get; set; }

		public bool KeepZCoordinate
		{
			get { return _keepZCoordinate; }
			set
			{
				if (_keepZCoordinate == value)
				{
					return;
				}
				_keepZCoordinate = value;
				NotifyPropertyChanged(KeepZCoordinatePropertyName);
			}
		}

		public bool WithinDataframe
		{
			get { return _withinDataframe; }
			set
			{
				if (_withinDataframe == value)
				{
					return;
				}
				_withinDataframe = value;
				NotifyPropertyChanged(WithinDataframePropertyName);
			}
		}

		public bool ImportVisiblePlacemarksOnly
		{
			get { return _importVisiblePlacemarksOnly; }
			set
			{
				if (_importVisiblePlacemarksOnly == value)
				{
					return;
				}
				_importVisiblePlacemarksOnly = value;
				NotifyPropertyChanged(ImportVisibleFeaturesOnlyPropertyName);
			}
		}

		public IGeometry DataFrame { get; set; }

		public void InitFromConfig()
		{
			// This sets TableType without touching OutputStorage, so the type can differ from what
			// the storage would detect until storage is assigned.
			TableType = Configs.Instance.ImportDataFromKML.OutputStorageType;
			AddToCurrentMap = Configs.Instance.ImportDataFromKML.AddToMap;
			CreateSpatialIndex = Configs.Instance.ImportDataFromKML.CreateSpatialIndex;
			var name = AttributeField.NameField;
			var description = AttributeField.DescriptionField;
			// The config flags only mark whether name and description are kept; the resulting list
			// holds both entries either way.
			name.IsKept = Configs.Instance.ImportDataFromKML.KeepName;
			description.IsKept = Configs.Instance.ImportDataFromKML.KeepDescription;
			CommonAttributes = new List<AttributeField>
			{
				name,
				description
			};
			KeepZCoordinate = Configs.Instance.ImportDataFromKML.IncludeZCoordinate;
			WithinDataframe = Configs.Instance.ImportDataFromKML.ImportWithinDataframe;
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			// With no subscribers the invocation is skipped.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Two nulls count as equal and one null as unequal; otherwise both datasets must share a
		/// type, equal workspaces and a name matching ignoring case, so "Roads" and "ROADS" of the
		/// same type in one workspace are equal.
		/// </summary>
		private static bool DatasetsAreEqual(IDataset dataset1, IDataset dataset2)
		{
			if (dataset1 == null && dataset2 == null)
			{
				return true;
			}
			if (dataset1 == null || dataset2 == null)
			{
				return false;
			}
			var ws1 = dataset1 as IWorkspace ?? dataset1.Workspace;
			var ws2 = dataset2 as IWorkspace ?? dataset2.Workspace;
			if (dataset1.Type != dataset2.Type)
			{
				return false;
			}
			if (WorkspaceExtensions.Equals(ws1, ws2))
			{
				return string.Equals(dataset1.Name, dataset2.Name, StringComparison.InvariantCultureIgnoreCase);
			}
			return false;
		}
	}
}
