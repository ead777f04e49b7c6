/*
 * Holds the outcome of a catalog save dialog. Validate stores the catalog, chosen location,
 * entered name and replace flag, then hands off to the virtual ValidateInternal, which subclasses
 * override. The default lets an INameValidator filter reject or rewrite the name. Its finally
 * block builds DisplayPath from the catalog's full name for the location plus the name, including
 * on rejection. Setters other than Owner are protected or private, so results change only through
 * validation; Owner is the parent window for any message boxes.
 */
using ESRI.ArcGIS.Catalog;
using System;
using System.Windows.Forms;
using System.IO;

namespace SoldeVik.Common.UI
{
    public class GxDialogSaveObjectResult : IGxDialogSaveObjectResult
    {
        private IGxCatalog _catalog;
        private IGxObject _finalLocation;
        private string _name;
        private bool _replacingObject;
        private IWin32Window _owner;
        private string _displayPath;

        public IGxCatalog Catalog
        {
            get { return _catalog; }
            private set { _catalog = value; }
        }

        public IGxObject FinalLocation
        {
            get { return _finalLocation; }
            protected set { _finalLocation = value; }
        }

        public string Name
        {
            get { return _name; }
            protected set { _name = value; }
        }

        public bool ReplacingObject
        {
            get { return _replacingObject; }
            protected set { _replacingObject = value; }
        }

        public IWin32Window Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string DisplayPath
        {
            get { return _displayPath; }
            protected set { _displayPath = value; }
        }

        /// <summary>
        /// The properties must be stored before ValidateInternal runs, because it and
        /// MakeDisplayPath read them rather than taking arguments.
        /// </summary>
        public bool Validate(IGxCatalog catalog, IGxObjectFilter filter, IGxObject finalLocation, string name, bool replacingObject)
        {
            this.Catalog = catalog;
            this.FinalLocation = finalLocation;
            this.Name = name;
            this.ReplacingObject = replacingObject;
            return this.ValidateInternal(filter);
        }

        protected virtual bool ValidateInternal(IGxObjectFilter filter)
        {
            try
            {
                var extFilter = filter as IxdaVan.INameValidator;
                if (extFilter != null)
                {
                    try
                    {
                        // When validation passes, Name is always replaced by newName, so a
                        // validator returning null there leaves Name null.
                        if (!extFilter.Validate(FinalLocation, Name, out string newName))
                        {
                            return false;
                        }
                        Name = newName;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                DisplayPath = MakeDisplayPath(FinalLocation, Name);
            }
            return true;
        }

        /// <summary>
        /// Trailing separators are trimmed before one is added, so a full name of "C:\data\" and
        /// name "roads" give "C:\data\roads" on Windows. Catalog must already be set by Validate.
        /// </summary>
        protected virtual string MakeDisplayPath(IGxObject location, string name)
        {
            return Catalog.ConstructFullName(location).TrimEnd(new[] { Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar
            }) + Path.DirectorySeparatorChar + name;
        }
    }
}
