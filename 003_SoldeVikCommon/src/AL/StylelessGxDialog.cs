/*
 * Wraps an ArcGIS catalog GxDialog so that its modal open and save calls run on a separate worker
 * thread while the calling thread waits. The wrapped dialog is created lazily on first access to
 * InnerDialog. Every IGxDialog and filter-collection member forwards to that one instance, so
 * values such as Title, ObjectFilter or added filters that are set beforehand are seen by the next
 * modal call. DoModalOpen and DoModalSave each start a thread, block on Join until the dialog
 * returns, and then hand back the values that thread captured.
 */
namespace SoldeVik.Common.AL
{
    using System.Linq;
    using System.Security.Permissions;
    using System.Threading;
    using ESRI.ArcGIS.CatalogUI;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.ArcMapUI;
    using SoldeVik.Utils.AL;

    /// <summary>
    /// A GxDialog wrapper that shows the dialog on a separate thread.
    /// </summary>
    public sealed class StylelessGxDialog : IGxDialog, IGxObjectFilterCollection
    {
        static StylelessGxDialog()
        {
            long arcgisMajor = 0, arcgisMinor = 0;
            ArcGisUtils.GetArcGisVersion(ref arcgisMajor, ref arcgisMinor);
        }

        public StylelessGxDialog()
        {
            this._monitor = new object();
        }

        /// <summary>
        /// Gets the inner dialog.
        /// </summary>
        public IGxDialog InnerDialog
        {
            get
            {
                // Double-checked creation: the unlocked test skips the lock once the dialog
                // exists, and the second test inside the lock stops two threads that both saw null
                // from each creating a dialog.
                if (this._innerDialog == null)
                {
                    lock (this._monitor)
                    {
                        if (_innerDialog == null)
                        {
                            // The dialog is created on whichever thread first reads this property.
                            // If nothing touches it before a modal call, that is the worker
                            // thread.
                            this._innerDialog = new GxDialogClass();
                        }
                    }
                }

                return _innerDialog;
            }
        }

        /// <summary>
        /// Show the dialog as a modal open dialog.
        /// </summary>
        /// <param name="parentWindow">The parent window HWND.</param>
        /// <returns>true if the dialog returns a selection result.</returns>
        public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
        {
            bool result = false;
            // These locals are captured by the delegate and written on the worker thread. The
            // caller only reads them after Join.
            IEnumGxObject selEnum = null;

            Thread childThread = new Thread(
                delegate()
                {
                    // The worker thread reaches InnerDialog here, so the lazy creation may run on
                    // this thread.
                    result = this.InnerDialog.DoModalOpen(parentWindow, out selEnum);
                });

            childThread.Name = "esriThreadApartment.GxDialog.Open";
            childThread.Start();

            // Blocks the calling thread until the worker finishes, which is after the modal dialog
            // has closed. Without it, result and selEnum could be read before they are assigned.
            childThread.Join();

            selection = selEnum;
            return result;
        }

        /// <summary>
        /// Show the dialog as a modal save dialog.
        /// </summary>
        /// <param name="parentWindow">The parent window HWND.</param>
        /// <returns>true if the dialog returns a selection result.</returns>
        public bool DoModalSave(int parentWindow)
        {
            bool result = false;
            
            Thread childThread = new Thread(
                delegate()
                {
                    // Only the boolean comes back from a save. The chosen name and place are read
                    // afterwards through Name, FinalLocation and ReplacingObject.
                    result = this.InnerDialog.DoModalSave(parentWindow);
                });

            childThread.Name = "esriThreadApartment.GxDialog.Save";
            childThread.Start();

            // As with the open call, the wait is what makes result valid on return.
            childThread.Join();

            return result;
        }

        #region IGxDialog Interface

        public bool AllowMultiSelect
        {
            set
            {
                this.InnerDialog.AllowMultiSelect = value;
            }
        }

        public string Title
        {
            set
            {
                this.InnerDialog.Title = value;
            }
        }

        public string ButtonCaption
        {
            set
            {
                this.InnerDialog.ButtonCaption = value;
            }
        }

        public string Name
        {
            get
            {
                return this.InnerDialog.Name;
            }
            set
            {
                this.InnerDialog.Name = value;
            }
        }

        public bool ReplacingObject
        {
            get 
            { 
                return this.InnerDialog.ReplacingObject; 
            }
        }
        public IGxObject FinalLocation
        {
            get 
            { 
                return this.InnerDialog.FinalLocation; 
            }
        }
        public bool RememberLocation
        {
            set
            {
                this.InnerDialog.RememberLocation = value;
            }
        }
        public IGxObjectFilter ObjectFilter
        {
            get 
            { 
                return this.InnerDialog.ObjectFilter; 
            }
            set
            {
                this.InnerDialog.ObjectFilter = value;
            }
        }
        public IGxCatalog InternalCatalog
        {
            get 
            { 
                return this.InnerDialog.InternalCatalog; 
            }
        }

        #endregion IGxDialog Interface

        #region IGxObjectFilterCollection Interface

        public void AddFilter(IGxObjectFilter filter, bool defaultFilter)
        {
            ((IGxObjectFilterCollection)this.InnerDialog).AddFilter(filter, defaultFilter);
        }

        public void RemoveAllFilters()
        {
            ((IGxObjectFilterCollection)this.InnerDialog).RemoveAllFilters();
        }

        #endregion IGxObjectFilterCollection Interface

        /// <summary>
        /// Lock object used only to serialize the first creation of the inner dialog.
        /// </summary>
        private readonly object _monitor;
        private IGxDialog _innerDialog;
    }
}
