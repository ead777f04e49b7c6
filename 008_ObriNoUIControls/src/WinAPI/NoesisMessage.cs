namespace ObriNo.UI.Controls.WinAPI
{
    /// <summary>
    /// Window message numbers that the controls handle in WndProc.
    /// </summary>
    public static class NoesisMessage
    {
        public const int WM_RBUTTONDOWN = 0x0204;
    }
}
