using System.Linq;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.Common.UI.GxObjectFilters.Base;

namespace IxdaVan
{
    /// <summary>
    /// Base object filter that validates names against the target geodatabase
    /// </summary>
    internal class GeodatabaseFilterBase : BaseSoldeVikGxObjectFilter
    {
        /// <summary>
        /// Creates the filter around the specified catalog filter
        /// </summary>
        protected GeodatabaseFilterBase(IGxObjectFilter filter) : base(filter)
        {
        }

        protected override bool ValidateNameInternal(IGxObject finalLocation, string inputName, out string validName)
        {
            object _object = getObjectFromLocation(finalLocation);

            // Check for invalid characters. Object types include
            // IWorkspace and IFeatureDataset
            var workspace = _object as IWorkspace ?? ((IFeatureDataset) _object).Workspace;

            IFieldChecker fieldChecker = new FieldCheckerClass() {ValidateWorkspace = workspace};
            fieldChecker.ValidateTableName(inputName, out validName);

            return string.Equals(inputName, validName, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Extracts a datastore object from the location.
        /// </summary>
        /// <param name="location">The object from which to extract a child object</param>
        /// <returns>The extracted object, or <code>null</code> if the object could not be extracted</returns>
        /// <seealso cref="ValidateName(IGxObject, string)"/>
        private static object getObjectFromLocation(IGxObject location)
        {
            object obj = location.InternalObjectName.Open();

            IWorkspace workspace = obj as IWorkspace;
            if (workspace != null)
            {
                return workspace;
            }

            IFeatureDataset dataset = obj as IFeatureDataset;
            if (dataset != null)
            {
                return dataset;
            }

            IGxDataElement element = location as IGxDataElement;
            if (element == null)
            {
                return null;
            }

            IDataElement dataElement = element.GetDataElement(null);
            if (dataElement == null)
            {
                return null;
            }

            IWorkspaceName workspaceName = new WorkspaceNameClass() { PathName = dataElement.CatalogPath };

            IDEWorkspace ideWorkspace = dataElement as IDEWorkspace;
            if (ideWorkspace == null)
            {
                return null;
            }

            switch (ideWorkspace.WorkspaceType)
            {
                case esriWorkspaceType.esriLocalDatabaseWorkspace:
                    string extension = dataElement.GetExtension();
                    if(string.Equals(extension, ".gdb", System.StringComparison.OrdinalIgnoreCase))
                    {
                        workspaceName.WorkspaceFactoryProgID = Constants.FileGdbWorkspaceFactoryProgId; 
                    }
                    else if (string.Equals(extension, ".mdb", System.StringComparison.OrdinalIgnoreCase))
                    {
                        workspaceName.WorkspaceFactoryProgID = Constants.PgdbWorkspaceFactoryProgid; 
                    }
                    break;
            }

            return ((IName) workspaceName).Open() as IWorkspace;
        }
    }
}
