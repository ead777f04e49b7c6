/*
 * An ICommand that can also run asynchronously: ExecuteAsync returns a Task, three flags report
 * execution and completion, and Started, Complete and Failed mark progress. It can also be reset
 * and locked.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SoldeVik.Mvvm.Commands
{
    public interface IAsyncCommand : global::IxdaVan.IResettable, global::IxdaVan.ILockableCommand, INotifyPropertyChanged, ICommand
    {
        bool IsExecuting { get; }

        bool IsCanExecuteChecking { get; }

        bool IsComplete { get; }

        event EventHandler Started;

        event EventHandler Complete;

        event EventHandler<global::IxdaVan.FailureEventArgs> Failed;

        Task ExecuteAsync(object parameter = null, bool silent = false);
    }
}
