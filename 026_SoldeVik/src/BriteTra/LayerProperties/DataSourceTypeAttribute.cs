using System;

namespace BriteTra.LayerProperties
{
    /// <summary>
    /// Attribute describing types of data sources or property pages that support them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DataSourceTypeAttribute : Attribute
    {
        /// <summary>
        /// Describes which data source types are allowed.
        /// </summary>
        [Flags]
        public enum SourceType
        {
            /// <summary>
            /// Data sources that are present.
            /// </summary>
            NotBroken = 1,
            /// <summary>
            /// All tables (including feature classes).
            /// </summary>
            Table = 2,
            /// <summary>
            /// Tables that are present.
            /// </summary>
            NotBrokenTable = 1 | Table,
            /// <summary>
            /// All feature classes.
            /// </summary>
            FeatureClass = 4,
            /// <summary>
            /// Feature classes that are present.
            /// </summary>
            NotBrokenFeatureClass = 1 | FeatureClass,
        }

        /// <summary>
        /// All feature classes.
        /// </summary>
        public static readonly DataSourceTypeAttribute FeatureClass =
            new DataSourceTypeAttribute(SourceType.FeatureClass);

        /// <summary>
        /// All tables (including feature classes).
        /// </summary>
        public static readonly DataSourceTypeAttribute Table = new DataSourceTypeAttribute(SourceType.Table);

        /// <summary>
        /// Describes the type of data sources this attribute represents.
        /// </summary>
        public readonly SourceType Type;

        public DataSourceTypeAttribute(SourceType type)
        {
            Type = type;
        }

        /// <summary>
        /// Check if <paramref name="dataset"/> is acceptable for this instance.
        /// </summary>
        public bool CheckSource(ESRI.ArcGIS.Geodatabase.IDataset dataset)
        {
            var result = true;
            if ((Type & SourceType.NotBroken) != 0)
                result = dataset != null;
            if ((Type & SourceType.Table) != 0)
                result = result && dataset is ESRI.ArcGIS.Geodatabase.ITable;
            if ((Type & SourceType.FeatureClass) != 0)
                result = result && dataset is ESRI.ArcGIS.Geodatabase.IFeatureClass;
            return result;
        }

        /// <summary>
        /// Determines whether <paramref name="datasetName"/> is acceptable for this instance.
        /// </summary>
        public bool CheckSource(ESRI.ArcGIS.Geodatabase.IDatasetName datasetName)
        {
            var result = true;
            if ((Type & SourceType.Table) != 0)
                result = datasetName is ESRI.ArcGIS.Geodatabase.ITableName;
            if ((Type & SourceType.FeatureClass) != 0)
                result = result && datasetName is ESRI.ArcGIS.Geodatabase.IFeatureClassName;
            return result;
        }
    }
}
