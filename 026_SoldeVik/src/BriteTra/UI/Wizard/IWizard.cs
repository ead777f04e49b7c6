using System;
using System.Windows.Input;
using System.Windows.Controls;

namespace BriteTra.UI.Wizard
{
    /// <summary>
    /// Provides the interface that must be followed by view models associated
    /// with wizards.  Wizard view models require:
    /// 1. A way to move from one step (view) to another, namely MoveNextCommand
    /// and MovePreviousCommand.
    /// 2. IsLastStep to enable the Finish button.
    /// </summary>
    public interface IWizardViewModel
    {

        /// <summary>
        /// Advances the wizard to the next step; its CanExecute should gate the Next button.
        /// </summary>
        System.Windows.Input.ICommand MoveNextCommand
        {
            get;
        }

        System.Windows.Input.ICommand MovePreviousCommand
        {
            get;
        }

        /// <summary>
        /// True on the final step, which enables Finish in place of Next.
        /// </summary>
        bool IsLastStep
        {
            get;
        }
    }

    /// <summary>
    /// A step in the wizard must have a View and a ViewModel associated with it.  The
    /// ViewType tells the corresponding view model the type of its matching view.
    /// </summary>
    public interface IProvideViewType
    {
        /// <summary>
        /// The view type lets the wizard create the view that matches each step's view model.
        /// </summary>
        Type ViewType
        {
            get;
        }
    }
}
