using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public abstract class XtBaseVM : INotifyPropertyChanging,
        INotifyPropertyChanged,
        IXtNotifyDataErrors
    {
        protected XtBaseVM()
        {
            Messages = new XtViewModelMessages(this);
        }

        #region Fields

        public XtViewModelMessages Messages { get; }

        #endregion

        #region Overrides

        public virtual string Error
        {
            get
            {
                var delimiter = Environment.NewLine;

                return string.Join(
                    delimiter,
                    Messages.GetErrors().Select(e => e.Message));
            }
        }

        public virtual string Warning
        {
            get
            {
                var delimiter = Environment.NewLine;

                return string.Join(
                    delimiter,
                    Messages.GetWarnings().Select(w => w.Message));
            }
        }

        public virtual bool HasErrors => Messages.HasMessages();

        public virtual IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                return Enumerable.Empty<XtViewModelMessage>();

            return Messages.GetMessages(propertyName);
        }

        public void OnErrorsChanged(string propertyName = "")
        {
            ErrorsChanged?.Invoke(
                this,
                new DataErrorsChangedEventArgs(propertyName));
        }
        #endregion

        #region Implements INotifyPropertyChanged and INotifyPropertyChanging

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Raises a change notification for the property named by the expression.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var propertyName = ReflectionUtils.GetName(propertyExpression);
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Notifies listeners that a set of properties have changed.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("mwrtt", 60064));

            foreach (var propertyName in propertyNames)
                OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event directly.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises a changing notification for the property named by the expression.
        /// </summary>
        protected void OnPropertyChanging<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("mwr%uwt", 58433));

            var propertyName = ReflectionUtils.GetName(propertyExpression);
            OnPropertyChanging(propertyName);
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanging"/> event directly.
        /// </summary>
        protected virtual void OnPropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="TValue">Type of the property.</typeparam>
        /// <param name="field">Reference to a property with both getter and setter.</param>
        /// <param name="newValue">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners. This
        /// value is optional and can be provided automatically when invoked from compilers that
        /// support CallerMemberName.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetProperty<TValue>(ref TValue field, TValue newValue, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, newValue))
                return false;

            OnPropertyChanging(propertyName);
            field = newValue;
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion

    }
}
