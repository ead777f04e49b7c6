/*
 * Groups what a tool view model exposes for help, saving, running as a script, screenshots,
 * customization and video links. These take the form of get-only flags, a SaveCommand and
 * event-argument payloads. Extending INotifyPropertyChanged lets bound views pick up changes to
 * these read-only values.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public interface IXtButtonListOptionalVM : INotifyPropertyChanged
    {
        string HelpName { get; }
        void ShowHelp();
        bool CanSave { get; }
        bool CanRunAsScript { get; }
        bool CanScreenshot { get; }
        bool IsCustomizable { get; }
        bool IsEnabledScreenshot { get; }
        bool IsEnabledSave { get; }
        string VideoLink { get; }
        string VideoId { get; }
        ICommand SaveCommand { get; }
        XtToolParametersEventArgs PythonScriptParameters { get; }
        XtComponentEventArgs ReportParameters { get; }
        XtComponentEventArgs CustomTool { get; }
    }
}
