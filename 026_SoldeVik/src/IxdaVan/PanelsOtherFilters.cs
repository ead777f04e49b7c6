using System;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI.GxObjectFilters.Base;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal sealed class SdeTableFilter : SdeDatasetNameFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SdeTableFilter"/> class.
        /// </summary>
        public SdeTableFilter()
            : base(new GxFilterSDETablesClass())
        {
        }
    }

    internal sealed class ShapefileFilter : BaseSoldeVikGxObjectFilter, INamedItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShapefileFilter"/> class.
        /// </summary>
        public ShapefileFilter()
            : base(new GxFilterShapefilesClass())
        {
        }

        /// <summary>
        /// Validates the name internal.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="inputName">Name of the input.</param>
        /// <param name="validName">Name of the valid.</param>
        /// <returns></returns>
        protected override bool ValidateNameInternal(IGxObject location, string inputName, out string validName)
        {
            return FileSystemNameChecker.ValidateFileName(location.FullName, inputName, out validName);
        }

        public string FileExtension
        {
            get { return StringLookup.Decrypt("", 60434); }
        }

        public bool Matches(string inPath)
        {
            return String.Equals(FileSystemNameChecker.GetExtension(inPath), FileExtension, StringComparison.OrdinalIgnoreCase);
        }
    }

    internal sealed class FileGeodatabaseRasterFilter : BaseSoldeVikGxObjectFilter, IUidProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileGeodatabaseRasterFilter"/> class.
        /// </summary>
        public FileGeodatabaseRasterFilter()
            : base(new RasterFormatFGDBFilterClass())
        { }

        /// <summary>
        /// Validates the name internal.
        /// </summary>
        /// <param name="finalLocation">The final location.</param>
        /// <param name="inputName">Name of the input.</param>
        /// <param name="validName">Name of the valid.</param>
        /// <returns></returns>
        protected override bool ValidateNameInternal(
            IGxObject finalLocation, String inputName, out String validName)
        {
            IWorkspace workspace = (IWorkspace)OpenWorkspace(finalLocation);
            validName = DatasetUtils.CorrectDatasetName(workspace, inputName, true);
            return String.Equals(inputName, validName, StringComparison.OrdinalIgnoreCase);
        }

        private static object OpenWorkspace(IGxObject gxObject)
        {
            object obj = gxObject.InternalObjectName.Open();
            if (obj is IWorkspace || obj is IFeatureDataset)
            {
                return obj;
            }

            IGxDataElement igxDataElement = gxObject as IGxDataElement;
            if (igxDataElement == null)
            {
                return null;
            }
            IDataElement dataElement = igxDataElement.GetDataElement(null);
            if (dataElement == null)
            {
                return null;
            }
            IWorkspaceName workspaceName = new WorkspaceNameClass
            {
                PathName = dataElement.CatalogPath
            };
            IDEWorkspace objectDeWorkspace = dataElement as IDEWorkspace;
            if (objectDeWorkspace == null)
            {
                return null;
            }
            workspaceName.WorkspaceFactoryProgID = "@{71FE75F0-EA0C-4406-873E-B7D53748AE7E}";
            workspaceName.ConnectionProperties = objectDeWorkspace.ConnectionProperties;
            return ((IName)workspaceName).Open() as IWorkspace;
        }

        /// <summary>
        /// Gets the class id.
        /// </summary>
        /// <value>The class id.</value>
        public UID FilterUid
        {
            get { return new UIDClass {Value = "4F2D6C4E-0DB9-4B3E-9E53-100928D51285"}; }
        }
    }
}
