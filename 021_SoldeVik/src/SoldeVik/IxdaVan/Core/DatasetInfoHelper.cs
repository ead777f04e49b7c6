using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Describes a dataset, or the dataset under a feature layer, for a parameter's dataset info.
    /// </summary>
    public sealed class DatasetInfoHelper
    {
        public const string NamePropertyName = "Name";
        public const string TypePropertyName = "Type";
        public const string PathPropertyName = "Path";

        private readonly IDataset _dataset;

        public DatasetInfoHelper(object obj)
        {
            _dataset = GetDataset(obj);
        }

        public IEnumerable<Tuple<string, string>> Info
        {
            get
            {
                if (_dataset == null)
                    yield break;
                yield return Tuple.Create(NamePropertyName, _dataset.Name);
                yield return Tuple.Create(TypePropertyName, _dataset.Type.ToXtDatasetType().ToString());
                if (_dataset.Workspace != null)
                    yield return Tuple.Create(PathPropertyName, _dataset.Workspace.PathName);
            }
        }

        /// <summary>
        /// The dataset type of the object, or none where it holds no dataset.
        /// </summary>
        public static XtDatasetType GetDatasetType(object obj)
        {
            IDataset dataset = GetDataset(obj);
            return dataset == null ? default(XtDatasetType) : dataset.Type.ToXtDatasetType();
        }

        private static IDataset GetDataset(object obj)
        {
            var featureLayer = obj as IFeatureLayer;
            return featureLayer != null ? featureLayer.FeatureClass as IDataset : obj as IDataset;
        }
    }
}
