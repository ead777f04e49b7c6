using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using BriteTra.Common;
using BriteTra.UI.Wizard.Models;
using SoldeVik.Utils.Configurator;

namespace BriteTra.UI.Wizard
{
    /// <summary>
    /// Wizard view model. Responsible for flow of wizard steps.
    /// </summary>
    /// <typeparam name="TObject">Object business object type</typeparam>
    public class WizardViewModel<TObject> : INotifyPropertyChanged, IWizardViewModel
    {
        /// <summary>
        /// The wizard specific object
        /// </summary>
        private readonly TObject _object;

        /// <summary>
        /// Manages wizard steps
        /// </summary>
        private readonly StepManager<TObject> _stepManager = new StepManager<TObject>();

        /// <summary>
        /// Provides the ability to advance to the next step in the wizard
        /// </summary>
        private RelayCommand _moveNextCommand;

        /// <summary>
        /// Provides the ability to retreat to a previous step in the wizard
        /// </summary>
        private RelayCommand _movePreviousCommand;

        /// <summary>
        /// Provides the ability to launch documentation for the current
        /// step of the wizard.
        /// </summary>
        private RelayCommand _showHelpCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardViewModel{TObject}"/> class.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public WizardViewModel(TObject obj)
        {
            _object = obj;
        }

        /// <summary>
        /// Gets the ViewModels to associate with the views
        /// </summary>
        public IList<CompleteStep<TObject>> Steps
        {
            // Wrapping the manager's list keeps callers from adding or removing steps directly;
            // the wrapper is rebuilt on every read, so changes the manager makes after routing
            // show through it.
            get { return new ReadOnlyCollection<CompleteStep<TObject>>(_stepManager.Steps); }
        }

        /// <summary>
        /// Gets the wizard specific business object.
        /// </summary>
        public TObject BusinessObject
        {
            get { return _object; }
        }

        /// <summary>
        /// Want to know if we have reached the last step in the wizard
        /// </summary>
        public bool IsLastStep
        {
            // Throws if no steps have been provided yet, since the current node is null until
            // ProvideSteps runs.
            get
            {
                //It is the last step if next is null (meaning there's no
                //more steps after the current step.
                return CurrentLinkedListStep.Next == null;
            }
        }

        /// <summary>
        /// Get the CompleteStep associated with the LinkedListNode that reflects the current step in the
        /// manager's list of steps.
        /// </summary>
        public LinkedListNode<CompleteStep<TObject>> CurrentLinkedListStep
        {
            get { return _stepManager.CurrentLinkedListStep; }
            private set
            {
                //It is not necessary to do anything if the new setting for the current
                //step is the same as it already is.
                if (value == _stepManager.CurrentLinkedListStep)
                {
                    return;
                }
                // The step must be switched before the notifications go out, so bound views
                // reading IsLastStep or the current node see the new step.
                SetStepAsCurrent(value);
                // IsLastStep is raised here because it is computed from the current node and has
                // no setter of its own to notify.
                OnPropertyChanged(ReflectionUtils.GetName(() => IsLastStep));
                OnPropertyChanged(ReflectionUtils.GetName(() => CurrentLinkedListStep));
            }
        }

        /// <summary>
        /// Gets the move previous command.
        /// </summary>
        /// <value>The move previous command.</value>
        public ICommand MovePreviousCommand
        {
            get {
                // The command is created once on first use and reused, so bindings always hold the
                // same instance.
                return _movePreviousCommand ?? (_movePreviousCommand =
                           new RelayCommand(
                               parameter => MoveToPreviousStep(),
                               parameter => CanMoveToPreviousStep));
            }
        }

        /// <summary>
        /// Gets the move next command.
        /// </summary>
        /// <value>The move next command.</value>
        public ICommand MoveNextCommand
        {
            get
            {
                return _moveNextCommand ?? (_moveNextCommand =
                           new RelayCommand(
                               parameter => MoveToNextStep(),
                               parameter => CanMoveToNextStep));
            }
        }

        /// <summary>
        /// Gets the show help command.
        /// </summary>
        /// <value>The show help command.</value>
        public ICommand ShowHelpCommand
        {
            get
            {
                return _showHelpCommand ?? (_showHelpCommand =
                           new RelayCommand(
                               parameter => ShowHelp(),
                               parameter => CanShowHelp));
            }
        }

        /// <summary>
        /// Indicates whether the wizard can move to a previous step.
        /// </summary>
        private bool CanMoveToPreviousStep
        {
            //We can move to a previous step as long as there's a LinkedListNode representing
            //the previous step.
            get { return CurrentLinkedListStep.Previous != null; }
        }

        /// <summary>
        /// Indicates whether the wizard can move to a next step.
        /// </summary>
        private bool CanMoveToNextStep
        {
            // The null check comes first so that validation is never run on an empty wizard, and
            // validation is asked before the next node is checked.
            get
            {
                //Obviously we cannot move ahead if we already are the last step.
                //Also, if the current step cannot move ahead because of some
                //validation, it still cannot move ahead.
                return CurrentLinkedListStep != null &&
                       CurrentLinkedListStep.Value.ViewModel.IsValid() &&
                       CurrentLinkedListStep.Next != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can show help.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can show help; otherwise, <c>false</c>.
        /// </value>
        private bool CanShowHelp
        {
            get
            {
                // HelpTopic is a nullable int, so a step without help disables the command rather
                // than opening an empty topic.
                return CurrentLinkedListStep != null &&
                       CurrentLinkedListStep.Value.ViewModel != null &&
                       CurrentLinkedListStep.Value.ViewModel.HelpTopic != null;
            }
        }

        /// <summary>
        /// Moves to the previous step.
        /// </summary>
        private void MoveToPreviousStep()
        {
            if (CanMoveToPreviousStep)
            {
                // Going back does no rerouting and does not clear the Visited flag of the step
                // being left.
                CurrentLinkedListStep = CurrentLinkedListStep.Previous;
            }
        }

        /// <summary>
        /// Moves to the next step.
        /// </summary>
        private void MoveToNextStep()
        {
            // The guard is repeated here because the command can be executed without asking
            // CanExecute first.
            if (CanMoveToNextStep)
            {
                //Now that we're moving to the next step, reorder our linked list
                //based on routing.
                _stepManager.ReworkListBasedOn(CurrentLinkedListStep.Value.ViewModel.OnNext());
                // Visited is set on the step being left, not on the one being entered.
                CurrentLinkedListStep.Value.Visited = true;
                // The setter unmarks the old step, marks the new one and calls its BeforeShow
                // before Next is raised.
                CurrentLinkedListStep = CurrentLinkedListStep.Next;
                // Listeners get the step that has just become current, after BeforeShow has
                // already run on it.
                OnNext(CurrentLinkedListStep.Value);
            }
        }

        /// <summary>
        /// Shows the help.
        /// </summary>
        private void ShowHelp()
        {
            if (CanShowHelp)
            {
                // Only reached when HelpTopic has a value, so reading Value cannot throw here.
                IxdaVan.HelpService.Instance.ShowHelpTopicById(null, CurrentLinkedListStep.Value.ViewModel.HelpTopic.Value);
            }
        }

        /// <summary>
        /// Sets the step as current.
        /// </summary>
        /// <param name="step">The step.</param>
        private void SetStepAsCurrent(LinkedListNode<CompleteStep<TObject>> step)
        {
            //Unmark the current step
            if (CurrentLinkedListStep != null)
            {
                // The old step is unmarked before the manager changes, so at most one step reports
                // itself as current.
                CurrentLinkedListStep.Value.ViewModel.IsCurrentStep = false;
            }
            //Set the new step as the current step in the step manager.
            _stepManager.CurrentLinkedListStep = step;
            // A null step leaves the wizard with no current step and no BeforeShow call.
            if (step != null)
            {
                step.Value.ViewModel.IsCurrentStep = true;
                //Let the step know that it's about to be shown on screen.
                step.Value.ViewModel.BeforeShow();
            }
        }

        /// <summary>
        /// Provide the wizard with steps to guide user input for this wizard.
        /// </summary>
        /// <param name="steps">The steps.</param>
        public void ProvideSteps(List<CompleteStep<TObject>> steps)
        {
            // Calling this again replaces the steps and resets the wizard to the first step, but
            // it does not raise property change notifications.
            _stepManager.ProvideSteps(steps);
            // SetStepAsCurrent is called directly instead of the property setter, so no property
            // change notifications are raised at startup.
            SetStepAsCurrent(_stepManager.FirstStep);
        }

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Occurs when [next].
        /// </summary>
        public event EventHandler<WizardNextEventArgs<TObject>> Next;

        /// <summary>
        /// Called when [next].
        /// </summary>
        /// <param name="currentStep">The current step.</param>
        protected virtual void OnNext(CompleteStep<TObject> currentStep)
        {
            if (Next != null)
            {
                Next(this, new WizardNextEventArgs<TObject>(currentStep));
            }
        }
    }
}
