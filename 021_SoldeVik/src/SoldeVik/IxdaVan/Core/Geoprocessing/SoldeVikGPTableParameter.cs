using System;
using System.IO;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Utilities;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// A class that makes it easier to work with table parameters
    /// </summary>
    public class SoldeVikGPTableParameter : SoldeVikGPParameterBase
    {
        /// <summary>
        /// A default ctor.
        /// </summary>
        public SoldeVikGPTableParameter() 
            : this(String.Empty, String.Empty)
        {
        }

        /// <summary>
        /// A helpful ctor.
        /// </summary>
        public SoldeVikGPTableParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        /// <summary>
        /// A helpful ctor.
        /// </summary>
        public SoldeVikGPTableParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        /// <summary>
        /// A helpful ctor.
        /// </summary>
        public SoldeVikGPTableParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            :base(name, displayName)
        {
            Domain = new GPTablesDomain() as IGPDomain;

            DataType = new DETableType();
            GpValue = new DETable();
            ParameterType = type;
            Direction = direction;
        }

        #region Public Properties

        /// <summary>
        /// Returns true if table has OID.
        /// </summary>
        public bool HasOID
        {
            get
            {
                IDETable deTable = GpUtils.GetDETable(GpValue);
                if (deTable != null)
                    return deTable.HasOID;

                return false;
            }
        }

        /// <summary>
        /// Returns the name of the OID field.
        /// </summary>
        public string OIDFieldName
        {
            get
            {
                IDETable deTable = GpUtils.GetDETable(GpValue);
                if (deTable != null)
                    return deTable.OIDFieldName;
                return null;
            }
        }

        /// <summary>
        /// Returns the fields for this table.
        /// </summary>
        public IFields Fields
        {
            get
            {
                return XtGpUtilities.GpUtilities.GetFields(GpValue);
            }
        }

        /// <summary>
        /// Returns a datasetName object for this dataset.
        /// </summary>
        public IDatasetName DatasetName
        {
            get
            {
                string sPath = null;
                IDatasetName datasetName   = null;

                if (GpValue == null || GpValue.IsEmpty())
                    return null;

                // First convert it to a text.
                sPath = GpValue.GetAsText();

                // Then try to get the datasetName from the text
                try
                {
                    datasetName = XtGpUtilities.GpUtilities.GetNameObjectFromLocation(sPath) as IDatasetName;
                    if (datasetName == null) 
                        datasetName = XtGpUtilities.CreateTableName(sPath);
                }
                catch (Exception) {}

                // return the name
                return datasetName;
            }
        }

        /// <summary>
        /// Returns the name of this table without any path portion.
        /// </summary>
        public string TableName
        {
            get
            {
                IDatasetName name = DatasetName;
                if (name == null)
                    return String.Empty;

                if ((TableUtils.IsShapefileDataset(name)) && (FileExtensions.Equals(Path.GetExtension(name.Name), ".shp")))
                    return Path.GetFileNameWithoutExtension(name.Name);

                return name.Name;
            }
        }

        /// <summary>
        /// Returns the table object for this instance.
        /// </summary>
        public ITable Table
        {
            get
            {
                if (GpValue != null && !GpValue.IsEmpty() && XtGpUtilities.GpUtilities.Exists(GpValue))
                {
                    try
                    {
                        string fileLocation = GpValue.GetAsText();
                        return XtGpUtilities.GpUtilities.OpenTableFromString(fileLocation);
                    }
                    catch (Exception) {}
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a reference to the workspace.
        /// </summary>
        public IWorkspace Workspace
        {
            get
            {
                IDatasetName name = DatasetName;
                if (name != null)
                {
                    try
                    {
                        return ((IName)name.WorkspaceName).Open() as IWorkspace;
                    }
                    catch(Exception) {}
                }
                return null;
            }
        }
        #endregion
    }
}
