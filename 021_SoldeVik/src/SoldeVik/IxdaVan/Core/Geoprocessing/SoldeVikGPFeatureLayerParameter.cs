/*
 * Wraps a geoprocessing feature-layer parameter and answers questions about the dataset its
 * current value points to. The constructor sets a feature-class domain, a feature-layer data type
 * and an empty feature-layer value. FeatureClass and FeatureLayer accept only input parameters,
 * LayerName only output ones, and a mismatch throws NotSupportedException. The descriptive
 * properties share GetFeatureClass, which tries several ways to reach a data element and returns
 * null on failure, so each property returns a fallback instead of throwing. AddFilter,
 * RemoveFilter and IsSupported edit or query the geometry types held in the domain.
 */
namespace SoldeVik.IxdaVan.Core.Geoprocessing {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.CatalogUI;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geometry;
	using ESRI.ArcGIS.Geoprocessing;
	using SoldeVik.IxdaVan.Logging;
	using SoldeVik.IxdaVan.Core.Utilities;
	using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

    using System.Windows;

    /// <summary>Geoprocessing feature layer parameter custom control.</summary>
    public sealed class SoldeVikGPFeatureLayerParameter : SoldeVikGPParameterBase {
		/// <summary>Initializes a new instance of the <see cref="SoldeVikGPFeatureLayerParameter" /> class.</summary>
		public SoldeVikGPFeatureLayerParameter()
			: this(string.Empty, string.Empty) {
		}

        /// <summary>Initializes a new instance of the <see cref="SoldeVikGPFeatureLayerParameter" /> class.</summary>
        public SoldeVikGPFeatureLayerParameter(string name, string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) {
		}

        /// <summary>Initializes a new instance of the <see cref="SoldeVikGPFeatureLayerParameter" /> class.</summary>
        public SoldeVikGPFeatureLayerParameter(string name, string displayName, esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) {
		}

        /// <summary>Initializes a new instance of the <see cref="SoldeVikGPFeatureLayerParameter" /> class.</summary>
        public SoldeVikGPFeatureLayerParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
			: base(name, displayName) {
			// The domain must be an IGPFeatureClassDomain because AddFilter, RemoveFilter and
			// IsSupported cast it to that type; the value starts empty, so until one is assigned
			// the getters that test IsEmpty return their fallbacks.
			Domain = new GPFeatureClassDomainClass();
			DataType = new GPFeatureLayerTypeClass();
			GpValue = new GPFeatureLayerClass();
			ParameterType = type;
			Direction = direction;
		}

        /// <summary>
        /// Recomputed from the current GpValue on every read, so it follows any later change to the
        /// value.
        /// </summary>
        internal IFields Fields {
            get { return GpUtilities.GetFields(GpValue); }
        }

        #region Public Properties

        /// <summary>Gets feature layer opened from value.</summary>
        public IFeatureClass FeatureClass {
			get {
				// Throws NotSupportedException when this parameter is an output parameter.
				Check(esriGPParameterDirection.esriGPParameterDirectionInput);
				IGPValue gpValue = GpValue;
				// An empty value, or one that GpUtilities.Exists rejects, yields null before any
				// decoding is tried.
				if (gpValue.IsEmpty()) {
					return null;
				}
				if (!GpUtilities.Exists(gpValue)) {
					return null;
				}
				IFeatureClass featureClass;

				IQueryFilter queryFilter;
				// Three strategies are tried in order and the first that yields a feature class
				// wins: decode as a feature layer, open from the value's text, then decode as a
				// table view.
				if (XtGpUtilities.DecodeFeatureLayer(gpValue, out featureClass, out queryFilter)) {
					return featureClass;
				}
				if (XtGpUtilities.OpenFeatureClassFromString(gpValue.GetAsText(), out featureClass)) {
					// A true result from the text opener is still checked for null; a null here
					// falls through to the table-view attempt.
					if (featureClass != null) {
						return featureClass;
					}
				}
				ITable inputTable;
				XtGpUtilities.DecodeTableView(gpValue, out inputTable, out queryFilter);
				if (inputTable != null) {
					// The `as` cast returns null when the decoded table is not a feature class, so
					// a plain table ends as null rather than an exception.
					return inputTable as IFeatureClass;
				}
				return null;
			}
		}

        /// <summary>Gets feature layer from value.</summary>
        public IFeatureLayer FeatureLayer {
            get {
                Check(esriGPParameterDirection.esriGPParameterDirectionInput);
                // Input-only like FeatureClass; extraction from the value is left entirely to
                // XtGpUtilities.
                return XtGpUtilities.ExtractFeatureLayer(GpValue);
            }
        }

        /// <summary>Gets feature layer name.</summary>
        public string LayerName{
            get{
                // Unlike the input-only getters, this accepts only output parameters.
                Check(esriGPParameterDirection.esriGPParameterDirectionOutput);
                IDatasetName datasetName = GpUtilities.CreateFeatureClassName( GpValue.GetAsText()) as IDatasetName;
                // When the value's text does not produce an IDatasetName, the empty string is
                // returned instead of null.
                if ( datasetName == null ){
                    return string.Empty;
                }
                return datasetName.Name;
            }
        }

        /// <summary>Gets a value indicating whether this instance has m.</summary>
        public bool HasM {
            get {
                IDEFeatureClass featureClass = GetFeatureClass();
                // False both when the class has no M values and when no feature class could be
                // resolved; HasZ, HasOID and HasSpatialIndex follow the same rule.
                return featureClass != null && featureClass.HasM;
            }
        }

        /// <summary>Gets a value indicating whether this instance has z.</summary>
        public bool HasZ {
            get {
                IDEFeatureClass featureClass = GetFeatureClass();
                return featureClass != null && featureClass.HasZ;
            }
        }

        /// <summary>Gets a value indicating whether this instance has OID.</summary>
        public bool HasOID {
            get {
                // The OID flag lives on IDETable, so the resolved feature class is cast to that
                // interface before it is read.
                IDETable table = GetFeatureClass() as IDETable;
                return table != null && table.HasOID;
            }
        }

        /// <summary>Gets a value indicating whether this instance has spatial index.</summary>
        public bool HasSpatialIndex {
            get {
                IDEFeatureClass featureClass = GetFeatureClass();
                return featureClass != null && featureClass.HasSpatialIndex;
            }
        }

        /// <summary>Gets the type of the shape.</summary>
        public esriGeometryType ShapeType {
            get {
                IDEFeatureClass featureClass = GetFeatureClass();
                if (featureClass == null) {
                    // esriGeometryNull marks a value that could not be resolved to a feature
                    // class.
                    return esriGeometryType.esriGeometryNull;
                }
                return featureClass.ShapeType;
            }
        }

        /// <summary>Gets the type of the feature.</summary>
        public esriFeatureType FeatureType {
            get {
                IDEFeatureClass featureClass = GetFeatureClass();
                if (featureClass == null) {
                    // The fallback is the simple feature type, so callers cannot tell an
                    // unresolved value from a simple feature class.
                    return esriFeatureType.esriFTSimple;
                }
                return featureClass.FeatureType;
            }
        }

        /// <summary>Gets the name of the OID field.</summary>
        public string OIDFieldName {
            get {
                IDETable table = GetFeatureClass() as IDETable;
                // Null, not an empty string, when no data element is resolved; ShapeFieldName
                // behaves the same way.
                return table == null ? null : table.OIDFieldName;
            }
        }

        /// <summary>Gets the name of the shape field.</summary>
        public string ShapeFieldName {
            get {
                IDEFeatureClass featureClass = GetFeatureClass();
                return featureClass == null ? null : featureClass.ShapeFieldName;
            }
        }

        /// <summary>Gets the name of the area field.</summary>
        public string AreaFieldName {
            get {
                // Only a data element that implements IDEGdbFeatureClass supplies an area field
                // name; any other element gives null, and so does LengthFieldName.
                IDEGdbFeatureClass featureClass = GetFeatureClass() as IDEGdbFeatureClass;
                return featureClass == null ? null : featureClass.AreaFieldName;
            }
        }

        /// <summary>Gets the name of the length field.</summary>
        public string LengthFieldName {
            get {
                IDEGdbFeatureClass featureClass = GetFeatureClass() as IDEGdbFeatureClass;
                return featureClass == null ? null : featureClass.LengthFieldName;
            }
        }

        /// <summary>Gets the extent.</summary>
        public IEnvelope Extent {
            get {
                esriGPExtentEnum extentEnum;
                // The extent kind returned alongside the envelope is discarded.
                return GpUtilities.GetExtent(GpValue, out extentEnum); 
            }
        }

        /// <summary>Gets the spatial reference.</summary>
        public ISpatialReference SpatialReference {
            get {
                IGPValue gpValue = GpValue;
                try {
                    // First the value itself is treated as a geo dataset element; otherwise its
                    // text is looked up as a map layer name.
                    if (!gpValue.IsEmpty()) {
                        IDEGeoDataset geoDataset;
                        if ((geoDataset = gpValue as IDEGeoDataset) != null) {
                            return geoDataset.SpatialReference;
                        }
                        string name = gpValue.GetAsText();
                        ILayer layer;
                        if ((geoDataset = GpUtilities.FindMapLayer2(name, out layer) as IDEGeoDataset) != null) {
                            return geoDataset.SpatialReference;
                        }
                    }
                }
                catch {
                }
                return null;
            }
        }

        internal IGPFieldInfo FieldInfo {
            get {
                IGPValue gpValue = GpValue;
                try {
                    // Same lookup chain as SpatialReference with a third step: the text is also
                    // looked up as a standalone map table.
                    if (!gpValue.IsEmpty()) {
                        IGPTableView gpTableView;
                        if ((gpTableView = gpValue as IGPTableView) != null) {
                            return gpTableView.FieldInfo;
                        }
                        string name = gpValue.GetAsText();
                        ILayer layer;
                        if ((gpTableView = GpUtilities.FindMapLayer2(name, out layer) as IGPTableView) != null) {
                            return gpTableView.FieldInfo;
                        }
                        ITable table;
                        if ((gpTableView = GpUtilities.FindMapTable2(name, out table)) != null) {
                            return gpTableView.FieldInfo;
                        }
                    }
                }
                catch {
                }
                return null;
            }
        }

        #endregion Public Properties

        /// <summary>Adds a filter.</summary>
        public void AddFilter(esriGeometryType type) {
			((IGPFeatureClassDomain)Domain).AddType(type);
		}

        /// <summary>Removes a filter.</summary>
        public void RemoveFilter(esriGeometryType type) {
			((IGPFeatureClassDomain)Domain).DeleteType(type);
		}

        /// <summary>Determines whether the specified type is supported.</summary>
        public bool IsSupported(esriGeometryType type) {
			IGPFeatureClassDomain gpFeatureClassDomain = (IGPFeatureClassDomain)Domain;
			// Returns true on the first domain type that GpUtilities.HasType matches; an empty
			// domain always gives false.
			for (int i = 0; i < gpFeatureClassDomain.Count; i++) {
				if (IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities.HasType(gpFeatureClassDomain.get_Type(i), type)) {
					return true;
				}
			}
			return false;
		}

        private void Check(esriGPParameterDirection direction){
            // Compares the parameter's own Direction with the direction the calling getter
            // requires.
            if (Direction != direction){
                throw new NotSupportedException(Properties.Resources.MessageInputOnlySupportedDirection);
            }
        }

        /// <summary>Gets the feature class from layer/dataset.</summary>
        private IDEFeatureClass GetFeatureClass(){
            IGPValue gpValue = GpValue;
            try {
                // Resolution order is the decoded data element table, then the value as a table
                // view, then as a feature layer, then the text as a map layer name, then the value
                // itself.
                if (!gpValue.IsEmpty()) {
                    IDETable table = GpUtilities.DecodeDETable(gpValue);
                    if (table != null) {
                        // Each step returns as soon as its lookup succeeds, even when the cast to
                        // IDEFeatureClass yields null; a decoded non-feature table therefore gives
                        // null without trying the later steps.
                        return table as IDEFeatureClass;
                    }
                    IGPTableView gpTableView;
                    if ((gpTableView = gpValue as IGPTableView) != null) {
                        return gpTableView.DETable as IDEFeatureClass;
                    }
                    IGPFeatureLayer gpFeatureLayer;
                    if ((gpFeatureLayer = gpValue as IGPFeatureLayer) != null) {
                        return gpFeatureLayer.DEFeatureClass;
                    }
                    string name = gpValue.GetAsText();
                    ILayer layer;
                    if ((gpTableView = GpUtilities.FindMapLayer2(name, out layer) as IGPTableView) != null) {
                        return gpTableView.DETable as IDEFeatureClass;
                    }
                    return gpValue as IDEFeatureClass;
                }
            }
            catch {
            }
            return null;
        }
    }
}
