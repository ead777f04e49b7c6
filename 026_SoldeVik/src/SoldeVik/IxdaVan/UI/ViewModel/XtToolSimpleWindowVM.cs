/*
 * Abstract base view model for tool windows that by default declines to open an output folder and
 * exposes a help-button flag with change notifications.
 */
#region

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public abstract class XtToolSimpleWindowVM : XtBaseToolVM
    {
        protected bool _showHelpButton;

        protected XtToolSimpleWindowVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
        }

        public override bool RequestOpenOutputFolder => false;

        public bool ShowHelpButton
        {
            get => _showHelpButton;
            set
            {
                // Returning early on an unchanged value keeps bindings from getting change
                // notifications that carry no change.
                if (value == _showHelpButton) return;
                OnPropertyChanging("ShowHelpButton");
                _showHelpButton = value;
                OnPropertyChanged("ShowHelpButton");
            }
        }
    }
}
