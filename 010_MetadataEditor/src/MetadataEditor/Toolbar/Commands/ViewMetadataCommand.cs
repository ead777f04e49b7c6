/*
 * Implements a COM-visible ArcMap command that shows the metadata of the item selected in the map
 * document in a viewer dialog. Enabled is true only when the application, an IMxDocument and
 * metadata for its selected item all exist. OnCreate builds the command-bar locator and uses
 * CheckRuntimeObjects to place one menu item on up to three bars. DoExecute wraps the selected
 * item, synchronizes new metadata and loads its XML through a metadata manager. It then shows the
 * viewer with the shared stylesheets and keeps the default stylesheet the user left selected.
 */
namespace MetadataEditor.Toolbar.Commands
{
    #region Using Directives

    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Configuration;

    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Framework;

    using MetadataEditor.Common;
    using MetadataEditor.Common.AL;
    using MetadataEditor.Toolbar.ArcMap;
    using MetadataEditor.Toolbar.Extensions;
    using MetadataEditor.UI.Forms;

    using SoldeVik.Utils;
    using SoldeVik.Utils.UI;

    using IApplication = ESRI.ArcGIS.Framework.IApplication;
    using IDocument = ESRI.ArcGIS.Framework.IDocument;

    #endregion

    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( true )]
    [ProgId( "MetadataEditor.Toolbar.ViewMetadataCommand" )]
    [Guid( "8af33ef5-6497-4c50-a9bc-f9fa6aeccc96" )]
    public sealed partial class ViewMetadataCommand : SoldeVik.Common.SoldeVikBaseCommand
    {
        #region Constants

        public const string _NAME = "SoldeVik_ViewMetadataCommand";

        #endregion

        #region Fields

        /// <summary>
        /// Built in OnCreate; CheckRuntimeObjects does nothing while this is null.
        /// </summary>
        private ArcMapCommandLocator _applicationManager;

        private IDocumentEvents_Event _docEvents;

        /// <summary>
        /// Shared helper whose stylesheet list and default stylesheet carry over from one execution
        /// to the next.
        /// </summary>
        private MetadataHelper _metadataHelper;

        #endregion

        #region Constructors and Destructors

        public ViewMetadataCommand()
        {
            this._category = Resources.CommandCategory;
            this._caption = Resources.CommandCaption;
            this._toolTip = Resources.CommandToolTip;
            this._message = Resources.CommandMessage;
            // A Windows major version below 6 gets the small bitmap, and later versions get the
            // large one.
            this._bitmap = Environment.OSVersion.Version.Major < 6 ? Resources.SmallBitmap : Resources.LargeBitmap;
            this._name = ResourceLoader.GetCachedString(35842);
            this._helpContextId = 988;
        }

        #endregion

        #region Public properties

        public override bool Enabled {
            get {
                var application = this.Application;
				if ((application != null)) {
					var document = (object)base.Application.Document as IMxDocument;
					// The selected item's metadata is looked up on every check, so selecting an
					// item without metadata leaves the command disabled.
					if ((document != null) && MetadataHelper.GetMetadata(document.SelectedItem) != null) {
						return true;
					}
				}

				return false;
			}
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Order matters here: the locator must exist before CheckRuntimeObjects runs, because that
        /// method returns early when the locator is null.
        /// </summary>
        protected override void OnCreate()
        {
            this._metadataHelper = MetadataHelper.Instance;
            this._applicationManager = new ArcMapCommandLocator( this.Application );
            this._docEvents = (IDocumentEvents_Event)this.Application.Document;

            this.CheckRuntimeObjects();
        }

        #endregion

        #region Methods

        protected override void DoExecute()
        {
            // Repeats the checks made by Enabled; when any of them fails, execution ends quietly
            // without raising an error.
            if (this.Application == null)
                return;

            var document = this.Application.Document as IMxDocument;
            if (document == null)
                return;

            var item = document.SelectedItem;
            var metadata = MetadataHelper.GetMetadata( item );
            if (metadata == null)
                return;

            var owner = (IWin32Window)this.Owner;
            try {
                // Uses a fresh locator for this run, and GetSynchronizeExtension may start a new
                // extension when the application has none.
                var applicationManager = new ArcMapCommandLocator( this.Application );
                var metadataSynchronizeExtension = applicationManager.GetSynchronizeExtension();
                var metadataItem = new ArcMapMetadataItem( item, metadata );
                metadataItem.SynchronizeExtension = metadataSynchronizeExtension;
                metadataItem.CustomSynchronizerInstance = MetadataManagerCreator.CreateMetadataCustomSynchronizer();

                var manager = MetadataManagerCreator.CreateMetadataManager();
                manager.ItemName = metadataItem.Name;
                // Runs before the XML is read below, so new metadata is filled by the creation
                // synchronization before the viewer loads it.
                metadataItem.SynchronizeTo( manager );

                // The security manager is set before SetXml and GetUnprotectedXml use the manager.
                manager.SecurityManager = SecurityManagerHolder.SecurityManager;
                manager.SetXml( metadataItem.MetadataXml );

                using (var metadataViewerForm = new MetadataViewerForm()) {
                    metadataViewerForm.Stylesheets = this._metadataHelper.Stylesheets;
                    metadataViewerForm.DefaultStylesheet = this._metadataHelper.DefaultStylesheet;
                    // The viewer is loaded from the manager's GetUnprotectedXml, not from the
                    // item's XML directly.
                    metadataViewerForm.LoadXml( manager.GetUnprotectedXml() );
                    metadataViewerForm.Caption = metadataItem.Name;
                    metadataViewerForm.ShowInTaskbar = false;

                    // Returns after the dialog closes; the form is still alive inside the using
                    // block, so its DefaultStylesheet can be read back below.
                    GuiSettingsManager.ShowDialog( ResourceLoader.GetCachedString(35871), metadataViewerForm, owner );

                    // A null choice keeps the previous shared default instead of clearing it.
                    if (metadataViewerForm.DefaultStylesheet != null) {
                        this._metadataHelper.DefaultStylesheet = metadataViewerForm.DefaultStylesheet;
                    }
                }
            } catch (InvalidAssemblyException ex) {
                // An assembly error shows its message through the format string. Any other
                // exception shows only a generic message, and neither is rethrown.
                MessageBox.Show( owner,
                    string.Format( Resources.ErrorMessageFormat, ex.Message ),
                    Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
            } catch (Exception) {
                MessageBox.Show( owner, Resources.GenericErrorMessage, Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        /// <summary>
        /// Checks the standard, task and fallback bars in turn. A bar the locator cannot find comes
        /// back null, and CheckCommandBar skips it.
        /// </summary>
        private void CheckRuntimeObjects()
        {
            if (this._applicationManager == null)
                return;

            var menuCatalog = this._applicationManager.GetStandardCommandBar();
            CheckCommandBar( menuCatalog );

            var menuArcMap = this._applicationManager.GetTaskCommandBar();
            CheckCommandBar( menuArcMap );

            var menuArcScene = this._applicationManager.GetFallbackCommandBar();
            CheckCommandBar( menuArcScene );
        }

        /// <summary>
        /// Leaves the bar unchanged when a recursive search already finds the menu item, so running
        /// it again never adds a second copy.
        /// </summary>
        private static void CheckCommandBar( ICommandBar commandBar )
        {
            if (commandBar == null)
                return;

            UIDClass uidNewMenu = new UIDClass();
            uidNewMenu.Value = (object)ResourceLoader.GetCachedString(35948);

            if (commandBar.Find( uidNewMenu, true ) != null)
                return;

            bool bNeedRestore = false;
			// Runs once for each item present at the start. Each pass removes the first item and
			// re-adds it with its Group flag, which rebuilds the original order after all passes.
			// The first item whose ID matches ToolbarUid or CommandUid gets the menu item N added
			// right after it. For example, when the index stays missing and items are appended, A
			// B C with B matching becomes B C A, then C A B N, then A B N C.
			var count = commandBar.Count - 1;
			while (count >= 0) {
				var commandItem = commandBar[0];

                var isGroup = commandItem.Group;

                commandItem.Delete();

                object index = Type.Missing;
                ICommandItem newItem = commandBar.Add( commandItem.ID, ref index );
                newItem.Group = isGroup;

                // The condition means no insertion has happened yet and the ID matches either UID.
                // Setting bNeedRestore then blocks a second insertion.
                if (!(bNeedRestore ||
                      !((IUID)ComponentIds.ToolbarUid).Compare( commandItem.ID ) &&
                      !((IUID)ComponentIds.CommandUid).Compare( commandItem.ID ))) {
                    ArcMapCommandLocator.AddCommandItem( commandBar, index, true, ResourceLoader.GetCachedString(35948) );
                    bNeedRestore = true;
                }

				count--;
			}

			if (bNeedRestore)
                return;

            // When no item matched, the menu item is appended at the end of the bar, starting a
            // group.
            ArcMapCommandLocator.AddCommandItem( commandBar, Type.Missing, true, ResourceLoader.GetCachedString(35948) );
        }

        #endregion
    }
}
