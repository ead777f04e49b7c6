/*
 * Always-enabled COM-registered ArcMap command that opens the options of the shared
 * XtInteractiveOptions tool. It wraps the ArcMap document through XtAoFactory and builds a
 * disposable view model. It hosts the view model in a simple wizard window that is set not to
 * execute the tool. It starts open-time tracking and then hands the window to GuiSettingsManager.
 */
using System;
using System.Runtime.InteropServices;
using IxdaVan;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("0DAD7393-E68E-4358-B049-58F1A46F86C5")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.InteractiveOptionsCmd")]
    [ComVisible(true)]
    public sealed class InteractiveOptionsCmd : SoldeVikFreeCommand
    {
        public InteractiveOptionsCmd() : base(XtSingleton<XtInteractiveOptions>.Instance)
        {
        }

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        protected override void DoExecute()
        {
            var document = XtAoFactory.Instance.ConstructXtDocument(Document);

            // The using block disposes the view model as soon as GuiSettingsManager.ShowDialog
            // returns.
            using (var viewModel = new XtInteractiveOptionsVM(_xtTool, document))
            {
                var wnd = new XtSimpleWizardWindow
                {
                    DataContext = viewModel,
                    ExecuteTool = false
                };

                // Tracking starts immediately before the dialog, under this command's
                // StatisticsName.
                StatisticsRegistry.StartTracking(StatisticsName, StatisticsPropertyType.OpenTime);

                GuiSettingsManager.ShowDialog(Name, wnd, Owner.Handle);
            }
        }
    }
}
