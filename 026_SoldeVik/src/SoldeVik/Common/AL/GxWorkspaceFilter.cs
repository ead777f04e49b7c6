/*
 * Acts as an ArcGIS Catalog object filter that lets a browser show and select only geodatabases,
 * folders and feature datasets. It answers save requests by looking for an existing child of the
 * chosen location with the given name.
 */
namespace SoldeVik.Common.AL
{
    using System;
    using System.ComponentModel;

    using ESRI.ArcGIS.Catalog;
    using SoldeVik.Utils.AL;

    /// <summary>
    /// Filter for GxObjects to display only geodatabases, folders and feature datasets
    /// </summary>
    public sealed class GxWorkspaceFilter : IGxObjectFilter
    {
        private string name;

        private string description;

        [Localizable(true)]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [Localizable(true)]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Name and Description start as empty strings, so the browser gets text that is not null
        /// unless a caller assigns null.
        /// </summary>
        public GxWorkspaceFilter()
        {
            Name = "";
            Description = "";
        }

        public bool CanDisplayObject(IGxObject obj)
        {
            IGxDatabase gxWorkspace = obj as IGxDatabase;
            if (gxWorkspace != null || obj is IGxFolder)
            {
                return true;
            }
            // Other dataset types, such as feature classes or tables, are hidden; only the feature
            // dataset type passes.
            if (obj is IGxDataset)
            {
                return ((IGxDataset)obj).Type == ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureDataset;
            }
            return false;
        }

        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result)
        {
            // Selection follows the display rule, and the double-click result is left as it is.
            return this.CanDisplayObject(obj);
        }

        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
        {
            // Returns true only when a child with the given name is found under the location.
            return GxObjectUtils.FindChild(location, newObjectName) != null;
        }
    }
}
