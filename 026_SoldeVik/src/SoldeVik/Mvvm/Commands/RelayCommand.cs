/*
 * Implements bindable commands whose can-execute answer is computed asynchronously and then
 * cached. RelayCommand is the abstract base: it subscribes to PropertyChanged on the objects a
 * can-execute expression depends on, turns each notification into RefreshState, exposes lock and
 * failure state, and detaches from those objects in Dispose. AsyncRelayCommand, built by Create,
 * queries its can-execute delegate in the background, stores the answer and raises
 * CanExecuteChanged only when the answer flips. An execute request that arrives before any answer
 * exists is parked and replayed when the query finishes.
 */
namespace SoldeVik.Mvvm.Commands
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Common;
    using global::IxdaVan;

    public abstract class RelayCommand : BindableBase, IDisposable, ILockableCommand, ICommand
    {
        /// <summary>
        /// Null when the command was built without an expression; HookupNotifyChanged then
        /// subscribes to nothing.
        /// </summary>
        private readonly Expression<Func<bool>> canExecuteExpression;
        /// <summary>
        /// Weak references, so this list alone does not keep the observed objects alive; Dispose
        /// walks it to unsubscribe.
        /// </summary>
        private List<WeakReference<INotifyPropertyChanged>> subscribedListeners;

        public event EventHandler CanExecuteChanged;

	    private RelayCommand() { }
        private RelayCommand(Expression<Func<bool>> canExecuteExpression)
	    {
            this.canExecuteExpression = canExecuteExpression;
            this.HookupNotifyChanged();
	    }

        /// <summary>
        /// Collects the distinct INotifyPropertyChanged objects that ExpressionScanner yields from
        /// the expression body and attaches OnTargetPropertyChanged to each one. Distinct keeps an
        /// object that appears several times in the expression from being subscribed, and so
        /// refreshed, more than once.
        /// </summary>
        private void HookupNotifyChanged()
        {
            if (this.canExecuteExpression == null) return;
            var notifyObjects = ExpressionScanner.EnumerateDependencies(this.canExecuteExpression.Body)
                .Distinct();
            var listeners = notifyObjects
                .Select(o => new WeakReference<INotifyPropertyChanged>(o))
                .ToList();
            this.subscribedListeners = listeners;
            foreach (var weakReference in listeners)
            {
                INotifyPropertyChanged target;
                // A target already collected has nothing to subscribe to and is skipped.
                if (!weakReference.TryGetTarget(out target)) continue;
                target.PropertyChanged += this.OnTargetPropertyChanged;
            }
        }

        /// <summary>
        /// Any property change on any observed object triggers a refresh, whatever the property
        /// name.
        /// </summary>
        private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RefreshState();
        }

        private void OnCanExecuteChanged()
        {
            var handler = this.CanExecuteChanged;
            if (handler == null) return;
            handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The base version only raises CanExecuteChanged; AsyncRelayCommand overrides it to re-run
        /// its background query.
        /// </summary>
        public virtual void RefreshState()
        {
            this.OnCanExecuteChanged();
        }

        public abstract bool CanExecute(object parameter = null);
        public abstract void Execute(object parameter = null);

        /// <summary>
        /// Disposing the returned object unlocks the command. The flag is a plain bool with no
        /// count, so disposing any one of several overlapping locks clears it.
        /// </summary>
        public IDisposable Lock()
        {
            return new CommandLock(this);
        }

        private bool isLocked;
        public bool IsLocked
        {
            get { return this.isLocked; }
            set
            {
                this.isLocked = value;
                // Raised on every set, even when the value is unchanged, so bound controls
                // re-query CanExecute.
                this.OnCanExecuteChanged();
            }
        }
        public bool IsFailed
        {
            get { return this.LastFailureException != null; }
        }
        private Exception lastFailureException;
        public Exception LastFailureException
        {
            get { return this.lastFailureException; }
            protected set
            {
                this.SetProperty(ref this.lastFailureException, value);
                // IsFailed is derived from this field, so it is signalled here as well so that
                // bindings to it refresh.
                this.OnPropertyChanged(() => this.IsFailed);
            }
        }

        /// <summary>
        /// This is the factory for the async command. A null canExecuteFunc falls back to a
        /// delegate that always answers true.
        /// </summary>
        public static IAsyncCommand Create(Func<Task> executeFunc,
            Func<Task<bool>> canExecuteFunc = null, 
            bool isAlreadyComplete = false)
        {
            if (executeFunc == null) throw new ArgumentNullException("executeFunc");
            return new AsyncRelayCommand(executeFunc, canExecuteFunc, isAlreadyComplete);
        }

        #region AsyncRelayCommand
        private class AsyncRelayCommand : RelayCommand, IResettable, IAsyncCommand
        {
            private readonly Func<Task> executeFunc;
            private readonly Func<Task<bool>> canExecuteFunc;
            private static readonly Func<Task<bool>> DefaultCanExecute =
                () => Task.FromResult(true);

            private bool isExecuting;
            private bool isCanExecuteChecking;
            private bool isComplete;
            /// <summary>
            /// Set when a query is requested while another is running, so the running query starts
            /// one more pass when it ends.
            /// </summary>
            private bool innerNeedCanExecuteRecheck;
            /// <summary>
            /// Marks a parked execute request that waits for the first can-execute answer;
            /// innerCommandParameter holds its argument.
            /// </summary>
            private bool innerNeededExecuting;
            private object innerCommandParameter;
            private bool canExecuteResult;
            private bool hasCanExecuteResult;

            public AsyncRelayCommand(Func<Task> executeTask,
                Expression<Func<bool>> canExecuteExpression,
                bool isAlreadyComplete) 
                : base(canExecuteExpression)
            {
                this.executeFunc = executeTask;
                if (canExecuteExpression == null)
                {
                    this.canExecuteFunc = DefaultCanExecute;
                }
                else
                {
                    // The compiled expression runs through Task.Run, so each check is evaluated on
                    // a thread pool thread.
                    var canExecute = canExecuteExpression.Compile();
                    this.canExecuteFunc = () => Task.Run(canExecute);
                }
                this.isComplete = isAlreadyComplete;
            }

            /// <summary>
            /// This constructor calls the parameterless base constructor, so no property-change
            /// listeners are attached.
            /// </summary>
            public AsyncRelayCommand(Func<Task> executeTask, 
                Func<Task<bool>> canExecuteTask,
                bool isAlreadyComplete)
            {
                this.executeFunc = executeTask;
                this.canExecuteFunc = canExecuteTask ?? DefaultCanExecute;
                this.isComplete = isAlreadyComplete;
            }

            public bool IsExecuting
            {
                get { return this.isExecuting; }
                protected set { this.SetProperty(ref this.isExecuting, value); }
            }
            public bool IsComplete
            {
                get { return this.isComplete; }
                protected set { this.SetProperty(ref this.isComplete, value); }
            }
            public bool IsCanExecuteChecking
            {
                get { return this.isCanExecuteChecking; }
                private set { this.SetProperty(ref this.isCanExecuteChecking, value); }
            }

            public event EventHandler Started;
            protected virtual void RaiseStarted()
            {
                var handler = this.Started;
                if (handler == null) return;
                handler(this, EventArgs.Empty);
            }
            public event EventHandler Complete;
            protected virtual void OnCompleted()
            {
                this.IsComplete = true;

                var handler = this.Complete;
                if (handler == null) return;
                handler(this, EventArgs.Empty);
            }
            public event EventHandler<FailureEventArgs> Failed;
            protected virtual void OnFailed(Exception exception)
            {
                this.LastFailureException = exception;

                var handler = this.Failed;
                if (handler == null) return;
                handler(this, new FailureEventArgs(exception));
            }

            protected virtual Task InvokeExecuteFunc(object parameter)
            {
                return this.executeFunc();
            }

            /// <summary>
            /// Clears the running and completion flags only; the cached can-execute answer is kept.
            /// </summary>
            public void Reset()
            {
                this.IsExecuting = false;
                this.IsComplete = false;
            }

            protected bool CanExecuteResult 
            { get { return this.canExecuteResult; } private set { this.canExecuteResult = value; } }
            protected bool HasCanExecuteResult 
            { get { return this.hasCanExecuteResult; } private set { this.hasCanExecuteResult = value; } }

            /// <summary>
            /// Returns true only when an answer is cached and no query is running. Otherwise it
            /// parks the request and returns false, and the query replays it through ExecuteAsync.
            /// A second request while one is parked is dropped, because innerNeededExecuting is
            /// already set.
            /// </summary>
            protected bool EvaluateCanExecute(object parameter)
            {
                if (this.innerNeededExecuting) return false;
                if (this.HasCanExecuteResult && 
                    !this.IsCanExecuteChecking)
                {
                    return true;
                }
                this.innerNeededExecuting = true;
                this.innerCommandParameter = parameter;
                // If a query is already running, it is not started again; the running one will see
                // innerNeededExecuting and replay the request.
                if (!this.HasCanExecuteResult &&
                    !this.IsCanExecuteChecking)
                {
                    this._Exec_BackgroundQueryCanExecute();
                }
                return false;
            }

            public override void RefreshState()
            {
                this._Exec_BackgroundQueryCanExecute();
            }

            /// <summary>
            /// Never waits. It returns the cached answer, which is false until the first background
            /// query completes, and starts that query on first use.
            /// </summary>
            public override bool CanExecute(object parameter = null)
            {
                if (this.IsLocked || this.IsExecuting) return false;
                if (this.canExecuteFunc == null) return true;
                if (!this.HasCanExecuteResult &&
                    !this.IsCanExecuteChecking)
                {
                    this._Exec_BackgroundQueryCanExecute();
                }
                return this.CanExecuteResult;
            }

            /// <summary>
            /// async void, so callers cannot await it; results reach them only through
            /// CanExecuteChanged and the parked execute request. The lock makes the check-and-set
            /// of IsCanExecuteChecking atomic, so only one query runs at a time.
            /// </summary>
            private async void _Exec_BackgroundQueryCanExecute()
            {
                lock (this)
                {
                    if (this.IsCanExecuteChecking)
                    {
                        this.innerNeedCanExecuteRecheck = true;
                        return;
                    }
                    IsCanExecuteChecking = true;
                }
                try
                {
                    var oldCanExecute = this.CanExecuteResult;
                    var canExecute = await this.canExecuteFunc();
                    // Example: the cached value is false and the delegate returns true, so the
                    // values differ, the cache flips to true and one CanExecuteChanged is raised.
                    // An unchanged answer raises nothing.
                    if (oldCanExecute != canExecute)
                    {
                        this.CanExecuteResult = !this.CanExecuteResult;
                        this.OnCanExecuteChanged();
                    }
                    lock (this)
                    {
                        IsCanExecuteChecking = false;
                        HasCanExecuteResult = true;
                    }
                    // A pending recheck wins over a parked execute request; the request stays set
                    // and is replayed after the next pass.
                    if (this.innerNeedCanExecuteRecheck)
                    {
                        this.innerNeedCanExecuteRecheck = false;
                        this._Exec_BackgroundQueryCanExecute();
                    }
                    else if (this.innerNeededExecuting)
                    {
                        this.innerNeededExecuting = false;
                        // Replayed with silent set to true, so a failure is recorded through
                        // OnFailed rather than thrown from this async void method.
                        await this.ExecuteAsync(this.innerCommandParameter, true);
                        this.innerCommandParameter = null;
                    }
                }
                finally
                {
                    // Repeated in finally so that the checking flag is still cleared, and an
                    // answer still marked as present, when the delegate throws.
                    IsCanExecuteChecking = false;
                    HasCanExecuteResult = true;
                }
            }

            /// <summary>
            /// Runs only if EvaluateCanExecute accepts, nothing is running or being checked, and
            /// the cached answer is true. The order matters: EvaluateCanExecute may park the
            /// request for later replay, and the later checks then reject the call outright.
            /// </summary>
            public virtual async Task ExecuteAsync(object parameter = null, bool silent = false)
            {
                if (!this.EvaluateCanExecute(parameter)) return;
                if (this.IsExecuting) return;
                if (this.IsCanExecuteChecking) return;
                if (!this.CanExecuteResult) return;

                this.IsComplete = false;
                try
                {
                    try
                    {
                        this.LastFailureException = null;
                        this.IsExecuting = true;
                        this.OnCanExecuteChanged();

                        this.RaiseStarted();
                        // ConfigureAwait(true) resumes on the captured context, so OnCompleted,
                        // the property setters and their events run there.
                        await this.InvokeExecuteFunc(parameter).ConfigureAwait(true);
                        this.OnCompleted();
                    }
                    catch (Exception e)
                    {
                        this.OnFailed(e);
                        // When silent is false, the exception reaches the awaiting caller after
                        // LastFailureException is set and Failed is raised.
                        if (!silent) throw;
                    }
                }
                finally
                {
                    // Runs whether the task succeeded or failed, so the command becomes executable
                    // again and bound controls are told.
                    this.IsExecuting = false;
                    this.OnCanExecuteChanged();
                }
            }

            /// <summary>
            /// ICommand entry point. It always runs silently, so exceptions surface only through
            /// LastFailureException and Failed.
            /// </summary>
            public override async void Execute(object parameter = null)
            {
                await this.ExecuteAsync(parameter, true);
            }
        }
        private class TypedAsyncRelayCommand<T0> : AsyncRelayCommand
        {
            private readonly Func<T0, Task> parameteredExecuteFunc;
            private readonly Func<object, T0> parameterConverter;

            /// <summary>
            /// The delegate passed to the base constructor is never invoked, because
            /// InvokeExecuteFunc is overridden to call parameteredExecuteFunc with the converted
            /// argument.
            /// </summary>
            public TypedAsyncRelayCommand(Func<T0, Task> parameteredExecute, 
                Func<object, T0> parameterConverter)
                : base(() => parameteredExecute(default(T0)), default(Func<Task<bool>>), false)
            {
                this.parameteredExecuteFunc = parameteredExecute;
                this.parameterConverter = parameterConverter;
            }
            protected override Task InvokeExecuteFunc(object parameter)
            {
                // A supplied converter takes precedence; without one the parameter goes through
                // ConversionExtensions.ConvertTo.
                return this.parameteredExecuteFunc(
                    this.parameterConverter != null
                        ? this.parameterConverter(parameter)
                        : ConversionExtensions.ConvertTo<T0>(parameter, null));
            }
        }
        #endregion AsyncRelayCommand

        #region CommandLock
        private sealed class CommandLock : IDisposable
        {
            private readonly RelayCommand command;
            public CommandLock(RelayCommand command)
            {
                this.command = command;
                command.IsLocked = true;
            }
            public void Dispose()
            {
                this.command.IsLocked = false;
            }
        }
        #endregion CommandLock

        #region IDisposable Members
        /// <summary>
        /// Detaches from every observed object that is still alive; collected targets are skipped.
        /// The weak-reference list itself is not cleared.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.subscribedListeners == null) return;
            using (var targets = this.subscribedListeners.GetEnumerator())
            {
                while (targets.MoveNext())
                {
                    INotifyPropertyChanged target;
                    if (!targets.Current.TryGetTarget(out target)) continue;

                    target.PropertyChanged -= this.OnTargetPropertyChanged;
                }
            }
        }
        #endregion
    }
}
