/*
 * Implements ICommand on top of an execute delegate and an optional can-execute predicate. Each is
 * wrapped in a nested helper that either holds the delegate directly or calls its method by
 * reflection on a weakly referenced target. CanExecute asks the predicate only while it is still
 * reachable, and Execute re-runs CanExecute before invoking the action, so the command does
 * nothing once its owner has been collected. Change notifications come from
 * CommandManager.RequerySuggested, and only when a predicate was given.
 */
using System;
using System.Windows.Input;
using System.Reflection;
using System.Diagnostics;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.UI.Common
{
    internal sealed partial class RelayCommand
        : ICommand
    {
        /// <summary>
        /// Set by every constructor, while _weakFunc stays null when no predicate was passed, which
        /// CanExecute and the event treat as always executable.
        /// </summary>
        readonly WeakAction<object> _weakAction;
        readonly WeakFunc<object, bool> _weakFunc;

        public RelayCommand(Action<object> a)
            : this(a, null)
        {
        }

        public RelayCommand(Action<object> a, Func<object, bool> b)
        {
            // The execute delegate is required, while the predicate may be null.
            if (a == null) { throw new ArgumentNullException("execute"); }

            _weakAction = new WeakAction<object>(a);

            if (b != null)
            {
                _weakFunc = new WeakFunc<object, bool>(b);
            }
        }

        #region ICommand成员...

        /// <summary>
        /// Without a predicate the answer never changes, so subscribers are not forwarded to
        /// RequerySuggested at all.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_weakFunc != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }
            remove
            {
                if (_weakFunc != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // True when there is no predicate; otherwise false once the predicate's target is
            // gone, and else whatever the predicate returns.
            return _weakFunc == null
                   || ((_weakFunc.HasStrongFunc || _weakFunc.IsReferenceAlive)
                       && _weakFunc.InvokeFunc(parameter));
        }

        public void Execute(object parameter)
        {
            // CanExecute is checked again here because callers may invoke Execute directly without
            // asking first.
            if (CanExecute(parameter) && _weakAction != null
                && (_weakAction.HasStrongAction || _weakAction.IsReferenceAlive))
            {
                _weakAction.InvokeAction(parameter);
            }
        }

        #endregion ICommand成员...

        #region WeakAction<T>封闭的后备方法
        private partial class WeakAction<T>
        {
            /// <summary>
            /// Non-null when the delegate is held strongly; when it is null, the call goes through
            /// MethodInfo on the weakly referenced target.
            /// </summary>
            private Action<T> Action { get; set; }
            private MethodInfo MethodInfo { get; set; }

            private WeakReference WeakReference { get; set; }

            private WeakReference WeakReferenceTarget { get; set; }

            public object StaticTarget
            {
                get
                {
                    return WeakReferenceTarget == null ? null : WeakReferenceTarget.Target;
                }
            }

            public object Target
            {
                get
                {
                    return WeakReference == null ? null : WeakReference.Target;
                }
            }

            public bool HasStrongAction
            {
                get { return Action != null; }
            }

            public string MethodName
            {
                get { return (Action != null) ? Action.Method.Name : MethodInfo.Name; }
            }

            /// <summary>
            /// False with neither a strong delegate nor a weak target reference, true with only a
            /// strong delegate, and otherwise whether the weak target is still alive.
            /// </summary>
            public bool IsReferenceAlive
            {
                get
                {
                    if (Action == null && WeakReferenceTarget == null)
                    {
                        return false;
                    }

                    if (Action != null && WeakReferenceTarget == null)
                    {
                        return true;
                    }

                    return WeakReferenceTarget.IsAlive;
                }
            }
            public void InvokeAction(T a)
            {
                try
                {
                    if (Action != null)
                    {
                        Action(a);
                    }
                    else
                    {
                        // Reading Target into a local keeps the object reachable between the
                        // checks and the reflection call; liveness is tested on
                        // WeakReferenceTarget while the call goes to WeakReference's target.
                        var target = Target;

                        if (IsReferenceAlive && MethodInfo != null && WeakReference != null && target != null)
                        {
                            MethodInfo.Invoke(target, new object[]
                            {
                                a
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the action are logged and swallowed, so Execute never passes
                    // them on; InvokeFunc has no such guard.
                    Logger.Error(ex, "WeakAction<T>.HandleCommandExecute");
                }
            }
        }

        #endregion #region WeakAction<T>封闭的后备方法

        #region 截取WeakFunc<T, TResult>封闭的后备方法...

        private partial class WeakFunc<T0, T1>
        {
            private Func<T0, T1> Func { get; set; }

            private MethodInfo MethodInfo { get; set; }

            private WeakReference WeakReference { get; set; }

            private WeakReference WeakReferenceTarget { get; set; }

            public bool HasStrongFunc
            {
                get { return Func != null; }
            }

            public string MethodName
            {
                get { return (Func != null) ? Func.Method.Name : MethodInfo.Name; }
            }

            public bool IsReferenceAlive
            {
                get
                {
                    if (Func == null && WeakReferenceTarget == null)
                    {
                        return false;
                    }

                    if (Func != null && WeakReferenceTarget == null)
                    {
                        return true;
                    }

                    return WeakReferenceTarget.IsAlive;
                }
            }

            public object StaticTarget
            {
                get
                {
                    return WeakReferenceTarget == null ? null : WeakReferenceTarget.Target;
                }
            }

            public object Target
            {
                get
                {
                    return WeakReference == null ? null : WeakReference.Target;
                }
            }

            public T1 InvokeFunc(T0 a)
            {
                if (Func != null)
                {
                    return Func(a);
                }
                else
                {
                    var target = Target;

                    if (IsReferenceAlive && MethodInfo != null && WeakReference != null && target != null)
                    {
                        return (T1)MethodInfo.Invoke(target, new object[]
                        {
                            a
                        });
                    }
                }
                // Reached when the target is unreachable; for bool this is false, so CanExecute
                // then disables the command.
                return default(T1);
            }
        }

        #endregion // WeakFunc<T, TResult> nested class
    }
}
