/*
 * Two COM-visible ArcMap commands: one opens a metadata editor dialog for the object currently
 * selected in the map document, and a palette groups that command with a batch edit command. The
 * edit command checks that the metadata can be edited, builds a metadata item and manager, and
 * hooks up saving and a pre-save handler. It then shows the form and writes the stylesheet chosen
 * there back to the shared stylesheet manager. Before a save, the handler may ask for a history
 * comment and record a history entry, or cancel the save if the user declines. The palette lists
 * its commands by the GUID strings of their types.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Licensing;
using ESRI.ArcGIS.SystemUI;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Toolbar;
using MetadataEditor.Toolbar.Extensions;
using MetadataEditor.UI.Forms;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Images;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// The Guid here is what the palette returns for this command through typeof(...).GUID, so the
    /// two stay linked.
    /// </summary>
    [ComVisible(true), Guid("31174e8f-2117-4524-aec4-cf5233920d09"), ClassInterface(ClassInterfaceType.None), ProgId("MetadataEditor.Toolbar.EditMetadataCommand")]
    public sealed class EditMetadataCommand : SoldeVikPaidCommand
    {
        #region Fields

        /// <summary>
        /// Same text as the _name set in the constructor and as StatisticsName; keep all three
        /// identical.
        /// </summary>
        public const string _NAME = "SoldeVik_EditMetadataCommand";

        /// <summary>
        /// Null until OnCreate assigns the singleton; DoExecute both reads and writes its selected
        /// stylesheet.
        /// </summary>
        private MetadataStylesheetManager _stylesheetManager;

        /// <summary>
        /// Loaded in OnCreate and attached as the Synchronizer of every item opened for editing.
        /// </summary>
        private MetadataSynchronizeExtension _synchronizeExtension;

        #endregion

        #region Constructor

        public EditMetadataCommand()
        {
            _name = "SoldeVik_EditMetadataCommand";
            _caption = Resources.EditMetadataCmd_Caption;
            _helpContextId = 987;
            _toolTip = Resources.EditMetadataCmd_Tooltip;
            _message = Resources.EditMetadataCmd_Message;
            VideoId = "4cacce9c-dd03-40a4-9d3e-b4d16ce50acd";
            // The bitmap is looked up by _name, so _name must be assigned before this line.
            _bitmap = ImageManager.GetBitmap(_name);
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only when the document is an ArcMap document and the selection yields metadata;
        /// DoExecute repeats the same two checks and returns silently if either fails.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IMxDocument document = Document as IMxDocument;
                if (document == null)
                    return false;

                object selected = document.GetSelectedObject<object>();

                return MetadataStylesheetManager.GetLayerMetadata(selected) != null;
            }
        }

        public override string StatisticsName { get { return "SoldeVik_EditMetadataCommand"; } }

        #endregion

        #region Overridden Methods

        protected override void OnCreate()
        {
            _stylesheetManager = MetadataStylesheetManager.Instance;

            ExtensionLocator levelSynchronizer = 
                new ExtensionLocator(Application);
            _synchronizeExtension = levelSynchronizer.LoadSynchronizeExtension();
        }

        protected override void DoExecute()
        {
            IMxDocument document = Document as IMxDocument;
            if (document == null)
                return;

            object selected = document.GetSelectedObject<object>();
            IMetadata metadata = MetadataStylesheetManager.GetLayerMetadata(selected);
            if (metadata == null)
                return;

            IWin32Window owner = Owner;
            string name = MetadataStylesheetManager.GetLayerName(selected);

            // The editability check has its own try block, so a failure while checking shows the
            // unexpected-error text with the exception message instead of the template-loading
            // message below.
            try
            {
                if (!MetadataEditCheck.IsMetadataEditable(metadata))
                {
                    MessageBox.Show(owner, Resources.EditMetadataCommand_ReadOnlyException_Message, 
                        string.Format(Resources.MetadataEditor_Warning, name), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                MessageBox.Show(owner, string.Format(Resources.EditMetadataCommand_UnexpectedError, e.Message), Resources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // The custom synchronizer and the extension synchronizer are both handed to the
                // item, which then reaches the manager through Initialize.
                CustomSynchronizer synchronizer = MetadataManagerCreator.CreateMetadataCustomSynchronizer();

                MetadataItemInfo itemInfo = new MetadataItemInfo(selected, metadata)
                {
                    Synchronizer = _synchronizeExtension,
                    CustomSynchronizer = synchronizer
                };

                MetadataManagerBase manager = MetadataManagerCreator.CreateMetadataManager();

                // The item is initialized with the manager before its XmlContents and Name are
                // read for the manager below.
                itemInfo.Initialize(manager);

                manager.SecurityManager = SecurityManagerSingleton.Instance;
                manager.SetXml(itemInfo.XmlContents);
                // Saving in the manager is handed to itemInfo.SaveData.
                manager.MetadataSaving += itemInfo.SaveData;
                manager.ItemName = itemInfo.Name;

                using (MetadataEditorForm form = new MetadataEditorForm())
                {
                    form.ToolName = StatisticsName;

                    // Subscribed only for the lifetime of this form; the finally block removes it
                    // even if showing the form throws.
                    form.BeforeMetadataSave += OnBeforeMetadataSave;

                    try
                    {
                        form.Manager = manager;

                        MetadataEditorCreator.InitializeSettings(form);

                        itemInfo.OverwriteSyncAttribute = true;

                        form.Caption = itemInfo.Name;

                        // Statistics for this run: open time starts tracking, the input count
                        // rises by one, and the item type is recorded.
                        StatisticsRegistry.StartTracking(StatisticsName,
                            StatisticsPropertyType.OpenTime);

                        StatisticsRegistry.IncrementValue(StatisticsName,
                            StatisticsPropertyType.InputDataCount, 1);

                        StatisticsRegistry.SetJoinedValues(StatisticsName,
                            StatisticsPropertyType.MetadataItemType, new string[] { itemInfo.Type });

                        // The form starts with the shared default stylesheet and the full list to
                        // choose from.
                        form.DefaultStylesheet = _stylesheetManager.SelectedStylesheet;
                        form.Stylesheets = _stylesheetManager.AvailableStylesheets;

                        GuiSettingsManager.ShowDialog("com.soldevik.form.SoldeVikMetadataEditorForm",
                            form, owner);

                        // Runs after the dialog call returns, so the next edit starts with
                        // whatever default stylesheet the form ended with.
                        _stylesheetManager.SelectedStylesheet = form.DefaultStylesheet;
                    }
                    finally
                    {
                        form.BeforeMetadataSave -= OnBeforeMetadataSave;
                    }
                }
            }
            catch (InvalidAssemblyException assemblyError)
            {
                Logger.Error(assemblyError);
                MessageBox.Show(owner, string.Format(Resources.SR_ErrorLoadingLibrary_0, assemblyError.Message),
                    Resources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                MessageBox.Show(owner, Resources.SR_UnexpectedErrorLoadingTemplate,
                    Resources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Does nothing unless all four conditions hold: the extension is enabled, history is
        /// enabled, metadata changes are tracked, and the license check passes. Otherwise the save
        /// goes ahead unchanged.
        /// </summary>
        private void OnBeforeMetadataSave(object sender, BeforeMetadataSaveEventArgs e)
        {
            if (IxdaVanExtensionHelper.Enabled && MetadataHistorySettings.HistoryEnabled && MetadataHistorySettings.ChangesInMetadata && License.TimeLimitedLicense.Check(false, true))
            {
                using (HistoryCommentForm form = new HistoryCommentForm())
                {
                    // Uses the first non-null manager among those in the event arguments.
                    MetadataManagerBase manager = e.Managers.FirstOrDefault(x => x != null);

                    form.Caption = manager.ItemName;

                    // The editor form is used as owner only once its window handle exists;
                    // otherwise the comment dialog is shown with no owner.
                    MetadataEditorForm mef = (MetadataEditorForm)sender;
                    IWin32Window owner = null;
                    if (mef.IsHandleCreated)
                        owner = mef;

                    // Any result other than OK cancels the save through e.Cancel, and no history
                    // entry is written.
                    if (GuiSettingsManager.ShowDialog("com.soldevik.form.SoldeVikMetadataHistoryCommentForm",
                        form, owner) != DialogResult.OK)
                    {
                        e.Cancel = true;
                        return;
                    }

                    HistoryData.Entry entry = form.Entry;

                    // The changeset number comes from the manager and is formatted with the
                    // invariant culture, so its digits don't depend on the user's regional
                    // settings.
                    int changeset = manager.GetNewHistoryDataChangeset();
                    entry.ChangeType = "Edited";
                    entry.Changeset = changeset.ToString(CultureInfo.InvariantCulture);
                    manager.SetHistoryData(entry);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Palette entry that groups the single and batch metadata edit commands under one menu-style
    /// button.
    /// </summary>
    [ComVisible(true), Guid("0c9b7f33-4494-4454-b470-60feaad6bf34"), ClassInterface(ClassInterfaceType.None), ProgId("MetadataEditor.Toolbar.EditMetadataPaletteCommand")]
    public sealed class EditMetadataPaletteCommand : SoldeVikPaidCommand, IToolPalette
    {
        #region Fields

        public const string _Name = "SoldeVik_EditMetadataPaletteCommand";
        /// <summary>
        /// Filled in OnCreate; PaletteItemCount and get_PaletteItem both index into it.
        /// </summary>
        private Type[] _commandTypes;

        #endregion

        #region Overridden Methods

        public EditMetadataPaletteCommand()
        {
            _name = "SoldeVik_EditMetadataPaletteCommand";
            _caption = Resources.EditMetadataCmd_Caption;
            _toolTip = Resources.EditMetadataCmd_Tooltip;
            _message = Resources.EditMetadataCmd_Message;
        }

        /// <summary>
        /// Always enabled; its own DoExecute runs nothing, and its use is to list the commands in
        /// _commandTypes.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        protected override void DoExecute()
        {
        }

        #endregion

        #region IToolPalette Members

        /// <summary>
        /// The array order is the palette order: position 0 is the single edit command and position
        /// 1 is the batch edit command.
        /// </summary>
        protected override void OnCreate()
        {
            _commandTypes = new Type[]
            {
                typeof(EditMetadataCommand),
                typeof(BatchEditMetadataCommand)
            };
        }

        /// <summary>
        /// Shown as a menu in one column that cannot be torn off.
        /// </summary>
        public bool MenuStyle
        {
            get
            {
                return true;
            }
        }

        public int PaletteColumns
        {
            get
            {
                return 1;
            }
        }

        public int PaletteItemCount
        {
            get
            {
                return _commandTypes.Length;
            }
        }

        /// <summary>
        /// Returns the command type's GUID in braced "B" form, for example
        /// "{31174e8f-2117-4524-aec4-cf5233920d09}" for pos 0. A position outside 0 to Length-1,
        /// such as -1 or 2, returns an empty string.
        /// </summary>
        public string get_PaletteItem(int pos)
        {
            if (pos >= 0 && pos < _commandTypes.Length)
            {
                Guid guid = _commandTypes[pos].GUID;
                return guid.ToString("B");
            }
            else
                return string.Empty;
        }

        public bool TearOff
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
