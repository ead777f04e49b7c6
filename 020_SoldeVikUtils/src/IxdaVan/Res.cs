namespace IxdaVan
{
    /// <summary>
    /// Messages and names of the progress and drawing windows.
    /// </summary>
    internal static partial class Res
    {
        internal const string ProgressBarTextBoxWindow = "ProgressBarTextBoxWindow";
        internal const string ProgressWindowHelper_CurrentMustExist = "No progress window is shown.";
        internal const string ProgressWindowHelper_ShowProgressWindow_ObjectDisposed = "The progress window has been closed.";
        internal const string ProgressBarStatusClass_QueueToStart_ObjectDisposed = "The progress status has been disposed.";
        internal const string ProgressBarStatusClass_Exception_Error_Main_Timer = "The progress timer failed.";
    }
}
