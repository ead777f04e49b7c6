/*
 * Opens the table and layer tool dialogs for a document and one of its table-of-contents items.
 * Each method obtains a tool, wraps it with the document and item in a view model, and makes that
 * view model the DataContext of a wizard window. It then hands the window to
 * GuiSettingsManager.ShowDialog with the tool's Name and the owner handle. The view model sits in
 * a using block, so it is disposed when ShowDialog returns or throws. The class keeps no state
 * between calls.
 */
using System;
using System.Windows;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.AddXYZ;
using SoldeVik.IxdaVan.Tools.EditInExcel;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    public static class XtToolLauncher
    {
        /// <summary>
        /// The owner handle goes to ShowDialog unchanged. The document and tocItem go only to the
        /// view model, so any checks on them happen there.
        /// </summary>
        public static void ShowDropFields(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            // The tool is read from XtSingleton<T>.Instance rather than constructed here, so
            // repeated calls get whatever instance that property returns.
            var tool = XtSingleton<XtDropFieldsTool>.Instance;

            using (var vm = new XtDropFieldsVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                // ShowDialog receives the tool's Name as its first argument, and every sibling
                // method follows the same order of arguments.
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowModifyTable(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            var tool = XtSingleton<XtModifyTableTool>.Instance;

            // This view model takes an extra leading argument, passed as null here, ahead of the
            // tool, document and item that the other view models take.
            using (var vm = new XtModifyTableViewModel(null, tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowAddXYZ(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            var tool = XtSingleton<XtAddXYZTool>.Instance;

            using (var vm = new XtAddXYZVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowTableStatistics(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            var tool = XtSingleton<XtTableStatisticsTool>.Instance;

            using (var vm = new XtTableStatisticsVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowTable2File(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            var tool = XtSingleton<XtTable2FileTool>.Instance;

            using (var vm = new XtTable2FileVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }

        }

        public static void ShowTable2Excel(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            var tool = XtSingleton<XtTable2ExcelTool>.Instance;

            using (var vm = new XtTable2ExcelVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowTable2ExcelTemplate(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            // This follows the same steps as ShowTable2Excel but uses the template export tool and
            // its own view model.
            var tool = XtSingleton<XtExportTableTemplateToXlsxTool>.Instance;

            using (var vm = new XtTableTemplateToXlsxVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowSplitByAttributes(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            var tool = XtSingleton<XtSplitLayerByAttributesTool>.Instance;

            using (var vm = new XtSplitLayerByAttributesVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowAggregate(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            var tool = XtSingleton<XtAggregateUITool>.Instance;

            using (var vm = new XtAggregateVM(tool, document, tocItem))
            {
                var wizardWindow = new XtWizardForm() { DataContext = vm };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }

        public static void ShowEditInExcel(IntPtr owner, IXtDocument document, IXtTocItem tocItem)
        {
            // This is the only tool built with new on each call instead of read from XtSingleton,
            // so each dialog opened here works with its own tool object.
            var tool = new XtEditInExcelTool();

            using (var vm = new XtEditInExcelVM(tool, document, tocItem))
            {
                // This is the only launcher that uses XtSimpleWizardWindow instead of
                // XtWizardForm. ExecuteTool and ShowSuccessMessage are set in the initializer, so
                // they are in place before ShowDialog receives the window.
                var wizardWindow = new XtSimpleWizardWindow()
                {
                    DataContext = vm,
                    ExecuteTool = true,
                    ShowSuccessMessage = false
                };
                GuiSettingsManager.ShowDialog(tool.Name, wizardWindow, owner);
            }
        }
    }
}
