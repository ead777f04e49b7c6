/*
 * Adapts a geoprocessing feature-class parameter to the Xt data-source and attribute-table
 * interfaces. Most members read the wrapped SoldeVikGPFeatureClassParameter and wrap any
 * ArcObjects result through the XtAoFactory singleton, returning null when the underlying object
 * is null. Behaviour splits on Direction: input members describe the bound feature class, while
 * other directions read the feature schema that the constructor installs for output. Members about
 * selected objects report that no selection is available.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;

#endregion


namespace SoldeVik.IxdaVan.Core
{
    public class XtFeatureClassParameter:XtBaseParameter<SoldeVikGPFeatureClassParameter>,
        IXtAttributeTableParameter
    {
        #region Fields

        private bool _useSelectedObjects;

        #endregion


        #region ctors

        public XtFeatureClassParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            // An output parameter gets no domain and a GPFeatureSchema with CloneDependency and
            // GenerateOutputCatalogPath set; DataSourceType later reads the feature and geometry
            // types from this schema.
            if (paramDirection == XtParameterDirection.Output)
            {
                GpParameter.Domain = null;
                GpParameterEdit.Schema = new GPFeatureSchemaClass
                                         {
                                             CloneDependency = true,
                                             GenerateOutputCatalogPath = true
                                         };
            }
        }

        #endregion


        #region IXtParameter members

        /// <summary>
        /// Both properties cast with as, so each is null when the underlying object lacks that
        /// interface.
        /// </summary>
        public IGPParameterEdit3 GpParameterEdit { get { return GpParameter.GpParameter as IGPParameterEdit3; } }
        public IGPParameter3 GpParameter3 { get { return GpParameter.GpParameter as IGPParameter3; } }
        #endregion

        #region  IXtDataSourceParameter Members

        public XtGeometryType SupportedGeometryTypes
        {
            set
            {
                foreach (var geomType in (XtGeometryType[])Enum.GetValues(typeof(XtGeometryType)))
                {
                    // Zero is skipped, and HasFlag matches every member whose bits all lie in
                    // value, so a value made of two single-bit flags adds two filters, and a
                    // composite member fully covered by value adds its own filter as well.
                    if (geomType == 0 || !value.HasFlag(geomType))
                        continue;

                    GpParameter.AddFilter(XtGeometryUtils.ToEsriGeometryType(geomType));
                }
            }
        }

        public bool IsInFeatureDataset
        {
            get { return GpParameter.IsInFeatureDataset; }
        }

        public IXtFeatureDataset FeatureDataset
        {
            get
            {
                var fd = GpParameter.FeatureDataset;
                return fd != null ? XtAoFactory.Instance.ConstructXtFeatureDataset(fd) : null;
            }
        }

        public IXtWorkspace Workspace
        {
            get
            {
                var ws = GpParameter.Workspace;
                return ws != null ? XtAoFactory.Instance.ConstructXtWorkspace(ws) : null;
            }
        }
        #endregion

        #region  IXtAttributeTableParameter Members

        public IXtTable Table
        {
            get
            {
                // The feature class is viewed as an ITable, and a null result gives null.
                var t = GpParameter.FeatureClass as ITable;
                return t != null ? XtAoFactory.Instance.ConstructXtTable(t) : null;
            }
        }
        #endregion

        #region IXtDataSourceParameter members
        public string DataSourcePath
        {
            get { return ValueAsText; }
            set
            {
                // The change notification is raised on every set, even when the path is unchanged.
                ValueAsText = value;
                OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
            }
        }

        public bool HasSelectedObjects
        {
            // HasSelectedObjects, CanUseSelectedObjects and both counts return constants, whatever
            // UseSelectedObjects holds.
            get { return false; }
        }

        public bool UseSelectedObjects
        {
            get { return _useSelectedObjects; }
            set { _useSelectedObjects = value; }
        }

        public int SelectedObjectsCount
        {
            get { return 0; }
        }

        public int TotalObjectsCount
        {
            get { return 0; }
        }

        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                var res = new Dictionary<string, string>();
                // For input with a feature class, every pair from DatasetInfoHelper is returned
                // keyed by Item1, and ToDictionary throws on a duplicate key. For input without a
                // feature class the dictionary is empty, and for any other direction it holds only
                // the name entry with FeatureClassName.
                switch (Direction)
                {
                    case XtParameterDirection.Input:
                        var fc = GpParameter.FeatureClass;
                        if (fc != null) res = new DatasetInfoHelper(fc).Info.ToDictionary(i => i.Item1, i => i.Item2);
                        break;
                    default:
                        res.Add(DatasetInfoHelper.NamePropertyName, GpParameter.FeatureClassName);
                        break;
                }
                return res;
            }
        }

        public string DatasetName
        {
            get { return GpParameter.FeatureClassName; }
        }
        #endregion

        #region IXtDatasetParameter members

        /// <summary>
        /// The filter objects come from the extension helper, chosen from this parameter and its
        /// direction.
        /// </summary>
        public System.Collections.IEnumerable Filters { get { return global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, Direction); } }

        public object AoRef { get { return null; } }

        public XtDataSourceDescriptor DataSourceType
        {
            get
            {
                // Type is always FeatureClass; subtypes are added only when a feature class or
                // schema is available.
                var dt = new XtDataSourceDescriptor {Type = XtDatasetType.FeatureClass};
                switch (Direction)
                {
                    case XtParameterDirection.Input:
                        var fc = GpParameter.FeatureClass;
                        if (fc != null)
                        {
                            dt.Subtypes.Add(DataSourceSubtype.FeatureType, (int) fc.FeatureType);
                            dt.Subtypes.Add(DataSourceSubtype.GeometryType, (int) fc.ShapeType);
                        }
                        break;
                    default:
                        var sc = GpParameter3.Schema as IGPFeatureSchema;
                        if (sc == null) break;
                        dt.Subtypes.Add(DataSourceSubtype.FeatureType, (int) sc.FeatureType);
                        var gt = sc.GeometryType;
                        // A schema whose geometry type is esriGeometryNull or esriGeometryAny
                        // records only the FeatureType subtype.
                        if (gt.Equals(ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryNull) ||
                            gt.Equals(ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryAny)) break;
                        dt.Subtypes.Add(DataSourceSubtype.GeometryType, (int) gt);
                        break;
                }
                return dt;
            }
        }

        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            var param = GpParameter;
            if (param == null) return false;
            // Checks run in order: a missing parameter rejects, an output parameter accepts any
            // descriptor, and for other directions a descriptor of type Any is accepted before any
            // further test.
            switch (Direction)
            {
                default:
                    if (dataSourceDescriptor.Type == XtDatasetType.Any) return true;
                    break;
                case XtParameterDirection.Output:
                    return true;
            }
            // A descriptor whose type flags lack FeatureClass is rejected without consulting the
            // domain; otherwise its subtypes must fall within the GP parameter's domain.
            if ((dataSourceDescriptor.Type & XtDatasetType.FeatureClass) == 0) return false;
            return XtGpUtilities.IsDataSourceInDomain(GpParameter.GpParameter,dataSourceDescriptor.Subtypes);
        }

        public bool CanUseSelectedObjects(SoldeVik.IxdaVan.Core.Geoprocessing.XtGpEnvManager gpEnvManager)
        { return false; }

        /// <summary>
        /// Existence is tested on the dataset named by the current value of the GP parameter.
        /// </summary>
        public bool DataSourceExists { get { return XtGpUtilities.DatasetExist(GpParameter3.Value); } }
        #endregion

        #region  IXtFeatureClassParameter Members

        public IXtFields Fields
        {
            get
            {
                var fds = GpParameter.Fields;
                // Fields and SpatialReference come from the wrapped parameter and are null when it
                // has none.
                return fds == null ? null : XtAoFactory.Instance.ConstructXtFields(fds);
            }
        }

        public IXtSpatialReference SpatialReference
        {
            get
            {
                var sr = GpParameter.SpatialReference;
                return sr == null ? null : XtAoFactory.Instance.ConstructXtSpatialReference(sr);
            }
        }
        #endregion
    }
}
