/*
 * Shows one raster value of a table row as an image in a tool window and lets the user pan and
 * zoom it, open the raster's property sheet, or flash the row's feature on the map. SetRow stores
 * the row and field index and either redraws at once or, before the window handle exists, defers
 * the redraw to OnLoad. Every redraw goes through RefreshImage, which renders the dataset into the
 * picture box for the current _viewArea. Toolbar buttons pick a NavigationTool; the mouse handlers
 * then preview a drag while it happens and, on release, turn it into a new _viewArea through _pan
 * or _zoom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AttributeTable;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using Point = System.Drawing.Point;

namespace SoldeVik.AttributeInfo.UI
{
  internal partial class PreviewRasterDatasetForm : Form
  {
    /// <summary>
    /// Builds cursors lazily from resource bytes and owns them; the form's Dispose releases them.
    /// </summary>
    private readonly CursorCache _cursors = new CursorCache();

    public PreviewRasterDatasetForm()
    {
      // -1 means no raster field has been chosen until SetRow is called.
      FieldIndex = -1;

      InitializeComponent();
      // The designer title is kept so OnRowChanged can restore it when no row or raster is shown.
      _baseText = Text;
    }


    [DefaultValue(null)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IApplication Application { get; set; }

    [DefaultValue(null)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IRow Row { get; private set; }

    [DefaultValue(-1)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int FieldIndex { get; private set; }


    /// <summary>
    /// Before the handle exists, rendering is deferred by setting _suspendRefresh, which OnLoad
    /// reads to draw once the form is shown.
    /// </summary>
    public void SetRow(IRow row, int rasterValueIndex)
    {
      Row = row;
      FieldIndex = rasterValueIndex;
      if (IsHandleCreated)
      {
        OnRowChanged();
        RefreshImage();
      }
      else
        _suspendRefresh = true;
    }

    /// <summary>
    /// The finally block clears the deferral flag and runs base.OnLoad even if building the title
    /// or image throws.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      try
      {
        if (_suspendRefresh)
        {
          OnRowChanged();
          RefreshImage();
        }
      }
      finally
      {
        _suspendRefresh = false;

        base.OnLoad(e);
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
    }

    /// <summary>
    /// Re-renders so the image matches the new client size; nothing is drawn before the handle
    /// exists.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      try
      {
        if (IsHandleCreated)
          RefreshImage();
      }
      finally
      {
        base.OnResize(e);
      }
    }

    /// <summary>
    /// Escape cancels a drag by releasing mouse capture, unchecks the tool button and returns to no
    /// tool with the default cursor; the form sees the key first because KeyPreview is set.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        if (_pictureBox.Capture)
          _pictureBox.Capture = false;
        SetActiveTool(null);
        _activeTool = NavigationTool.None;
        _pictureBox.Cursor = System.Windows.Forms.Cursors.Default;
      }
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Titles the window with the dataset name, or the row's OID when the name is missing, plus the
    /// raster field name. Missing rows, index 0 or below, and errors fall through to the base
    /// title; the two early returns inside the try leave the current title as it is.
    /// </summary>
    private void OnRowChanged()
    {
      IRow row = Row;
      if (row != null && FieldIndex > 0)
        try
        {
          ITable table = row.Table;
          var rasterFieldInfo = table as IRasterFieldInfo;
          if (rasterFieldInfo == null)
            return;

          string rasterFieldName = rasterFieldInfo.RasterFieldName;
          var rasterValue = row.Value[FieldIndex] as IRasterValue;
          if (rasterValue == null)
            return;

          string rasterDatasetName = rasterValue.RasterDatasetName != null ? rasterValue.RasterDatasetName.NameString : null;
          if (string.IsNullOrEmpty(rasterDatasetName))
            Text = string.Format(ResourceLoader.LookupString(2677), row.OID, rasterFieldName);
          else
            Text = string.Format(ResourceLoader.LookupString(2677), rasterDatasetName, rasterFieldName);
          return;
        }
        catch (Exception ex)
        {
          Logger.Error(ex, ResourceLoader.LookupString(2683));
        }
      Text = _baseText;
    }

    /// <summary>
    /// Renders for the current Row, FieldIndex, picture size and _viewArea; every navigation step
    /// ends here.
    /// </summary>
    private void RefreshImage()
    {
      IRasterDataset dataset = GetRasterDataset(Row, FieldIndex);
      _pictureBox.Image = GetRasterImage(dataset, _pictureBox.ClientRectangle, _viewArea);
    }

    /// <summary>
    /// Returns the rendered image, or a blank bitmap of the client size when rendering fails or
    /// yields nothing. The centred bold message is drawn only when there is no dataset; with a zero
    /// width or height the result stays null.
    /// </summary>
    private Image GetRasterImage(IRasterDataset rasterDataset, Rectangle clientRect, IEnvelope viewArea)
    {
      Image result = null;

      bool noRaster = false;
      try
      {
        noRaster = rasterDataset == null;
        if (!noRaster)
          result = Rasters.ToImage(rasterDataset, clientRect, viewArea);
      }
      catch (ArgumentException ex1)
      {
        Logger.Error(ex1, ResourceLoader.LookupString(3006));
      }
      catch (Exception ex2)
      {
        Logger.Error(ex2, ResourceLoader.LookupString(3006));
      }

      if (result == null && clientRect.Width > 0 && clientRect.Height > 0)
      {
        result = new Bitmap(clientRect.Width, clientRect.Height);
        using (Graphics graphics = Graphics.FromImage(result))
        {
          graphics.Clear(SystemColors.Window);

          if (noRaster)
            using (var style = new StringFormat())
            {
              style.Alignment = StringAlignment.Center;
              style.LineAlignment = StringAlignment.Center;
              style.Trimming = StringTrimming.EllipsisCharacter;

              if (RightToLeft == RightToLeft.Yes)
                style.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

              using (var font = new Font(Font, FontStyle.Bold))
                graphics.DrawString(Resources.StringResource48, font, SystemBrushes.WindowText, clientRect, style);
            }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns null for a null row or when the field does not hold an IRasterValue.
    /// </summary>
    private static IRasterDataset GetRasterDataset(IRow row, int rasterValueIndex)
    {
      if (row != null)
      {
        var rasterValue = row.Value[rasterValueIndex] as IRasterValue;
        if (rasterValue != null)
          return rasterValue.RasterDataset;
      }

      return null;
    }


    /// <summary>
    /// Keeps at most one tool button checked: the old one is unchecked unless it is the same
    /// button, and null just clears the selection.
    /// </summary>
    private void SetActiveTool(ToolStripButton activeToolButton)
    {
      if (_activeToolButton != null && _activeToolButton != activeToolButton)
        _activeToolButton.Checked = false;

      _activeToolButton = activeToolButton;
      if (activeToolButton != null)
        activeToolButton.Checked = true;
    }

    /// <summary>
    /// Normalises two corners in any order; for example (10,40) and (30,20) give x 10, y 20, width
    /// 20, height 20.
    /// </summary>
    private static Rectangle CreateRectangle(Point p0, Point p1)
    {
      return new Rectangle(Math.Min(p0.X, p1.X), Math.Min(p0.Y, p1.Y), Math.Abs(p0.X - p1.X), Math.Abs(p0.Y - p1.Y));
    }

    /// <summary>
    /// Keeps a pointer position inside the picture box even when the mouse was dragged outside it,
    /// so later arithmetic uses on-screen offsets.
    /// </summary>
    private static Point Clamp(int x, int y, Rectangle viewport)
    {
      if (x < viewport.Left)
      {
        x = viewport.Left;
      }
      if (x > viewport.Right)
      {
        x = viewport.Right;
      }
      if (y < viewport.Top)
      {
        y = viewport.Top;
      }
      if (y > viewport.Bottom)
      {
        y = viewport.Bottom;
      }

      return new Point(x, y);
    }


    /// <summary>
    /// Clearing _viewArea makes CurrentViewArea fall back to the dataset's whole extent.
    /// </summary>
    private void _viewFull_Click(object sender, EventArgs e)
    {
      _viewArea = null;
      try
      {
        RefreshImage();
      }
      catch (Exception ex)
      {
        Logger.Error(ex, ResourceLoader.LookupString(3067));
      }
    }

    /// <summary>
    /// Opens the raster's property pages in a modal sheet parented to this form, with the single
    /// dataset passed in a set.
    /// </summary>
    private void _viewProperties_Click(object sender, EventArgs e)
    {
      try
      {
        IRasterDataset raster = GetRasterDataset(Row, FieldIndex);
        if (raster == null)
          return;

        IComPropertySheet sheet = new ComPropertySheetClass();
        sheet.AddCategoryID(new UIDClass { Value = ResourceLoader.LookupString(2877) });
        sheet.Title = Resources.StringResource49;

        ISet set = new SetClass();
        set.Add(raster);

        sheet.EditProperties(set, Handle.ToInt32());
      }
      catch (Exception ex)
      {
        Logger.Error(ex, ResourceLoader.LookupString(2820));
      }
    }

    /// <summary>
    /// Flashes the row's feature on the map's screen display; any missing piece, such as no
    /// application, view or feature class, ends the action silently.
    /// </summary>
    private void _zoomSelectedFeature_Click(object sender, EventArgs e)
    {
      try
      {
        IRow row = Row;
        if (row == null)
          return;

        if (Application == null)
          return;

        var document = Application.Document as IBasicDocument;
        if (document == null)
          return;

        IActiveView activeView = document.ActiveView;
        if (activeView == null)
          return;

        IScreenDisplay screenDisplay = activeView.ScreenDisplay;
        if (screenDisplay == null)
          return;

        var featureClass = Row.Table as IFeatureClass;
        if (featureClass == null)
          return;

        IFeature feature = featureClass.GetFeature(Row.OID);
        var identifyObj = new FeatureIdentifyObjectClass { Feature = feature };
        identifyObj.Flash(screenDisplay);
      }
      catch (Exception ex)
      {
        Logger.Error(ex, ResourceLoader.LookupString(2880));
      }
    }


    /// <summary>
    /// This button selects the Pan tool with its cursor, which _zoom treats as showing the dragged
    /// rectangle.
    /// </summary>
    private void _zoomIn_Click(object sender, EventArgs e)
    {
      _activeTool = NavigationTool.Pan;
      SetActiveTool((ToolStripButton) sender);

      _pictureBox.Cursor = _cursors.PanCursor;
    }

    /// <summary>
    /// This button selects the Zoom tool, which _zoom treats as zooming out.
    /// </summary>
    private void _zoomOut_Click(object sender, EventArgs e)
    {
      _activeTool = NavigationTool.Zoom;
      SetActiveTool((ToolStripButton) sender);

      _pictureBox.Cursor = _cursors.ZoomCursor;
    }

    /// <summary>
    /// This button selects the Identify tool, which moves the image by dragging through _pan.
    /// </summary>
    private void _zoomView_Click(object sender, EventArgs e)
    {
      _activeTool = NavigationTool.Identify;
      SetActiveTool((ToolStripButton) sender);

      _pictureBox.Cursor = _cursors.IdentifyCursor;
    }

    /// <summary>
    /// Only the left button starts a drag; its point is the anchor for both the live preview and
    /// the final view change.
    /// </summary>
    private void _pictureBox_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        _dragStartPoint = e.Location;

        if (_activeTool == NavigationTool.Identify)
          _pictureBox.Cursor = _cursors.IdentifyDownCursor;
      }
    }

    /// <summary>
    /// Works only while the picture box holds the mouse capture and the left button is down.
    /// </summary>
    private void _pictureBox_MouseMove(object sender, MouseEventArgs e)
    {
      bool drag = _pictureBox.Capture;
      if (!drag)
        return;

      if (e.Button != MouseButtons.Left)
        return;

      Point currentPoint = Clamp(e.X, e.Y, _pictureBox.ClientRectangle);
      switch (_activeTool)
      {
        case NavigationTool.Identify:
        {
          // Live pan preview: the current picture is copied to a bitmap and redrawn shifted by the
          // drag distance, with the uncovered area filled in the window colour.
          using (var bitmap = new Bitmap(_pictureBox.ClientSize.Width, _pictureBox.ClientSize.Height))
          {
            Rectangle clientRectangle = _pictureBox.ClientRectangle;
            _pictureBox.DrawToBitmap(bitmap, clientRectangle);
            clientRectangle.Offset(currentPoint.X - _dragStartPoint.X, currentPoint.Y - _dragStartPoint.Y);

            using (Graphics graphics = _pictureBox.CreateGraphics())
            {
              graphics.FillRectangle(SystemBrushes.Window, _pictureBox.ClientRectangle);
              graphics.DrawImageUnscaledAndClipped(bitmap, clientRectangle);
            }
          }
          return;
        }
        case NavigationTool.Pan:
        case NavigationTool.Zoom:
        {
          // Repainting erases the rubber band drawn on the previous move before the new one is
          // drawn.
          if (!_dragStartPoint.IsEmpty)
            _pictureBox.Refresh();
          break;
        }
        default:
          return;
      }

      // The rubber band from the anchor to the clamped pointer is clipped to the visible area
      // before drawing.
      Rectangle clipRectangle = CreateRectangle(currentPoint, _dragStartPoint);
      using (Graphics graphics = _pictureBox.CreateGraphics())
      {
        if (!graphics.IsVisibleClipEmpty)
        {
          clipRectangle.Intersect(Rectangle.Truncate(graphics.VisibleClipBounds));
        }
        ControlPaint.DrawFocusRectangle(graphics, clipRectangle);
      }
    }

    /// <summary>
    /// Applies the finished drag, then resets the anchor and repaints so no preview or rubber band
    /// remains.
    /// </summary>
    private void _pictureBox_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        switch (_activeTool)
        {
          case NavigationTool.Identify:
          {
            _pictureBox.Cursor = _cursors.IdentifyCursor;
            _pan(Clamp(e.X, e.Y, _pictureBox.ClientRectangle));
            break;
          }
          case NavigationTool.Pan:
          case NavigationTool.Zoom:
          {
            _zoom(Clamp(e.X, e.Y, _pictureBox.ClientRectangle));
            break;
          }
        }

        _dragStartPoint = Point.Empty;
        _pictureBox.Invalidate();
      }
    }


    /// <summary>
    /// The view area shown now: the one set, else the dataset's whole extent.
    /// </summary>
    private IEnvelope CurrentViewArea()
    {
      // Used by _pan and _zoom so the first navigation step starts from the full extent.
      IRasterDataset dataset = GetRasterDataset(Row, FieldIndex);
      return _viewArea ?? (dataset == null ? null : ((IGeoDataset)dataset).Extent);
    }

    /// <summary>
    /// The image dragged from the start point to endPoint: the view area moves the other way by
    /// as much in map units.
    /// </summary>
    private void _pan(Point endPoint)
    {
      IEnvelope area = CurrentViewArea();
      if (area == null)
        return;
      // Screen Y grows down while map Y grows up, hence the opposite sign order for dy. Example:
      // area width 100, client width 200, drag x from 50 to 90 gives dx = -40 * 100 / 200 = -20,
      // so the view moves left and the image right.
      double dx = (_dragStartPoint.X - endPoint.X) * area.Width / _pictureBox.ClientSize.Width;
      double dy = (endPoint.Y - _dragStartPoint.Y) * area.Height / _pictureBox.ClientSize.Height;
      IEnvelope moved = new EnvelopeClass();
      moved.PutCoords(area.XMin + dx, area.YMin + dy, area.XMax + dx, area.YMax + dy);
      _viewArea = moved;
      RefreshImage();
    }

    /// <summary>
    /// The zoom-in tool shows the dragged rectangle; the zoom-out tool shows the view area grown
    /// by as much as the rectangle is smaller than the picture, about the rectangle's centre. A
    /// click without a drag zooms by two about the point.
    /// </summary>
    private void _zoom(Point endPoint)
    {
      IEnvelope area = CurrentViewArea();
      if (area == null)
        return;
      Size client = _pictureBox.ClientSize;
      Rectangle box = CreateRectangle(_dragStartPoint, endPoint);
      // A click without a drag becomes a box half the client size centred on the point.
      if (box.Width == 0 || box.Height == 0)
        box = new Rectangle(endPoint.X - client.Width / 4, endPoint.Y - client.Height / 4, client.Width / 2, client.Height / 2);
      // Example: area 0..100 both ways, client 200x200, box (50,50,100,100) gives 0.5 units per
      // pixel and centre (50,50).
      double unitsX = area.Width / client.Width, unitsY = area.Height / client.Height;
      double centerX = area.XMin + (box.Left + box.Width / 2.0) * unitsX;
      double centerY = area.YMax - (box.Top + box.Height / 2.0) * unitsY;
      // The Pan tool keeps the box size: width 50, view 25..75. The Zoom tool grows by client over
      // box: 100 * 200 / 100 = 200, view -50..150.
      double width = box.Width * unitsX, height = box.Height * unitsY;
      if (_activeTool == NavigationTool.Zoom)
      {
        width = area.Width * client.Width / box.Width;
        height = area.Height * client.Height / box.Height;
      }
      IEnvelope zoomed = new EnvelopeClass();
      zoomed.PutCoords(centerX - width / 2, centerY - height / 2, centerX + width / 2, centerY + height / 2);
      _viewArea = zoomed;
      RefreshImage();
    }

    /// <summary>
    /// Null means the whole dataset extent is shown.
    /// </summary>
    private IEnvelope _viewArea;
    /// <summary>
    /// Point.Empty between drags, reset on mouse up.
    /// </summary>
    private Point _dragStartPoint;
    private string _baseText;
    /// <summary>
    /// Set when SetRow runs before the handle exists; OnLoad draws and clears it.
    /// </summary>
    private bool _suspendRefresh;
    private ToolStripButton _activeToolButton;
    /// <summary>
    /// Starts as None, so mouse drags do nothing until a tool button is clicked.
    /// </summary>
    private NavigationTool _activeTool;


    private enum NavigationTool
    {
      None = 0,
      Identify = 1,
      Pan = 2,
      Zoom = 3
    }

    private class CursorCache : IDisposable
    {
      public Cursor IdentifyCursor
      {
        get { return GetCursor(1); }
      }

      public Cursor IdentifyDownCursor
      {
        get { return GetCursor(2); }
      }

      public Cursor PanCursor
      {
        get { return GetCursor(3); }
      }

      public Cursor ZoomCursor
      {
        get { return GetCursor(4); }
      }

      /// <summary>
      /// Indices 1 to 4 map to the four binary cursor resources; each cursor is created from its
      /// bytes once and cached. Any other index returns the system default cursor, which is neither
      /// cached nor disposed here.
      /// </summary>
      private Cursor GetCursor(int index)
      {
        Cursor result;
        if (_cursors.TryGetValue(index, out result))
          return result;

        byte[] buffer;
        switch (index)
        {
          case 1:
            buffer = Resources.BinaryResource01;
            break;
          case 2:
            buffer = Resources.BinaryResource02;
            break;
          case 3:
            buffer = Resources.BinaryResource03;
            break;
          case 4:
            buffer = Resources.BinaryResource04;
            break;
          default:
            return System.Windows.Forms.Cursors.Default;
        }

        using (var stream = new MemoryStream(buffer))
          result = new Cursor(stream);

        _cursors[index] = result;
        return result;
      }


      private readonly Dictionary<int, Cursor> _cursors = new Dictionary<int, Cursor>();

      #region IDisposable Members

      /// <summary>
      /// Disposes every cached cursor and empties the cache, so a later property read would build
      /// new ones.
      /// </summary>
      public void Dispose()
      {
        if (_cursors != null && _cursors.Count > 0)
        {
          foreach (Cursor cursor in _cursors.Values)
            cursor.Dispose();

          _cursors.Clear();
        }
      }

      #endregion
    }
  }
}
