/*
 * Lets a caller wait until pending WPF dispatcher work has run. When an Application exists, the
 * extension method queues an empty delegate at Background priority and waits for it, so queued
 * work of higher priority runs first. Without an Application, the parameterless overload runs a
 * nested dispatcher frame on the current thread, and its own Background callback ends that frame.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace SoldeVik.IxdaVan.UI.Common
{
    public static class ApplicationExtensions
    {
        public static void DoEvents()
        {
            var application = Application.Current;

            if (application != null)
            {
                application.DoEvents();
                return;
            }

            var frame = new DispatcherFrame();
            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            var dispatcherOperation = dispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(delegate (object f)
                {
                    ((DispatcherFrame)f).Continue = false;

                    return false;
                }), frame);

            System.Windows.Threading.Dispatcher.PushFrame(frame);

            // Removes the queued callback if the frame ended without running it, so the callback
            // cannot fire later.
            if (dispatcherOperation.Status != DispatcherOperationStatus.Completed)
            {
                dispatcherOperation.Abort();
            }
        }

        public static void DoEvents(this System.Windows.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            application.Dispatcher.Invoke(delegate { }, DispatcherPriority.Background);
        }
    }
}
