using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SoldeVik.Mvvm.Common
{
    /// <summary>
    /// Provides common help functions for interacting with the INotifyPropertyChanged 
    /// interface.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers that
        /// support CallerMemberName.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (object.Equals(storage, value)) return false;

            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName"
        /// >Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="expression">A lambda expression representing the property 
        /// that has changed. This should be specified as follows: 
        /// () => SomeProperty</param>
        protected void OnPropertyChanged(Expression<Func<object>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            
            var memberExpression = expression.Body as MemberExpression
                ?? (expression.Body is UnaryExpression ? (expression.Body as UnaryExpression).Operand as MemberExpression : null);
            if (memberExpression != null
                && memberExpression.Member is PropertyInfo)
            {
                this.OnPropertyChanged(memberExpression.Member.Name);
            }
            else
            {
                throw new ArgumentException("The body of expression parameter must be a property expression.");
            }
        }
    }
}
