/*
 * Runs a DoWork handler once on a background thread through a new BackgroundWorker, with progress
 * reporting and cancellation turned off.
 */
using System.ComponentModel;

namespace IxdaVan
{
    internal class BackgroundRunner
    {
        internal static void RunInBackground(DoWorkEventHandler work)
        {
            var worker = new BackgroundWorker {WorkerReportsProgress = false, WorkerSupportsCancellation = false};
            worker.DoWork += work;
            worker.RunWorkerAsync();
        }
    }
}
