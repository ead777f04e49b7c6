/*
 * Shows the raster stored in one field of a geodatabase row as an image in a resizable tool
 * window, with zoom in, zoom out, pan, full extent, properties and flash commands on a tool strip.
 * A caller passes the row and field index through SetCurrentRow. The title and image are rebuilt
 * at once, or at load if the window handle does not exist yet, and the image is rebuilt again on
 * each resize. Tool buttons set a shared mode that the picture box mouse handlers read: mouse down
 * stores the start point, mouse move draws temporary feedback, and mouse up hands the clamped end
 * point to PanTo or ZoomTo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik;
using SoldeVik.AttributeInfo.Properties;

using Resources = SoldeVik.AttributeInfo.Properties.Resources;
using Point = System.Drawing.Point;
using Cursor = System.Windows.Forms.Cursor;

namespace SoldeVik.AttributeInfo.UI
{
    /// <summary>
    /// A form to display a preview of the raster dataset stored in a raster field of a row.
    /// The image can be panned and zoomed with the tools on the tool strip.
    /// </summary>
    internal partial class PreviewRasterDatasetForm : Form
    {
        /// <summary>
        /// Which tool the picture box mouse handlers act for; set by the tool buttons and reset to
        /// None by Escape.
        /// </summary>
        private enum PreviewMode
        {
            /// <summary>
            ///   <para>No tool is being used.</para>
            /// </summary>
            None = 0,
            /// <summary>
            /// The pan tool is being used: dragging shows a shifted copy of the image, and
            /// releasing hands the end point to PanTo.
            /// </summary>
            Pan = 1,
            /// <summary>
            ///   <para>The zoom in tool is being used.</para>
            /// </summary>
            ZoomIn = 2,
            /// <summary>
            ///   <para>The zoom out tool is being used.</para>
            /// </summary>
            ZoomOut = 3,
        }

        /// <summary>
        /// Loads the tool cursors from resource bytes on first request and keeps them, so each
        /// cursor is created at most once per form and disposed together with it.
        /// </summary>
        private sealed class CursorCache : IDisposable
        {
            /// <summary>
            /// Keyed by the ids 1 to 4 that GetCursor maps to resources; only cursors built from
            /// resources are stored here.
            /// </summary>
            private readonly Dictionary<int, Cursor> cursors = new Dictionary<int, Cursor>();

            public Cursor HandCursor
            {
                get
                {
                    Cursor cursor = this.GetCursor(1);
                    return cursor;
                }
            }

            public Cursor MoveHandCursor
            {
                get
                {
                    Cursor cursor = this.GetCursor(2);
                    return cursor;
                }
            }

            public Cursor ZoomInCursor
            {
                get
                {
                    Cursor cursor = this.GetCursor(3);
                    return cursor;
                }
            }

            public Cursor ZoomOutCursor
            {
                get
                {
                    Cursor cursor = this.GetCursor(4);
                    return cursor;
                }
            }

            /// <summary>
            /// Returns the cached cursor for the id, or builds it from the matching resource byte
            /// array and caches it. For example, the first ZoomInCursor call builds cursor 3 and
            /// later calls return that same object.
            /// </summary>
            private Cursor GetCursor(int cursorId)
            {
                Cursor cursor;
                // A hit returns the shared instance, so callers must not dispose the cursors they
                // receive.
                if (this.cursors.TryGetValue(cursorId, out cursor))
                {
                    return cursor;
                }
                byte[] data;
                switch (cursorId)
                {
                    case 1:
                        data = Resources.Cursor_Hand;
                        break;
                    case 2:
                        data = Resources.Cursor_MoveHand;
                        break;
                    case 3:
                        data = Resources.Cursor_ZoomIn;
                        break;
                    case 4:
                        data = Resources.Cursor_ZoomOut;
                        break;
                    // An unknown id gets the system default cursor, which is neither cached nor
                    // disposed by this class.
                    default:
                        return Cursors.Default;
                }
                // The cursor is read from the stream in its constructor, so the stream is disposed
                // right afterwards in the finally block.
                MemoryStream memoryStream = new MemoryStream(data);
                try
                {
                    cursor = new Cursor(memoryStream);
                }
                finally
                {
                    if (memoryStream != null)
                    {
                        memoryStream.Dispose();
                    }
                }
                // Stored only after construction succeeds; if the resource bytes fail to load, the
                // exception propagates and nothing is cached.
                this.cursors[cursorId] = cursor;
                return cursor;
            }

            /// <summary>
            /// Disposes every loaded cursor and empties the dictionary, so a second call finds
            /// nothing and does nothing.
            /// </summary>
            public void Dispose()
            {
                if (this.cursors != null && this.cursors.Count > 0)
                {
                    foreach (Cursor cursor in this.cursors.Values)
                    {
                        cursor.Dispose();
                    }
                    this.cursors.Clear();
                }
            }
        }

        /// <summary>
        /// Tool strip button currently shown as checked, or null when no tool is active; kept so
        /// SetActiveToolButton can uncheck it.
        /// </summary>
        private ToolStripButton activeToolButton;

        /// <summary>
        /// A transient envelope that overrides the raster extent when displaying the preview.
        /// </summary>
        private IEnvelope envelope;

        /// <summary>
        /// Current tool mode. It starts as None, so mouse up does nothing until a tool button is
        /// clicked.
        /// </summary>
        private PreviewMode mode;

        /// <summary>
        /// Where the left button went down in picture box coordinates; MouseUp resets it to
        /// Point.Empty, which MouseMove reads as no rectangle drawn yet.
        /// </summary>
        private Point mouseDownLocation;

        /// <summary>
        /// Set when SetCurrentRow runs before the handle exists; OnLoad then performs the deferred
        /// title and image update and clears it.
        /// </summary>
        private bool pendingRefresh;

        /// <summary>
        /// Title taken from the designer resources, restored whenever no raster title can be built.
        /// </summary>
        private String defaultTitle;

        /// <summary>
        /// Used only by the flash command to reach the active view of the document.
        /// </summary>
        private IApplication application;

        private IRow currentRow;

        /// <summary>
        /// Field index of the raster field in currentRow; -1 until SetCurrentRow is called.
        /// </summary>
        private int currentRowIndex;

        private IContainer components;

        private ToolStrip toolStrip;

        private ToolStripButton zoomInButton;

        private ToolStripButton zoomOutButton;

        private ToolStripButton panButton;

        private ToolStripButton fullExtentButton;

        private ToolStripSeparator toolStripSeparator;

        private ToolStripButton propertiesButton;

        private ToolStripButton flashButton;

        private PictureBox pictureBox;

        /// <summary>
        /// Created with the form and disposed in Dispose(bool), which releases every cursor it
        /// loaded.
        /// </summary>
        private readonly CursorCache cursorCache = new CursorCache();

        /// <summary>
        /// Creates a new instance of PreviewRasterDatasetForm.
        /// </summary>
        public PreviewRasterDatasetForm()
        {
            // Set before InitializeComponent so the index reads -1 (no field) during designer
            // setup.
            this.CurrentRowIndex = -1;
            this.InitializeComponent();
            // Captured after InitializeComponent because the designer resources set Text.
            this.defaultTitle = this.Text;
        }

        /// <summary>
        /// Gets or sets the application whose active view is used to flash the feature of the current row.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(null)]
        public IApplication Application
        {
            get
            {
                return this.application;
            }
            set
            {
                this.application = value;
            }
        }

        /// <summary>
        /// Row whose raster is previewed; only SetCurrentRow assigns it.
        /// </summary>
        [DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IRow CurrentRow
        {
            get
            {
                return this.currentRow;
            }
            private set
            {
                this.currentRow = value;
            }
        }

        /// <summary>
        /// Index passed to IRow.get_Value to read the raster value; UpdateTitle builds a title only
        /// when it is greater than 0.
        /// </summary>
        [DefaultValue(-1), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentRowIndex
        {
            get
            {
                return this.currentRowIndex;
            }
            private set
            {
                this.currentRowIndex = value;
            }
        }

        /// <summary>
        /// Sets the row and the index of the raster field whose raster is previewed in this form.
        /// </summary>
        public void SetCurrentRow(IRow row, int index)
        {
            // Both values are stored even when rendering must wait, so OnLoad reads the latest row
            // and index.
            this.CurrentRow = row;
            this.CurrentRowIndex = index;
            // Without a handle the picture box has no usable size yet, so title and image are
            // deferred to OnLoad.
            if (!this.IsHandleCreated)
            {
                this.pendingRefresh = true;
                return;
            }
            this.UpdateTitle();
            this.RefreshImage();
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // Runs only when SetCurrentRow was called before the handle existed; otherwise the
                // image is already current or still empty.
                if (this.pendingRefresh)
                {
                    this.UpdateTitle();
                    this.RefreshImage();
                }
            }
            finally
            {
                // Cleared in finally so a failed refresh is not retried, and base.OnLoad still
                // raises the Load event.
                this.pendingRefresh = false;
                base.OnLoad(e);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                // Resize can fire before the handle exists, for example while designer resources
                // apply the form size; rendering is skipped then. Afterwards each resize rebuilds
                // the image to fill the new client rectangle.
                if (this.IsHandleCreated)
                {
                    this.RefreshImage();
                }
            }
            finally
            {
                base.OnResize(e);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so the form sees Escape even when a child
            // control has focus.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Releasing capture stops MouseMove from drawing drag feedback for a drag in
                    // progress.
                    if (this.pictureBox.Capture)
                    {
                        this.pictureBox.Capture = false;
                    }
                    // Escape unchecks the tool, returns to None mode and restores the arrow
                    // cursor, leaving the view as it is.
                    this.SetActiveToolButton(null);
                    this.mode = PreviewMode.None;
                    this.pictureBox.Cursor = Cursors.Default;
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Updates the form title from the raster value of the current row.
        /// </summary>
        private void UpdateTitle()
        {
            // Builds the title from the raster dataset name, or from the row OID when the name is
            // empty; any other case, or a failure, falls back to defaultTitle.
            IRow row = this.currentRow;
            if (row != null)
            {
                int index = this.currentRowIndex;
                // An index of 0 or below, including the initial -1, gets the default title.
                if (index > 0)
                {
                    try
                    {
                        // Only tables with a raster field description give a field name for the
                        // title; other tables fall through to the default title.
                        IRasterFieldInfo rasterFieldInfo = (row == null ? null : row.Table) as IRasterFieldInfo;
                        if (rasterFieldInfo != null)
                        {
                            String rasterFieldName = rasterFieldInfo.RasterFieldName;
                            IRasterValue rasterValue = row.get_Value(this.CurrentRowIndex) as IRasterValue;
                            if (rasterValue != null)
                            {
                                // A raster value without a dataset name gives null here, and the
                                // OID is used instead. For example, OID 17 in field "PHOTO"
                                // formats the title resource with 17 and "PHOTO".
                                String nameString = (rasterValue.RasterDatasetName != null) ? rasterValue.RasterDatasetName.NameString : null;
                                if (string.IsNullOrEmpty(nameString))
                                {
                                    this.Text = string.Format(Resources.EditRasterValueForm_FormTitle, row.OID, rasterFieldName);
                                }
                                else
                                {
                                    this.Text = string.Format(Resources.EditRasterValueForm_FormTitle, nameString, rasterFieldName);
                                }
                                // Returns early so the default title below is not applied over the
                                // formatted one.
                                return;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Errors are logged and the method continues to the default title, so a
                        // broken raster never leaves a stale title.
                        SoldeVik.IxdaVan.Logging.Logger.Error(exception, SoldeVik.AttributeInfo.Properties.Resources.EditRasterValueForm_ErrorFormTitle);
                    }
                }
            }
            this.Text = this.defaultTitle;
        }

        /// <summary>
        /// Renders at the picture box client size; a null envelope means the full raster extent, as
        /// set by the full extent button.
        /// </summary>
        private void RefreshImage()
        {
            IRasterDataset rasterDataset = this.GetCurrentRasterDataset();
            this.pictureBox.Image = this.CreateImage(rasterDataset, this.pictureBox.ClientRectangle, this.envelope);
        }

        /// <summary>
        /// Converts the specified <paramref name="rasterDataset">raster dataset</paramref> to an image according to the <paramref name="clientRectangle">specified control bounds</paramref> and <paramref name="rasterEnvelope">envelope</paramref>.  If the <paramref name="rasterDataset">specified raster dataset</paramref> is <c>null</c>, returns a displayable placeholder image.
        /// </summary>
        private Image CreateImage(IRasterDataset rasterDataset, Rectangle clientRectangle, IEnvelope rasterEnvelope)
        {
            // Produces the rendered raster, or a window-colored bitmap when rendering fails or no
            // raster exists. Null dataset bitmaps also carry centered placeholder text. A
            // zero-width or zero-height rectangle returns null.
            Image image = null;
            if (rasterDataset != null)
            {
                try
                {
                    // Conversion errors are caught and logged so the form falls back to the blank
                    // bitmap instead of throwing from paint or resize paths.
                    image = SoldeVik.Utils.AL.Rasters.ToImage(rasterDataset, clientRectangle, rasterEnvelope);
                }
                catch (ArgumentException exception)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(exception, SoldeVik.AttributeInfo.Properties.Resources.EditRasterValueForm_ErrorDescription);
                }
                catch (Exception exception2)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(exception2, SoldeVik.AttributeInfo.Properties.Resources.EditRasterValueForm_ErrorDescription);
                }
            }
            // For example, a 300×0 client rectangle (a collapsed window) skips bitmap creation and
            // returns null, because a Bitmap cannot have zero size.
            if (image == null && clientRectangle.Width > 0)
            {
                if (clientRectangle.Height > 0)
                {
                    image = new Bitmap(clientRectangle.Width, clientRectangle.Height);
                    Graphics graphics = Graphics.FromImage(image);
                    try
                    {
                        graphics.Clear(SystemColors.Window);
                        // Text is drawn only when there is no raster at all; a raster that failed
                        // to render gets a plain blank image so the two cases can be told apart.
                        if (rasterDataset == null)
                        {
                            StringFormat stringFormat = new StringFormat();
                            try
                            {
                                stringFormat.Alignment = StringAlignment.Center;
                                stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                                stringFormat.LineAlignment = StringAlignment.Center;
                                // Mirrors the text direction when the form is laid out right to
                                // left.
                                if (this.RightToLeft == RightToLeft.Yes)
                                {
                                    stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                                }
                                // A bold copy of the form font is created for drawing and disposed
                                // right after.
                                Font font = new Font(this.Font, FontStyle.Bold);
                                try
                                {
                                    graphics.DrawString(Resources.EditRasterValueForm_NullThumbnailText, font, SystemBrushes.WindowText, clientRectangle, stringFormat);
                                }
                                finally
                                {
                                    if (font != null)
                                    {
                                        font.Dispose();
                                    }
                                }
                            }
                            finally
                            {
                                if (stringFormat != null)
                                {
                                    stringFormat.Dispose();
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (graphics != null)
                        {
                            graphics.Dispose();
                        }
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Gets the raster dataset stored in the field at the specified <paramref name="index"/> of the specified <paramref name="row"/>.  If the <paramref name="row">specified row</paramref> is <c>null</c> or the field holds no raster value, returns <c>null</c>.
        /// </summary>
        private static IRasterDataset GetRasterDataset(IRow row, int index)
        {
            // Null row or a field value that is not a raster (for example DBNull) both return
            // null, which CreateImage turns into the placeholder.
            if (row != null)
            {
                IRasterValue rasterValue = row.get_Value(index) as IRasterValue;
                if (rasterValue != null)
                {
                    return rasterValue.RasterDataset;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps at most one tool button checked: the previous one is unchecked unless it is the
        /// same button, then the new one is checked. Passing null only unchecks.
        /// </summary>
        private void SetActiveToolButton(ToolStripButton button)
        {
            if (this.activeToolButton != null && this.activeToolButton != button)
            {
                this.activeToolButton.Checked = false;
            }
            this.activeToolButton = button;
            if (button != null)
            {
                button.Checked = true;
            }
        }

        /// <summary>
        /// Normalizes two corners into a rectangle with non-negative size, for example (10,40) and
        /// (30,5) give X=10, Y=5, Width=20, Height=35.
        /// </summary>
        private static Rectangle GetRectangle(Point point1, Point point2)
        {
            return new Rectangle(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Abs(point1.X - point2.X), Math.Abs(point1.Y - point2.Y));
        }

        /// <summary>
        /// Limits a point to the rectangle, with Right and Bottom allowed as values. For example,
        /// in 0,0,100,50 the point (-5,70) becomes (0,50).
        /// </summary>
        private static Point ClampPoint(int pointX, int pointY, Rectangle clientRectangle)
        {
            if (pointX < clientRectangle.Left)
            {
                pointX = clientRectangle.Left;
            }
            if (pointX > clientRectangle.Right)
            {
                pointX = clientRectangle.Right;
            }
            if (pointY < clientRectangle.Top)
            {
                pointY = clientRectangle.Top;
            }
            if (pointY > clientRectangle.Bottom)
            {
                pointY = clientRectangle.Bottom;
            }
            return new Point(pointX, pointY);
        }

        private void FullExtentButton_Click(object sender, EventArgs e)
        {
            // Clearing the envelope makes RefreshImage render the whole raster extent again.
            this.envelope = null;
            try
            {
                this.RefreshImage();
            }
            catch (Exception exception)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(exception, SoldeVik.AttributeInfo.Properties.Resources.EditRasterValueForm_ErrorDescription);
            }
        }

        private void PropertiesButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens when the current row holds no raster.
                IRasterDataset rasterDataset = this.GetCurrentRasterDataset();
                if (rasterDataset != null)
                {
                    // Opens the standard property sheet pages registered under the given category
                    // id, for the raster dataset alone, parented to this window.
                    ComPropertySheetClass comPropertySheetClass = new ComPropertySheetClass();
                    ((IComPropertySheet)comPropertySheetClass).AddCategoryID(new UIDClass
                    {
                        Value = "{AFE35E50-EB90-4697-8774-A39B4D3FC493}"
                    });
                    ((IComPropertySheet)comPropertySheetClass).Title = SoldeVik.AttributeInfo.Properties.Resources.EditRasterValueForm_PropertySheetTitle;
                    ISet set = new SetClass();
                    set.Add(rasterDataset);
                    ((IComPropertySheet)comPropertySheetClass).EditProperties(set, this.Handle.ToInt32());
                }
            }
            catch (Exception exception)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(exception, SoldeVik.AttributeInfo.Properties.Resources.EditPropertiesButton_Error);
            }
        }

        private void FlashButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Flashes the feature of the current row on the map; every step checks for null,
                // so missing application, document, view or display does nothing.
                IRow row = this.CurrentRow;
                if (row != null)
                {
                    IApplication application = this.Application;
                    if (application != null)
                    {
                        IBasicDocument basicDocument = this.Application.Document as IBasicDocument;
                        if (basicDocument != null)
                        {
                            IActiveView activeView = basicDocument.ActiveView;
                            if (activeView != null)
                            {
                                IScreenDisplay screenDisplay;
                                if ((screenDisplay = activeView.ScreenDisplay) != null)
                                {
                                    IFeatureClass featureClass;
                                    // Only rows from feature classes have a shape to flash; rows
                                    // from plain tables are ignored.
                                    if ((featureClass = this.CurrentRow.Table as IFeatureClass) != null)
                                    {
                                        // The feature is fetched again by OID, because the row is
                                        // held only as IRow.
                                        IFeature feature = featureClass.GetFeature(this.CurrentRow.OID);
                                        FeatureIdentifyObjectClass featureIdentifyObjectClass = new FeatureIdentifyObjectClass();
                                        featureIdentifyObjectClass.Feature = feature;
                                        ((IIdentifyObj)featureIdentifyObjectClass).Flash(screenDisplay);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(exception, SoldeVik.AttributeInfo.Properties.Resources.EditRasterValueForm_ErrorDescription);
            }
        }

        private void ZoomInButton_Click(object sender, EventArgs e)
        {
            // Each tool button sets the mode, checks itself through SetActiveToolButton and shows
            // that tool's cursor over the picture box.
            this.mode = PreviewMode.ZoomIn;
            this.SetActiveToolButton((ToolStripButton)sender);
            this.pictureBox.Cursor = this.cursorCache.ZoomInCursor;
        }

        private void ZoomOutButton_Click(object sender, EventArgs e)
        {
            this.mode = PreviewMode.ZoomOut;
            this.SetActiveToolButton((ToolStripButton)sender);
            this.pictureBox.Cursor = this.cursorCache.ZoomOutCursor;
        }

        private void PanButton_Click(object sender, EventArgs e)
        {
            this.mode = PreviewMode.Pan;
            this.SetActiveToolButton((ToolStripButton)sender);
            this.pictureBox.Cursor = this.cursorCache.HandCursor;
        }

        private void PictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag. The control captures the mouse on button down,
            // which MouseMove requires before drawing.
            if (e.Button == MouseButtons.Left)
            {
                this.mouseDownLocation = e.Location;
                if (this.mode == PreviewMode.Pan)
                {
                    // The closed hand shows while dragging; MouseUp restores the open hand.
                    this.pictureBox.Cursor = this.cursorCache.MoveHandCursor;
                }
            }
        }

        private void PictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Feedback is drawn only while the picture box holds the mouse capture and the left
            // button is down; Escape ends capture to stop it.
            if (this.pictureBox.Capture)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Clamping keeps the offset and rubber band inside the control when the
                    // pointer leaves it.
                    Point point = PreviewRasterDatasetForm.ClampPoint(e.X, e.Y, this.pictureBox.ClientRectangle);
                    switch (this.mode)
                    {
                        case PreviewMode.Pan:
                            {
                                // Temporary pan feedback: the current control image is copied and
                                // redrawn shifted by the drag offset, and uncovered areas are
                                // filled with the window color. For example, down at (20,20) and
                                // now at (50,10) shifts by (30,-10). The stored image does not
                                // change until mouse up.
                                Bitmap bitmap = new Bitmap(this.pictureBox.ClientSize.Width, this.pictureBox.ClientSize.Height);
                                try
                                {
                                    Rectangle clientRectangle = this.pictureBox.ClientRectangle;
                                    // The unshifted client rectangle is used for the snapshot;
                                    // only the copy used for drawing is offset.
                                    this.pictureBox.DrawToBitmap(bitmap, clientRectangle);
                                    clientRectangle.Offset(point.X - this.mouseDownLocation.X, point.Y - this.mouseDownLocation.Y);
                                    Graphics graphics = this.pictureBox.CreateGraphics();
                                    try
                                    {
                                        // Graphics from CreateGraphics draw straight on screen and
                                        // are lost on the next repaint, which the Invalidate in
                                        // MouseUp triggers.
                                        graphics.FillRectangle(SystemBrushes.Window, this.pictureBox.ClientRectangle);
                                        graphics.DrawImageUnscaledAndClipped(bitmap, clientRectangle);
                                    }
                                    finally
                                    {
                                        if (graphics != null)
                                        {
                                            graphics.Dispose();
                                        }
                                    }
                                }
                                finally
                                {
                                    if (bitmap != null)
                                    {
                                        bitmap.Dispose();
                                    }
                                }
                                break;
                            }
                        case PreviewMode.ZoomIn:
                        case PreviewMode.ZoomOut:
                            // Repainting erases the previous rubber band before the new one is
                            // drawn; Point.Empty here means no drag is in progress.
                            if (!this.mouseDownLocation.IsEmpty)
                            {
                                this.pictureBox.Refresh();
                            }
                            // The rubber band spans from the press point to the clamped pointer,
                            // in either drag direction.
                            Rectangle rectangle = PreviewRasterDatasetForm.GetRectangle(point, this.mouseDownLocation);
                            Graphics graphics2 = this.pictureBox.CreateGraphics();
                            try
                            {
                                if (!graphics2.IsVisibleClipEmpty)
                                {
                                    // Trimmed to the visible area so the focus rectangle is not
                                    // drawn outside the exposed part of the control.
                                    rectangle.Intersect(Rectangle.Truncate(graphics2.VisibleClipBounds));
                                }
                                ControlPaint.DrawFocusRectangle(graphics2, rectangle);
                            }
                            finally
                            {
                                if (graphics2 != null)
                                {
                                    graphics2.Dispose();
                                }
                            }
                            break;
                    }
                }
            }
        }

        private void PictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Completes the drag for the current mode with the clamped release point; in None mode
            // only the reset below runs.
            if (e.Button == MouseButtons.Left)
            {
                switch (this.mode)
                {
                    case PreviewMode.Pan:
                        {
                            Point point = PreviewRasterDatasetForm.ClampPoint(e.X, e.Y, this.pictureBox.ClientRectangle);
                            // Returns to the open hand before panning, matching the cursor shown
                            // before the press.
                            this.pictureBox.Cursor = this.cursorCache.HandCursor;
                            this.PanTo(point);
                            break;
                        }
                    case PreviewMode.ZoomIn:
                        this.ZoomTo(PreviewRasterDatasetForm.ClampPoint(e.X, e.Y, this.pictureBox.ClientRectangle));
                        break;
                    case PreviewMode.ZoomOut:
                        this.ZoomTo(PreviewRasterDatasetForm.ClampPoint(e.X, e.Y, this.pictureBox.ClientRectangle));
                        break;
                }
                // Reset so the next MouseMove does not refresh for a finished drag, and Invalidate
                // clears any feedback drawn directly on screen.
                this.mouseDownLocation = Point.Empty;
                this.pictureBox.Invalidate();
            }
        }

        private IRasterDataset GetCurrentRasterDataset()
        {
            // Reads the raster from the stored row and index each time instead of caching the
            // dataset.
            return PreviewRasterDatasetForm.GetRasterDataset(this.CurrentRow, this.CurrentRowIndex);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The cursor cache is disposed along with the designer components, releasing every
                // cursor it loaded.
                if (this.cursorCache != null)
                {
                    this.cursorCache.Dispose();
                }
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support &#8212; do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreviewRasterDatasetForm));
            this.toolStrip = new ToolStrip();
            this.zoomInButton = new ToolStripButton();
            this.zoomOutButton = new ToolStripButton();
            this.panButton = new ToolStripButton();
            this.fullExtentButton = new ToolStripButton();
            this.toolStripSeparator = new ToolStripSeparator();
            this.propertiesButton = new ToolStripButton();
            this.flashButton = new ToolStripButton();
            this.pictureBox = new PictureBox();
            this.toolStrip.SuspendLayout();
            ((ISupportInitialize)this.pictureBox).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.toolStrip, "toolStrip1");
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
                this.zoomInButton,
                this.zoomOutButton,
                this.panButton,
                this.fullExtentButton,
                this.toolStripSeparator,
                this.propertiesButton,
                this.flashButton
            });
            this.toolStrip.Name = "toolStrip1";
            resources.ApplyResources(this.zoomInButton, global::IxdaVan.StringLookup.Decrypt("", 57909));
            this.zoomInButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.zoomInButton.Name = global::IxdaVan.StringLookup.Decrypt("", 57909);
            this.zoomInButton.Click += new EventHandler(this.ZoomInButton_Click);
            resources.ApplyResources(this.zoomOutButton, "toolStripButtonNormal");
            this.zoomOutButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.zoomOutButton.Name = "toolStripButtonNormal";
            this.zoomOutButton.Click += new EventHandler(this.ZoomOutButton_Click);
            resources.ApplyResources(this.panButton, "toolStripButtonPan");
            this.panButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.panButton.Name = "toolStripButtonPan";
            this.panButton.Click += new EventHandler(this.PanButton_Click);
            resources.ApplyResources(this.fullExtentButton, "toolStripButtonZoomOut");
            this.fullExtentButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.fullExtentButton.Name = "toolStripButtonZoomOut";
            this.fullExtentButton.Click += new EventHandler(this.FullExtentButton_Click);
            resources.ApplyResources(this.toolStripSeparator, "toolStripSeparator1");
            this.toolStripSeparator.Name = "toolStripSeparator1";
            resources.ApplyResources(this.propertiesButton, "toolStripButtonFocus");
            this.propertiesButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.propertiesButton.Name = "toolStripButtonFocus";
            this.propertiesButton.Click += new EventHandler(this.PropertiesButton_Click);
            resources.ApplyResources(this.flashButton, "toolStripButtonProperties");
            this.flashButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.flashButton.Name = "toolStripButtonProperties";
            this.flashButton.Click += new EventHandler(this.FlashButton_Click);
            resources.ApplyResources(this.pictureBox, global::IxdaVan.StringLookup.Decrypt("", 60039));
            this.pictureBox.Name = global::IxdaVan.StringLookup.Decrypt("", 60039);
            this.pictureBox.TabStop = false;
            this.pictureBox.MouseDown += new MouseEventHandler(this.PictureBox_MouseDown);
            this.pictureBox.MouseMove += new MouseEventHandler(this.PictureBox_MouseMove);
            this.pictureBox.MouseUp += new MouseEventHandler(this.PictureBox_MouseUp);
            resources.ApplyResources(this, global::IxdaVan.StringLookup.Decrypt("", 60922));
            this.AutoScaleMode = AutoScaleMode.Inherit;
            base.Controls.Add(this.pictureBox);
            base.Controls.Add(this.toolStrip);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "EditRasterValueForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((ISupportInitialize)this.pictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
