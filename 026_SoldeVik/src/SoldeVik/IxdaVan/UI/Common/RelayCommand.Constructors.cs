using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SoldeVik.IxdaVan.UI.Common
{
    // The constructors of RelayCommand's weak delegates, which RelayCommand.cs calls and no file holds:
    // a static method or a closure is kept strongly (nothing else holds a closure), an instance method
    // only weakly, through its target.
    internal sealed partial class RelayCommand
    {
        private static bool KeepStrong(Delegate d)
        {
            return d.Method.IsStatic || d.Target == null
                   || d.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false);
        }

        private partial class WeakAction<T>
        {
            public WeakAction(Action<T> action)
            {
                if (KeepStrong(action))
                {
                    Action = action;
                    return;
                }
                MethodInfo = action.Method;
                WeakReference = new WeakReference(action.Target);
                WeakReferenceTarget = new WeakReference(action.Target);
            }
        }

        private partial class WeakFunc<T0, T1>
        {
            public WeakFunc(Func<T0, T1> func)
            {
                if (KeepStrong(func))
                {
                    Func = func;
                    return;
                }
                MethodInfo = func.Method;
                WeakReference = new WeakReference(func.Target);
                WeakReferenceTarget = new WeakReference(func.Target);
            }
        }
    }
}
