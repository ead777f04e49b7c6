/*
 * Runs a caller-supplied DoWork handler once on a new BackgroundWorker, which reports no progress
 * and cannot be cancelled.
 */
using System.ComponentModel;

namespace AttributeTable
{
    internal class BackgroundTask
    {
        internal static void RunBackgroundWork(DoWorkEventHandler dowork)
        {
            var worker = new BackgroundWorker();
            worker.WorkerReportsProgress = false;
            worker.WorkerSupportsCancellation = false;
            worker.DoWork += dowork;
            worker.RunWorkerAsync();
        }
    }
}
