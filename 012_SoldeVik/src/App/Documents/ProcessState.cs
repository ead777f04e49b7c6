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
    }
}
