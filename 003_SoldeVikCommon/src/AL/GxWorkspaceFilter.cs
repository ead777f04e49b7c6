/*
 * An object filter for catalog dialogs whose localizable Name and Description texts start empty.
 * Choosing an object uses the same test as displaying it.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Catalog;
using SoldeVik.Utils;

namespace SoldeVik.Common.AL
{
    public sealed partial class GxWorkspaceFilter : IGxObjectFilter
    {
        #region Fields
        string _Name;
        string _Description;
        #endregion

        #region Properties
        [Localizable(true)]
        public string Name { get { return _Name; } set { _Name = value; } }

        [Localizable(true)]
        public string Description { get { return _Description; } set { _Description = value; } }
        #endregion

        public GxWorkspaceFilter()
        {
            _Name = string.Empty;
            _Description = string.Empty;
        }

        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result)
        {
           return CanDisplayObject(obj);
        }
        
        /// <summary>
        /// Returns true only when a child named newObjectName is found under location;
        /// objectAlreadyExists is left as the caller set it.
        /// </summary>
        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
        {
            return ((SoldeVik.Utils.AL.GxObjectUtils.FindChild(location, newObjectName) != null));
        }
    }
}
