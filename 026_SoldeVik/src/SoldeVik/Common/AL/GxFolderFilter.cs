/*
 * Catalog filter that shows and lets the user choose only folder objects. Choosing uses the same
 * check as display, so both accept exactly the objects that implement IGxFolder.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Catalog;
using SoldeVik.Common.Internal;
using SoldeVik.Utils.AL;

namespace SoldeVik.Common.AL
{
    /// <summary>
    /// Фильтр каталога только для папок
    /// </summary>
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
            // Name and description both take the same localized resource string.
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
            // The result depends only on whether the location already has a child with the given
            // name, and objectAlreadyExists is left untouched.
            return location.FindChild(newObjectName) != null;
        }
    }
}
