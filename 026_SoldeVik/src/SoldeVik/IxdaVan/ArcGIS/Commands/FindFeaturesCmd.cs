/*
 * Registers a COM-visible ArcMap command that opens the find-features window as a modal dialog.
 * The constructor fills in the name, captions, message and bitmap itself rather than handing a
 * tool to the base class. Both Enabled and DoExecute wrap the current document through XtAoFactory
 * each time they are called.
 */
using ESRI.ArcGIS.SystemUI;
using SoldeVik.IxdaVan.Core;
using System.Linq;
using SoldeVik.IxdaVan.Tools;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.ViewModel.FindFeatures;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Statistics;
using System.Runtime.InteropServices;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("AB2FDE15-C68B-4B1F-B4B1-98B14F16211F")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FindFeaturesCmd")]
    public sealed class FindFeaturesCmd : SoldeVikPaidCommand
    {
        public FindFeaturesCmd()
            : base()
        {
            // The bitmap lookup below is keyed on this name, so _name must be set before _bitmap.
            _name = XtSingleton<XtFindFeaturesTool>.Instance.Name;
            _caption = _toolTip = SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceText43;
            _message = SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceText42;
            _bitmap = ImageManager.GetBitmap(_name);
        }

        public override bool Enabled
        {
            get
            {
                var document = XtAoFactory.Instance.ConstructXtDocument(Document);
                // True only if at least one selected layer is an IXtFeatureLayer that is both
                // Valid and HasOID. A selection with no such layer leaves the command disabled.
                return document.SelectedLayers.OfType<IXtFeatureLayer>().Any(x => x.Valid && x.HasOID);
            }
        }

        protected override void DoExecute()
        {
            var document = XtAoFactory.Instance.ConstructXtDocument(Document);

            var win = new XtFindFeaturesWindow();
            var ioProvider = new XtFindFeaturesIOProvider(win);
            // The view model is disposed as soon as ShowDialog returns, so it lives only as long
            // as the dialog.
            using (var viewModel = new XtFindFeaturesVM(document, ioProvider))
            {
                win.DataContext = viewModel;
                // Open-time tracking starts just before the dialog is shown, under the same
                // StatisticsName key that the dialog uses.
                StatisticsRegistry.StartTracking(StatisticsName, StatisticsPropertyType.OpenTime);
                GuiSettingsManager.ShowDialog(StatisticsName, win, Owner.Handle);
            }
        }
    }
}
