/*
 * Two worker states: Pending, value 0, and Running, value 1.
 */
namespace App.Documents
{
    internal enum WorkerState
    {
        Pending = 0,
        Running = 1,
    }
}
