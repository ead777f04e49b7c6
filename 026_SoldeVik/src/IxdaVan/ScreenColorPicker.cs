/*
 * Samples screen pixel colors under the cursor through a global mouse and keyboard hook. Start
 * subscribes the handlers and Stop removes and disposes them, and each returns early when the hook
 * is already in the state it would produce. Mouse moves report the pixel under the cursor through
 * ColorChanged, a left click reports it through ColorSelected and marks the click handled, and
 * Escape selects transparent black. While IsCapturing is true, moves report transparent black and
 * clicks are ignored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Gma.System.MouseKeyHook;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan;

public class ScreenColorPicker
{
    public event EventHandler<Color> ColorSelected;
    public event EventHandler<Color> ColorChanged;

    /// <summary>
    /// A one-pixel ARGB bitmap shared by every instance, which GetPixelColor fills from the screen
    /// and then reads back.
    /// </summary>
    private static Bitmap _bmp = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
    private IKeyboardMouseEvents _events;
    private Color _sampled;
    private Color _selected;
    private bool _isCapturing;
    public Color CurrentColor { get { return _sampled; } set { _sampled = value; } }
    public Color SelectedColor { get { return _selected; } set { _selected = value; } }

    public bool IsCapturing { get { return _isCapturing; } set { _isCapturing = value; } }
    public bool IsHooked => _events != null;

    public void Start()
    {
        Logger.Debug($"ColorPicker.Start()");
        // A second Start keeps the existing hook, so the handlers are not subscribed twice.
        if (_events != null) return;
        Logger.Debug($"Global hook start");
        _events = Hook.GlobalEvents();
        _events.MouseDownExt += Global_MouseDown;
        _events.MouseMoveExt += Global_MouseMove;
        _events.KeyDown += Global_KeyDown;
        Logger.Debug($"Global hook started");
    }

    public void Stop()
    {
        Logger.Debug($"ColorPicker.Stop()");
        if (_events == null) return;
        Logger.Debug($"Global hook stop");
        _events.MouseDownExt -= Global_MouseDown;
        _events.MouseMoveExt -= Global_MouseMove;
        _events.KeyDown -= Global_KeyDown;
        _events.Dispose();
        // Clearing the field lets a later Start create a fresh hook.
        _events = null;
        Logger.Debug($"Global hook stopped");
    }

    void Global_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode == System.Windows.Forms.Keys.Escape)
        {
            e.Handled = true;
            // Escape selects a color with alpha, red, green and blue all zero.
            Color color = Color.FromArgb(0,0,0,0);
            Select(color);
        }
    }

    private void Global_MouseMove(object sender, Gma.System.MouseKeyHook.MouseEventExtArgs e) 
    { 
        var color = IsCapturing ? Color.FromArgb(0, 0, 0, 0) : GetPixelColor(e.Location);
        Logger.Debug($"Global_MouseMove");
        OnColorChanged(color);
    }

    private void Global_MouseDown(object sender, Gma.System.MouseKeyHook.MouseEventExtArgs e)
    {
        if (IsCapturing) return;
        Logger.Debug($"Global_MouseDown received");
        if (e.Button != System.Windows.Forms.MouseButtons.Left) return;
        Logger.Debug($"Global_MouseDown");

        var color = GetPixelColor(e.Location);
        // Marking the left click handled keeps it from reaching the window under the cursor.
        e.Handled = true;
        Logger.Debug(string.Format("GetColorAt: {0}", color));
        // CurrentColor is updated before ColorSelected fires, so handlers see matching sampled and
        // selected colors.
        CurrentColor = color;// sampled color is updated before pick event
        Select(color);
    }

    private void OnColorChanged(Color color)
    {
        CurrentColor = color;
        // Copying the delegate to a local means a handler that unsubscribes after the null check
        // cannot cause a null call.
        var invoked = ColorChanged;
        if (invoked != null)
            invoked(this, color);
    }

    private void Select(Color color)
    {
        SelectedColor = color;
        var invoked = ColorSelected;
        if (invoked != null)
            invoked(this, color);
    }

    /// <summary>
    /// Get the color at the given screen position
    /// </summary>
    /// <returns>Color at the position.</returns>
    public static Color GetPixelColor(Point location)
    {
        // A window handle of zero gives a Graphics for the whole screen, so the location is in
        // screen coordinates.
        using (var screenPixel = Graphics.FromHwnd(IntPtr.Zero))
        using (var gdest = Graphics.FromImage(_bmp))
        {
            var hSrcDC = screenPixel.GetHdc();
            {
                GDI.BitBlt(gdest.GetHdc(), 0, 0, 1, 1, hSrcDC, location.X, location.Y, 0x00CC0020);
                gdest.ReleaseHdc();
            }
            // Both device contexts are released before GetPixel reads the shared bitmap.
            screenPixel.ReleaseHdc();
        }
        return _bmp.GetPixel(0, 0);
    }
}
