using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Параметр для указания выходной папки
    /// </summary>
    public class XtDirectoryParameter : 
        XtBaseParameter<SoldeVikGPDirectoryParameter>, 
        IXtWorkspaceParameter
    {
        #region private fields

        private XtDataSourceDescriptor _descriptor;
        private bool _useSelectedObjects;

        #endregion
        #region ctor

        public XtDirectoryParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required, 
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            
        }

        #endregion
        #region IXtDataSourceParameter

        public string CatalogPath
        {
            set { GpParameter.Path = value; }
            get { return GpParameter.Path; }
        }

        public object AoRef
        {
            get { return null; }
        }

        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                var result = new Dictionary<string, string>();
                IDataset dataset = !string.IsNullOrEmpty(DataSourcePath) ?
                    DataSourcePath.OpenWorkspace() as IDataset :
                    null;
                if (Direction == XtParameterDirection.Input)
                {
                    if (dataset != null)
                    {
                        foreach (Tuple<string, string> tuple in new DatasetInfoHelper(dataset).Info)
                        {
                            result.Add(tuple.Item1, tuple.Item2);
                        }
                    }
                }
                else if (dataset != null)
                {
                    result.Add(DatasetInfoHelper.NamePropertyName, dataset.Name);
                }

                return result;
            }
        }

        public string DatasetName
        {
            get { return DataSourcePath; }
        }

        public bool DataSourceExists
        {
            get { return Directory.Exists(DataSourcePath); }
        }

        public string DataSourcePath
        {
            get { return GpParameter.Path; }
            set
            {
                ValueAsText = value;
                OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
            }
        }

        public XtDataSourceDescriptor DataSourceType
        {
            get { return _descriptor ?? (_descriptor = new XtDataSourceDescriptor {Type = XtDatasetType.Workspace}); }
        }

        public IEnumerable Filters
        {
            get
            {
                return new List<IGxObjectFilter>
                {
                    new GxFilterFileFolderClass()
                };
            }
        }

        public sealed class GxFolderFilter : IGxObjectFilter
        {
            private string _name;
            private string _description;

            [Localizable(true)]
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            [Localizable(true)]
            public string Description
            {
                get { return _description; }
                set { _description = value; }
            }

            public GxFolderFilter()
            {
                Name = Resources.FolderFilterName;
                Description = Resources.FolderFilterName;
            }

            public bool CanDisplayObject(IGxObject obj)
            {
                return obj is IGxFolder;
            }

            public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result)
            {
                return CanDisplayObject(obj);
            }

            public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
            {
                return GxObjectUtils.FindChild(location, newObjectName) != null;
            }
        }

        public bool HasSelectedObjects
        {
            get { return false; }
        }

        public int SelectedObjectsCount
        {
            get { return 0; }
        }

        public int TotalObjectsCount
        {
            get { return 0; }
        }

        public bool UseSelectedObjects
        {
            get { return _useSelectedObjects; }
            set { _useSelectedObjects = value; }
        }

        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            return false;
        }

        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            return GpParameter != null && dataSourceDescriptor.Type == DataSourceType.Type;
        }

        #region IXtWorkspaceParameter implementation

        public IXtWorkspace Workspace
        {
            get
            {
                if (string.IsNullOrEmpty(DataSourcePath))
                    return null;
                IWorkspace workspace = DataSourcePath.OpenWorkspace();
                return workspace != null ? XtAoFactory.Instance.ConstructXtWorkspace(workspace) : null;
            }
            set { }
        }

        public bool ShouldExist
        {
            get { return true; }
        }

        #endregion

        #endregion
    }
}
