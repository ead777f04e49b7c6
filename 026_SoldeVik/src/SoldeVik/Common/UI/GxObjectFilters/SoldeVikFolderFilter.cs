using System.ComponentModel;
using ESRI.ArcGIS.Catalog;

using SoldeVik.Utils.AL;

namespace SoldeVik.Common.UI.GxObjectFilters
{
    /// <summary>
    /// Provides a simple object filter for folders
    /// </summary>
    public sealed class SoldeVikFolderFilter : IGxObjectFilter
    {
        private string _name;
        /// <summary>
        /// Returns the filter name
        /// </summary>
        [Localizable(true)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _description;
        /// <summary>
        /// Returns the filter description
        /// </summary>
        [Localizable(true)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SoldeVikFolderFilter()
        {
            Name = "Folder";
            Description = "Folder";
        }

        /// <summary>
        /// Determines whether an object should be displayed in the dialog.
        /// </summary>
        public bool CanDisplayObject(IGxObject obj)
        {
            return obj is IGxFolder;
        }

        /// <summary>
        /// Is called when Doubleclick on the dialog.
        /// </summary>
        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result)
        {
            return CanDisplayObject(obj);
        }

        /// <summary>
        /// Determines whether an object can be saved.
        /// </summary>
        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
        {
            return GxObjectUtils.FindChild(location, newObjectName) != null;
        }
    }
}
