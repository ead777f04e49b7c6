/*
 * WPF ICommand that can be locked, can refresh its state, and reports its last failure and
 * exception.
 */
using System;
using System.Windows.Input;

namespace IxdaVan
{
    public interface ILockableCommand : ICommand
    {
        void RefreshState();

        bool IsFailed { get; }

        Exception LastFailureException { get; }

        bool IsLocked { get; set; }

        IDisposable Lock();
    }
}
