/*
 * Shows a two-choice dialog asking whether the Edit in Excel tool should run with its UI, and
 * stores the answer on the tool singleton. The view model supplies the dialog's title, text and
 * help id, plus one command per choice. Each command needs the dialog itself as its parameter. It
 * sets UseUI to its own value and AskAboutUI to false on the same tool instance, then closes the
 * dialog on the dialog's dispatcher thread.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Exceptions;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.EditInExcel;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class EditInExcelUseUIViewModel : BaseMultipleOptionsViewModel
    {        
        public EditInExcelUseUIViewModel()            
        {
            // Exactly two options are offered, and both write to the same singleton, so whichever
            // one is run last decides the stored setting.
            Commands = new CommandViewModel[2] { new global::IxdaVan.RunWithUIEditInExcelCommand(), new global::IxdaVan.SkipUIEditInExcelCommand() };
        }

        public override int? HelpId
        {
            get
            {
                // The help id comes from a lookup keyed by the tool's Name, so it follows whatever
                // name the singleton reports, and it may be null because the property is an int?.
                return global::IxdaVan.ErrorCodeMap2.GetErrorCode(XtSingleton<XtEditInExcelTool>.Instance.Name);
            }
        }
        public override String InformationHeader
        {
            get
            {
                return Resources.EditInExcelRunWithUIDialog_Title;
            }
        }
        public override String InformationText
        {
            get
            {
                // Three resource strings are joined with a blank line (two CRLFs) between each
                // pair, giving three separate paragraphs in the dialog.
                return Resources.EditInExcelRunWithUIDialog_RunWithUIQuestion + "\r\n\r\n" +
                    Resources.EditInExcelRunWithUIDialog_RunWithUI_Description + "\r\n\r\n" +
                    Resources.EditInExcelRunWithUIDialog_OptionCanBeChangedLater;
            }
        }
    }
}

namespace IxdaVan
{
    internal sealed class RunWithUIEditInExcelCommand : CommandViewModel
    {
        public RunWithUIEditInExcelCommand()
        {
            Name = Resources.EditInExcelRunWithUIDialog_RunWithUI_DisplayName;
        }
        public override ICommand CreateCommand()
        {
            return new RelayCommand((p) =>
            {
                MultipleOptionsDialog Dialog;
                // A null parameter, or anything that is not the dialog, makes the command return
                // at once without touching the tool or closing anything.
                if ((Dialog = p as MultipleOptionsDialog) == null)
                    return;
                try
                {
                    XtEditInExcelTool Tool = XtSingleton<XtEditInExcelTool>.Instance;
                    // Both flags are set before the close is attempted, so the tool keeps the
                    // choice even if closing the window throws.
                    Tool.UseUI = true;
                    Tool.AskAboutUI = false;
                    // Off the UI thread, BeginInvoke only queues the close, so the window may
                    // still be open when this lambda returns; on the UI thread it closes at once.
                    if (!Dialog.Dispatcher.CheckAccess())
                        Dialog.Dispatcher.BeginInvoke(new Action<bool>(Dialog.CloseWindow), true);
                    else
                        Dialog.CloseWindow(true);
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, so the dialog can stay open, and the
                    // flags may already have been changed.
                    Logger.Error(ex);
                }
            });
        }
    }

    internal sealed class SkipUIEditInExcelCommand : CommandViewModel
    {
        public SkipUIEditInExcelCommand()
        {
            Name = Resources.EditInExcelRunWithUIDialog_SkipUI_DisplayName;
        }
        public override ICommand CreateCommand()
        {
            return new RelayCommand((p) =>
            {
                MultipleOptionsDialog Dialog;
                if ((Dialog = p as MultipleOptionsDialog) == null)
                    return;
                try
                {
                    XtEditInExcelTool Tool = XtSingleton<XtEditInExcelTool>.Instance;
                    // Mirrors the run-with-UI command, but stores UseUI as false.
                    Tool.UseUI = false;
                    Tool.AskAboutUI = false;
                    if (!Dialog.Dispatcher.CheckAccess())
                        Dialog.Dispatcher.BeginInvoke(new Action<bool>(Dialog.CloseWindow), true);
                    else
                        Dialog.CloseWindow(true);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            });
        }
    }
}
