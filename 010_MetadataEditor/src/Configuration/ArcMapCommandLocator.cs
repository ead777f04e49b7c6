/*
 * Finds ArcMap command bars and extensions for the IApplication given at construction by putting
 * an identifier string into a UIDClass and asking the application or its document. Lookup errors
 * are logged and turned into null, so callers must check every result. Each named getter passes
 * one fixed resource string to FindCommandBar. GetFallbackCommandBar also searches inside the
 * sketch bar, and GetSynchronizeExtension starts its own extension when none is found.
 */
namespace Configuration
{
    using System;

    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Framework;

    using MetadataEditor.Toolbar.Extensions;

    using SoldeVik.Utils.Logging;

    internal class ArcMapCommandLocator
    {
        #region Fields

        /// <summary>
        /// Every instance lookup goes through this application, through either Document.CommandBars
        /// or FindExtensionByCLSID.
        /// </summary>
        private readonly IApplication _application;

        #endregion

        #region Constructors and Destructors

        public ArcMapCommandLocator( IApplication application )
        {
            this._application = application;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Find result is cast directly to T0, so a bar of another type throws
        /// InvalidCastException; the catch logs that with the identifier and returns null, just as
        /// it does for a failed lookup.
        /// </summary>
        public T0 FindCommandBar<T0>( string itemName ) where T0 : class
        {
            try {
                UIDClass parameter = new UIDClass();
                parameter.Value = (object)itemName;
                return (T0)this._application.Document.CommandBars.Find( parameter, false, false );
            } catch (Exception ex) {
                Logger.Error( ex, ResourceLoader.GetCachedString(35925), new object[1] {
                    (object) itemName
                } );
                return default (T0);
            }
        }

        /// <summary>
        /// An extension of another type becomes null through the as cast and is not logged; only
        /// exceptions thrown by the lookup itself are logged.
        /// </summary>
        public T0 FindExtension<T0>( string extensionName ) where T0 : class, IExtension
        {
            try {
                UIDClass parameter = new UIDClass();
                parameter.Value = (object)extensionName;
                return this._application.FindExtensionByCLSID( (UID)parameter ) as T0;
            } catch (Exception ex) {
                Logger.Error( ex, ResourceLoader.GetCachedString(36027), new object[1] {
                    (object) extensionName
                } );
                return default (T0);
            }
        }

        public ICommandBar GetMainCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(35998) );
        }

        public ICommandBar GetStandardCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36039) );
        }

        public ICommandBar GetToolsCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36136) );
        }

        public ICommandBar GetTaskCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36113) );
        }

        public ICommandBar GetSketchCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36218) );
        }

        /// <summary>
        /// Tries the identifier as a top-level bar first. When that fails, it looks for the same
        /// identifier as an item inside the sketch bar. It returns null when the sketch bar is
        /// missing or holds no command bar under that identifier.
        /// </summary>
        public ICommandBar GetFallbackCommandBar()
        {
            ICommandBar found = this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36259) );
            if (found != null)
                return found;

            var commandBar = GetSketchCommandBar();
            if (commandBar == null)
                return null;

            var parameter = new UIDClass();
            parameter.Value = (object)ResourceLoader.GetCachedString(36259);
            return commandBar.Find( (UID)parameter, false ) as ICommandBar;
        }

        public ICommandBar GetLayoutCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36228) );
        }

        public ICommandBar GetTableCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36333) );
        }

        public ICommandBar GetEditorCommandBar()
        {
            return this.FindCommandBar<ICommandBar>( ResourceLoader.GetCachedString(36310) );
        }

        /// <summary>
        /// When the application has no such extension, a new instance is started with this
        /// application and returned, so each call that misses creates another instance.
        /// </summary>
        public MetadataSynchronizeExtension GetSynchronizeExtension()
        {
            MetadataSynchronizeExtension synchronizeExtension = this.FindExtension<MetadataSynchronizeExtension>( ResourceLoader.GetCachedString(36415) );
            if (synchronizeExtension != null)
                return synchronizeExtension;

            var extension = new MetadataSynchronizeExtension();
            object app = this._application;
            extension.Startup( ref app );
            return extension;
        }

        /// <summary>
        /// Returns null when a recursive search of the bar and its sub-menus already finds itemUid,
        /// so repeated calls add the item only once. Otherwise the item is added at itemIndex, and
        /// startGroup sets whether it begins a group. commandBar is not checked for null, and
        /// errors are not caught here.
        /// </summary>
        public static ICommandItem AddCommandItem( ICommandBar commandBar, object itemIndex, bool startGroup, string itemUid )
        {
            UIDClass parameter = new UIDClass();
            parameter.Value = (object)itemUid;

            if (commandBar.Find( (UID)parameter, true ) != null)
                return null;

            ICommandItem commandItem = commandBar.Add( (UID)parameter, ref itemIndex );
            commandItem.Group = startGroup;

            return commandItem;
        }

        #endregion
    }
}
