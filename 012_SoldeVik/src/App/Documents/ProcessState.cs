namespace App.Documents
{
    /// <summary>
    /// Active and Busy share 1, so they compare equal and cannot both be switch cases.
    /// </summary>
    internal enum ProcessState
    {
        Idle = 0,
        Active = 1,
        Busy = 1,
        // The marker saved ahead of the layouts, under the names its callers use: nothing saved, or the layouts of version 1.
        Empty = Idle,
        EmptyState = Idle,
        V1 = Active,
        Version1_0 = Active,
    }
}
