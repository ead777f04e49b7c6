/*
 * Index values for reading a window's ID, style and extended style.
 */
namespace ObriNo.UI.Controls.WinAPI
{
    public class GWL // GetWindowLong constants
    {
        public const int GWL_ID = (-12);
        public const int GWL_STYLE = (-16);
        public const int GWL_EXSTYLE = (-20);
    }
}
