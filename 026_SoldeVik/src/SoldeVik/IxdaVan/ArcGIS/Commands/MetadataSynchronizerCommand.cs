/*
 * Runs metadata synchronization for the object selected in the ArcMap document and reports the
 * outcome in a message box. The command is enabled only when the selection has layer metadata. On
 * click it loads the synchronize extension and asks it to update the selection's metadata.
 * Read-only, wrong-password and other failures are each logged and shown with their own message
 * and icon.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using MetadataEditor.Toolbar;
using MetadataEditor.Toolbar.Extensions;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Images;
using IxdaVan;
using IxdaVan.Security.Cryptography;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None),
         ComVisible(true),
         Guid("816029f8-f5fb-4464-a1ab-5954d1e053fd"),
         ProgId("MetadataEditor.Toolbar.MetadataSynchronizerCommand")]
    public sealed class MetadataSynchronizerCommand : SoldeVikPaidCommand
    {
        public const string _NAME = "SoldeVik_SyncMetadataCommand";

        public MetadataSynchronizerCommand()
        {
            // Same value as _NAME; the bitmap below is looked up by this name.
            _name = "SoldeVik_SyncMetadataCommand";
            _caption = Resources.SynchronizeMetadataCmd_Caption;
            _message = Resources.SynchronizeMetadataCmd_Message;
            _toolTip = Resources.SynchronizeMetadataCmd_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);
            _helpContextId = 989;
            VideoId = "SoldeVik_SyncMetadata";
        }

        public override bool Enabled
        {
            get
            {
                IMxDocument doc = Document as IMxDocument;
                // Both conditions must hold: the document must be an ArcMap document, and the
                // stylesheet manager must return metadata for the current selection.
                return (doc != null) && (MetadataStylesheetManager.GetLayerMetadata(doc.GetSelectedObject<object>()) != null);
            }
        }

        protected override void DoExecute()
        {
            IMxDocument doc = Document as IMxDocument;
            if (doc == null)
                return;

            var o = doc.GetSelectedObject<object>();
            if (o == null)
                return;

            var xtBridge = new ExtensionLocator(Application);
            // If the extension cannot be loaded, the command ends without any message to the user.
            MetadataSynchronizeExtension synchExt = xtBridge.LoadSynchronizeExtension();

            if (synchExt == null)
                return;

            // Built once, before the try, and used in the caption of every outcome box; an
            // exception thrown here is not handled by the catches below.
            string parentName = string.Format(Resources.SynchronizeMetadataCmd_ParentLayerName, MetadataStylesheetManager.GetLayerName(o));

            IWin32Window ownerWindow = Owner;

            try
            {
                synchExt.UpdateLayersMetadata(o);
                MessageBox.Show(ownerWindow, Resources.MetadataSynchronizerCommand_Message1, string.Format(Resources.MetadataSynchronizerCommand_Message0, parentName), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (ReadOnlyException roe)
            {
                Logger.Error(roe);
                MessageBox.Show(ownerWindow, Resources.MetadataSynchronizerCommand_Message4, string.Format(Resources.MetadataSynchronizerCommand_Message0, parentName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (PasswordIncorrectException pie)
            {
                Logger.Error(pie);
                MessageBox.Show(ownerWindow, Resources.MetadataSynchronizerCommand_Message2, string.Format(Resources.MetadataSynchronizerCommand_Message0, parentName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MessageBox.Show(ownerWindow, Resources.MetadataSynchronizerCommand_Message3, string.Format(Resources.MetadataSynchronizerCommand_Message0, parentName), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
