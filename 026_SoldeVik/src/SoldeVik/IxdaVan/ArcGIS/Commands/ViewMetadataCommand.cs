/*
 * Shows the metadata of the selected object in a MetadataViewerForm. Enabled is true only when
 * GetLayerMetadata returns metadata for the selected object of an IMxDocument. DoExecute repeats
 * those checks, wraps the object in a MetadataItemInfo with two synchronizers, and loads its XML
 * into a metadata manager. It then shows the manager's unprotected XML with stylesheets from the
 * MetadataStylesheetManager singleton and stores the chosen stylesheet back. Load failures are
 * shown in message boxes instead of being thrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.UI;
using SoldeVik.Utils.UI.Extensions;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.UI.Forms;
using SoldeVik.Utils.AL;
using MetadataEditor.Toolbar;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.Metadata;
using SoldeVik.IxdaVan.Licensing;
using System.Security.Cryptography.X509Certificates;
using SoldeVik.IxdaVan.Core.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("8af33ef5-6497-4c50-a9bc-f9fa6aeccc96"), ProgId("MetadataEditor.Toolbar.ViewMetadataCommand")]
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public sealed class ViewMetadataCommand : SoldeVikPaidCommand
    {
        #region Public constants
        public const string _NAME = "SoldeVik_ViewMetadataCommand";
        #endregion

        #region Private members
        /// <summary>
        /// Assigned in OnCreate and dereferenced in DoExecute, so OnCreate must run before
        /// execution.
        /// </summary>
        private MetadataStylesheetManager _settings;
        #endregion

        #region Constructors
        public ViewMetadataCommand()
          : base()
        {
            _caption = MetadataEditor.Toolbar.Resources.ViewMetadataCmd_Caption;
            _helpContextId = 988;
            _message = MetadataEditor.Toolbar.Resources.ViewMetadataCmd_Message;
            _name = _NAME;
            _toolTip = MetadataEditor.Toolbar.Resources.ViewMetadataCmd_Tooltip;
            VideoId = "C2a2x00p0V8";
            _bitmap = ImageManager.GetBitmap(_name);
        }
        #endregion

        #region Public & Protected Methods

        public override bool Enabled
        {
            get
            {
                var doc = Document as IMxDocument;
                if (doc == null)
                    return false;

                // The selection is taken as a plain object; GetLayerMetadata decides whether it
                // carries metadata.
                var obj = doc.GetSelectedObject<object>();
                if (MetadataStylesheetManager.GetLayerMetadata(obj) != null)
                    return true;

                return false;
            }
        }

        public override string StatisticsName
        {
            get { return "MetadataViewer"; }
        }
        #endregion

        #region Protected & Private Methods
        protected override void OnCreate()
        { _settings = MetadataStylesheetManager.Instance; }

        protected override void DoExecute()
        {
            // The Enabled checks are repeated here, and the method returns without a message when
            // they fail.
            var doc = Document as IMxDocument;
            if (doc == null)
                return;

            var obj = doc.GetSelectedObject<object>();

            var metadata = MetadataStylesheetManager.GetLayerMetadata(obj);
            if (metadata == null)
                return;

            // Captured before the try so both catch blocks can parent their message boxes to it.
            var parentWindow = Owner;

            try
            {
                // Loads the ArcGIS synchronize extension, which the item uses together with the
                // custom synchronizer.
                var ext = new ExtensionLocator(Application);
                var synchronizer = ext.LoadSynchronizeExtension();

                CustomSynchronizer customSynchronizer = MetadataManagerCreator.CreateMetadataCustomSynchronizer();

                var item = new MetadataItemInfo(obj, metadata)
                {
                    Synchronizer = synchronizer,
                    CustomSynchronizer = customSynchronizer
                };

                // The manager is named and initialized from the item, given the security manager,
                // and loaded with the item's XML; GetUnprotectedXml later reads that XML back for
                // display.
                var mgr = MetadataManagerCreator.CreateMetadataManager();
                mgr.ItemName = item.Name;
                item.Initialize(mgr);
                mgr.SecurityManager = SecurityManagerSingleton.Instance;
                mgr.SetXml(item.XmlContents);

                // The using block disposes the form once the dialog returns, after the stylesheet
                // has been read.
                using (var viewer = new MetadataViewerForm())
                {
                    viewer.Stylesheets = _settings.AvailableStylesheets;
                    viewer.DefaultStylesheet = _settings.SelectedStylesheet;
                    viewer.ShowInTaskbar = false;
                    viewer.Caption = item.Name;
                    viewer.LoadXml(mgr.GetUnprotectedXml());
                    // Open-time tracking uses StatisticsName ("MetadataViewer") and starts just
                    // before the dialog is shown.
                    StatisticsRegistry.StartTracking(StatisticsName, Statistics.StatisticsPropertyType.OpenTime);
                    GuiSettingsManager.ShowDialog("Metadata Viewer", viewer, parentWindow);
                    // Save last settings
                    if (viewer.DefaultStylesheet != null)
                        _settings.SelectedStylesheet = viewer.DefaultStylesheet;
                }
            }
            catch (InvalidAssemblyException ex)
            {
                // The library-load error text is formatted with the InvalidAssemblyException
                // message.
                MessageBox.Show(parentWindow, string.Format(MetadataEditor.Toolbar.Resources.SR_ErrorLoadingLibrary_0, ex.Message), MetadataEditor.Toolbar.Resources.SR_Error,
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception)
            {
                // Any other failure gets a generic message, and the exception details are not
                // shown.
                MessageBox.Show(parentWindow, MetadataEditor.Toolbar.Resources.SR_UnexpectedErrorLoadingTemplate, MetadataEditor.Toolbar.Resources.SR_Error,
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
