namespace ObriNo.UI.Controls.WinAPI
{
    /// <summary>
    /// Window style bits, scroll messages and their line requests as SmartListBox sends them.
    /// </summary>
    public static class WinAPIConstants
    {
        public const int GWL_STYLE = (-16);
        public const int WS_HSCROLL = 0x00100000;
        public const int WS_VSCROLL = 0x00200000;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
        public const int SB_LINEUP = 0;
        public const int SB_LINELEFT = 0;
        public const int SB_LINEDOWN = 1;
        public const int SB_LINERIGHT = 1;
    }
}
