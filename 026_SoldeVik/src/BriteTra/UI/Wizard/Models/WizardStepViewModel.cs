using System.ComponentModel;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator;

namespace BriteTra.UI.Wizard.Models
{
    /// <summary>
    /// Stepping stones of the wizard
    /// </summary>
    /// <typeparam name="TObject"></typeparam>
    public abstract class WizardStepViewModel<TObject> : INotifyPropertyChanged
    {
        /// <summary>
        /// Wizard specific object
        /// </summary>
        private readonly TObject _object;
        /// <summary>
        /// Used to avoid unnecessary notifications. The view knows if a step is current
        /// via this unique setter.
        /// </summary>
        private bool _isCurrentStep;
        /// <summary>
        /// Initializes a new instance of the <see cref="WizardStepViewModel{TObject}"/> class.
        /// </summary>
        protected WizardStepViewModel(TObject obj)
        {
            _object = obj;
        }
        /// <summary>
        /// Gets the wizard specific business object.
        /// </summary>
        public TObject BusinessObject
        {
            get { return _object; }
        }
        /// <summary>
        /// Gets the help topic.
        /// </summary>
        public virtual int? HelpTopic
        {
            // A null here disables the help command for this step; subclasses override it to
            // supply a topic id.
            get { return null; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is current step.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is current step; otherwise, <c>false</c>.
        /// </value>
        public bool IsCurrentStep
        {
            get { return _isCurrentStep; }
            set
            {
                //Notifications are not needed if the new value is the same.
                if (value == _isCurrentStep)
                {
                    // The wizard sets this on every step change, so the early return keeps
                    // repeated sets from reaching the view.
                    return;
                }
                _isCurrentStep = value;
                OnPropertyChanged(ReflectionUtils.GetName(() => IsCurrentStep));
            }
        }
        /// <summary>
        /// Called when moving to the next step; returns the routing changes.
        /// </summary>
        /// <returns></returns>
        public virtual RouteModifier OnNext()
        {
            // A null result means the current route is kept when the step is left.
            return null;
        }

        /// <summary>
        /// Called before the step is shown.
        /// </summary>
        public virtual void BeforeShow()
        {
        }
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>  Raises the PropertyChanged event if needed. </summary>
        /// <param name="propertyName">The name of the CLR property that has changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Knows if the step is valid to allow user to go ahead.
        /// </summary>
        public abstract bool IsValid();
    }
}
