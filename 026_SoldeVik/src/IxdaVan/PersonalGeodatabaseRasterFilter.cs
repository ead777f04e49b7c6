/*
 * Limits a catalog browser to the raster formats accepted by the RasterFormatPGDBFilterClass
 * passed to the base, and checks a proposed raster name against the chosen location.
 * ValidateNameInternal resolves the location to a workspace with OpenWorkspace, asks
 * DatasetUtils.CorrectDatasetName for a corrected name, and reports the input as valid only when
 * that name matches it, ignoring case.
 */
using System;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI.GxObjectFilters.Base;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// PersonalGeodatabaseRasterFilter
    /// </summary>
    internal sealed class PersonalGeodatabaseRasterFilter : BaseSoldeVikGxObjectFilter, IUidProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersonalGeodatabaseRasterFilter"/> class.
        /// </summary>
        public PersonalGeodatabaseRasterFilter()
            : base(new RasterFormatPGDBFilterClass())
        {
        }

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
            // The corrected name is returned whether or not the input was valid.
            validName = DatasetUtils.CorrectDatasetName(workspace, inputName, true);
            // Case is ignored, so an input "Elev" corrected to "ELEV" still returns true, with
            // "ELEV" in validName.
            return String.Equals(inputName, validName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the object the catalog name opens when it is a workspace or feature dataset.
        /// Otherwise it rebuilds a workspace name from the data element's catalog path and
        /// connection properties, and returns null when the object is not a data element, yields no
        /// data element, or that element is not a workspace element.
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

            var workspaceNameObject = dataElement as IDEWorkspace;
            if (workspaceNameObject == null)
            {
                return null;
            }
            // This fixed ProgID string selects the workspace factory that the rebuilt name opens
            // with the element's connection properties.
            workspaceName.WorkspaceFactoryProgID = "@{A97795C9-94AD-4D88-B483-E1703F007F9B}";
            workspaceName.ConnectionProperties = workspaceNameObject.ConnectionProperties;
            // The result is null if the opened object is not an IWorkspace.
            return ((IName)workspaceName).Open() as IWorkspace;
        }

        /// <summary>
        /// Gets the class id.
        /// </summary>
        /// <value>The class id.</value>
        public UID FilterUid
        {
            // Every read builds a new UID object that carries this filter's fixed identifier.
            get { return new UIDClass {Value = "BA6ED0EB-FBF2-44FE-84F4-12E6EB3CAE01"}; }
        }
    }
}
