/*
 * Serves as the base for enterprise-geodatabase filters: a derived class supplies the inner
 * catalog filter, and this class validates new table names at the chosen location.
 * ValidateNameInternal opens the location, strips a database and owner qualifier when both match
 * the current connection, and runs the bare name through an IFieldChecker bound to the workspace.
 * It then re-qualifies the corrected name, and returns true only when the checker left the name
 * unchanged apart from case.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI.GxObjectFilters.Base;

namespace IxdaVan
{
    /// <summary>
    /// Base filter for datasets stored in an enterprise geodatabase.
    /// </summary>
    internal class SdeDatasetNameFilter : BaseSoldeVikGxObjectFilter, IUidProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SdeDatasetNameFilter"/> class.
        /// </summary>
        protected SdeDatasetNameFilter(IGxObjectFilter filter)
            : base(filter)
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
            object workspaceObject = OpenWorkspace(finalLocation);
            IFeatureDataset featureDataset = workspaceObject as IFeatureDataset;
            // A feature dataset location is checked against the workspace that contains it.
            IWorkspace workspace = featureDataset != null
                ? featureDataset.Workspace
                : workspaceObject as IWorkspace;

            bool onConnectedDatabase = false;
            ISQLSyntax sqlSyntax = workspace as ISQLSyntax;
            IDatabaseConnectionInfo connectionInfo = workspace as IDatabaseConnectionInfo;

            // Qualifier handling needs both interfaces; without either one the name goes to the
            // field checker exactly as typed.
            if (sqlSyntax != null && connectionInfo != null)
            {
                string databaseName;
                string ownerName;
                string tableName;
                try
                {
                    // A qualified input such as "gis.editor.roads" splits into database "gis",
                    // owner "editor" and table "roads".
                    sqlSyntax.ParseTableName(inputName, out databaseName, out ownerName, out tableName);
                }
                catch (COMException)
                {
                    // If parsing throws, the whole input becomes the table name, and the null
                    // parts match only a connection whose database and user are also null.
                    databaseName = null;
                    ownerName = null;
                    tableName = inputName;
                }

                // Database and owner must both match the connection, ignoring case; a name
                // qualified for another database or user is checked whole.
                onConnectedDatabase =
                    String.Equals(databaseName, connectionInfo.ConnectedDatabase, StringComparison.OrdinalIgnoreCase) &&
                    String.Equals(ownerName, connectionInfo.ConnectedUser, StringComparison.OrdinalIgnoreCase);

                if (onConnectedDatabase)
                {
                    // Only the bare table name reaches the field checker, so the qualifier cannot
                    // be altered by the check.
                    inputName = tableName;
                }
            }

            IFieldChecker fieldChecker = new FieldCheckerClass { ValidateWorkspace = workspace };
            fieldChecker.ValidateTableName(inputName, out validName);

            // Validity is decided on the bare name before re-qualification, so adding the
            // qualifier back never makes a valid name look changed.
            bool isValid = String.Equals(inputName, validName, StringComparison.OrdinalIgnoreCase);
            if (onConnectedDatabase)
            {
                // The corrected name goes back in qualified form, e.g. input "gis.editor.roads" is
                // checked as "roads" and returned as the connection's database, user and corrected
                // table.
                validName = sqlSyntax.QualifyTableName(connectionInfo.ConnectedDatabase, connectionInfo.ConnectedUser, validName);
            }
            return isValid;
        }

        /// <summary>
        /// Follows the same resolution steps as the other raster filters, except that the workspace
        /// factory ProgID comes from StringLookup.
        /// </summary>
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
            IDEWorkspace deWorkspace = dataElement as IDEWorkspace;
            if (deWorkspace == null)
            {
                return null;
            }
            workspaceName.WorkspaceFactoryProgID = StringLookup.Decrypt("", 61095);
            workspaceName.ConnectionProperties = deWorkspace.ConnectionProperties;
            return ((IName)workspaceName).Open() as IWorkspace;
        }

        /// <summary>
        /// Gets the class id.
        /// </summary>
        /// <value>The class id.</value>
        public UID FilterUid
        {
            // Each read creates a new UID whose value comes from StringLookup.
            get { return new UIDClass {Value = StringLookup.Decrypt("", 63454)}; }
        }
    }
}
