/*
 * A toolbar toggle that turns automatic rendering on or off for the current focus map through the
 * thematic mapper extension. OnCreate has to run first so the extension can be found. DoExecute
 * then flips the command's own checked flag and stores it in the extension, keyed by the focus
 * map. SetChecked lets other code set the flag without telling the extension.
 */
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.ArcGIS.Extensions;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Summary description for AutoRenderingCmd.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.AutoRenderingCmd")]
    [ComVisible(true)]
    [Guid("4BF65D39-5010-4092-B69A-4A4F972CC66E")]
    public sealed class AutoRenderingCmd : SoldeVikPaidCommand
    {
        private const string CommandName = "AutoRendering";
        private bool _checked;
        private ThematicMapperExtension _ext;

        public AutoRenderingCmd()
        {
            _name = CommandName;
            _caption = Resources.LocalizedText032;
            _toolTip = Resources.LocalizedText032;
            _message = Resources.LocalizedText042;
            _bitmap = ImageManager.GetBitmap(_name);
            _checked = false;
        }

        protected override void OnCreate()
        {
            // The "B" format writes the GUID inside braces, which is the form UIDClass takes for a
            // CLSID.
            var uid = new UIDClass { Value = typeof(ThematicMapperExtension).GUID.ToString("B") };
            _ext = Application.FindExtensionByCLSID(uid) as ThematicMapperExtension;
        }

        public override bool Enabled => true;

        /// <summary>
        /// if you want to add a checkmark on the toolbar/menu
        /// </summary>
        public override bool Checked => _checked;

        public void SetChecked(bool check)
        {
            _checked = check;
        }

        protected override void DoExecute()
        {
            // If the extension was not found, a click changes nothing, not even the checkmark.
            if (_ext != null)
            {
                // One flag serves every map. After the focus map changes, the checkmark shows the
                // last toggle or SetChecked value rather than reading the extension.
                _checked = !_checked;
                _ext[((IMxDocument)Document).FocusMap] = _checked;
            }
        }
    }
}
