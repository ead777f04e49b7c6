namespace BriteTra.UI.Common
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// This class allows delegating the commanding logic to methods passed as parameters,
    /// and enables a View to bind commands to objects that are not part of the visual tree.
    /// </summary>
    public class CommandReference : Freezable, ICommand
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandReference), new PropertyMetadata(OnCommandChanged));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(Object), typeof(CommandReference), new PropertyMetadata(Binding.DoNothing, OnCommandParameterChanged));

        private EventHandler canExecuteChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandReference"/> class.
        /// </summary>
        public CommandReference()
        {
            // Blank so WPF bindings don't hit null reference exceptions.
            this.canExecuteChanged = (param0, param1) => { };
        }

        /// <summary>
        /// Gets or sets the command the dependency property is bound to.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return (ICommand)this.GetValue(CommandProperty);
            }

            set
            {
                this.SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command parameter.
        /// </summary>
        public Object CommandParameter
        {
            get
            {
                return this.GetValue(CommandParameterProperty);
            }

            set
            {
                this.SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// This is the event that is subscribed in case the Command does not get initialized immediately.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                EventHandler handler2;
                EventHandler handler = this.canExecuteChanged;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref this.canExecuteChanged, handler3, handler2);
                }
                while (handler != handler2);
            }

            remove
            {
                EventHandler handler2;
                EventHandler handler = this.canExecuteChanged;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref this.canExecuteChanged, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Sets up a function that will be run for the specified parameter when the command is executed. For example, 
        /// add command binding on the xaml front end panel.
        /// </summary>
        /// <param name="parameter">The parameter that is passed when a command is executed.</param>
        /// <returns>Returns a boolean value indicating if a command is executed or not.</returns>
        public Boolean CanExecute(Object parameter)
        {
            return this.Command != null && this.Command.CanExecute(this.GetParameter(parameter));
        }

        /// <summary>
        /// Sets up a function that will be run when the command is executed. For example, add command binding on 
        /// the xaml front end panel.
        /// </summary>
        /// <param name="parameter">The parameter that is passed when a command is executed.</param>
        public void Execute(Object parameter)
        {
            if (this.Command != null)
            {
                this.Command.Execute(this.GetParameter(parameter));
            }
        }

        /// <summary>
        /// When implemented in a derived class, creates a new instance of the <see cref="T:System.Windows.Freezable"/> derived class.
        /// </summary>
        /// <returns>
        /// The new instance.
        /// </returns>
        protected override Freezable CreateInstanceCore()
        {
            return new CommandReference();
        }

        /// <summary>
        /// Makes the instance unmodifiable or tries to make it modifiable.
        /// </summary>
        /// <param name="isChecking">Indicates whether the instance should actually freeze itself or simply report whether it can be frozen.</param>
        /// <returns>
        /// A boolean value indicating if the instance was frozen or not.
        /// </returns>
        protected override Boolean FreezeCore(Boolean isChecking)
        {
            return isChecking ? false : throw new InvalidOperationException("Cannot modify.");
        }

        private Object GetParameter(Object parameter)
        {
            return this.CommandParameter != Binding.DoNothing ? this.CommandParameter : parameter;
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandReference reference = (CommandReference)d;
            if (e.OldValue != null)
            {
                ((ICommand)e.OldValue).CanExecuteChanged -= reference.canExecuteChanged;
            }

            if (e.NewValue != null)
            {
                ((ICommand)e.NewValue).CanExecuteChanged += reference.canExecuteChanged;
            }

            reference.canExecuteChanged(reference, EventArgs.Empty);
        }

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandReference reference = (CommandReference)d;
            reference.canExecuteChanged(reference, EventArgs.Empty);
        }
    }
}
