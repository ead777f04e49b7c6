/*
 * Shows a borderless popup that previews one raster field value and offers actions on it through a
 * tool strip and a matching context menu on the picture box. Setting RasterValue or Dirty redraws
 * the preview and works out again which actions are enabled. Some actions open other windows: a
 * preview form bound to Row and RowIndex, a save-as dialog, or a property sheet. Others raise the
 * Loaded or Updated event so the owner applies the change. The form closes on any key, on a click
 * on an empty preview, and whenever it loses activation, except while a BusyGuard scope is open
 * around a dialog the form launched itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using IxdaVan;
using SoldeVik.AttributeInfo.Properties;

namespace SoldeVik.AttributeInfo.UI
{
    internal class EditRasterValueForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The value being shown; RasterValue writes it and then refreshes the preview and the
        /// enabled state of every action.
        /// </summary>
        private IRasterValue _rasterValue;
        /// <summary>
        /// Backing store of Dirty; when true, the update action is enabled and the managed-update
        /// action is disabled.
        /// </summary>
        private bool _isEditable;
        /// <summary>
        /// Size captured once after the designer layout; OnSizeChanged forces the form back to it.
        /// </summary>
        private readonly System.Drawing.Size _initialSize;
        /// <summary>
        /// Backing delegate of the Loaded event, changed only through the compare-and-swap loops in
        /// its accessors.
        /// </summary>
        private ItemChangedHandler _loadedEvent;
        /// <summary>
        /// Backing delegate of the Updated event, changed the same way as _loadedEvent.
        /// </summary>
        private EventHandler _valueSaved;
        private IRow _parentRow;
        private int _fieldIndex;
        private IApplication _application;
        private IRasterDef _rasterDef;
        /// <summary>
        /// True while this form has launched a dialog of its own, so OnDeactivate does not close
        /// the form when that dialog takes focus.
        /// </summary>
        private readonly BusyGuard _formIsShownController = new BusyGuard();
        #region Designer

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "components", Justification = "Disposed in Dispose.")]
        private IContainer components;
        private System.Windows.Forms.PictureBox _pictureBox;
        private ToolStrip _toolStrip;
        private ToolStripButton _exportToolStripButton;
        private ToolStripButton _updateToolStripButton;
        private ToolStripButton _updateManagedToolStripButton;
        private ToolStripButton _statisticsToolStripButton;
        private ToolStripSeparator _statisticsToolStripSeparator;
        private ToolStripButton _editToolStripButton;
        private ContextMenuStrip _pictureBoxContextMenuStrip;
        private ToolStripMenuItem _exportAsToolStripContextMenuItem;
        private ToolStripMenuItem _updateToolStripContextMenuItem;
        private ToolStripMenuItem _updateManagedToolStripContextMenuItem;
        private ToolStripMenuItem _statisticsToolStripContextMenuItem;
        private ToolStripSeparator _statisticsToolStripContextMenuSeparator;
        private ToolStripMenuItem _editToolStripContextMenuItem;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Designer generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Designer generated code.")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRasterValueForm));
            
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._pictureBoxContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._exportAsToolStripContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._updateToolStripContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._updateManagedToolStripContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._statisticsToolStripContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._editToolStripContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._statisticsToolStripContextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._exportToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._updateToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._updateManagedToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._statisticsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._statisticsToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._editToolStripButton = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this._pictureBoxContextMenuStrip.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pictureBox
            // 
            this._pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._pictureBox.ContextMenuStrip = this._pictureBoxContextMenuStrip;
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            this._pictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleMouseClickOnPictureBox);
            // 
            // _pictureBoxContextMenuStrip
            // 
            this._pictureBoxContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._exportAsToolStripContextMenuItem,
            this._updateToolStripContextMenuItem,
            this._updateManagedToolStripContextMenuItem,
            this._statisticsToolStripContextMenuItem,
            this._statisticsToolStripContextMenuSeparator,
            this._editToolStripContextMenuItem});
            this._pictureBoxContextMenuStrip.Name = "_pictureBoxContextMenuStrip";
            resources.ApplyResources(this._pictureBoxContextMenuStrip, "_pictureBoxContextMenuStrip");
            // 
            // _exportAsToolStripContextMenuItem
            // 
            this._exportAsToolStripContextMenuItem.Name = "_exportAsToolStripContextMenuItem";
            resources.ApplyResources(this._exportAsToolStripContextMenuItem, "_exportAsToolStripContextMenuItem");
            this._exportAsToolStripContextMenuItem.Click += new System.EventHandler(this.HandleExportAsButtonClick);
            // 
            // _updateToolStripContextMenuItem
            // 
            this._updateToolStripContextMenuItem.Name = "_updateToolStripContextMenuItem";
            resources.ApplyResources(this._updateToolStripContextMenuItem, "_updateToolStripContextMenuItem");
            this._updateToolStripContextMenuItem.Click += new System.EventHandler(this.HandleUpdateToolStripContextMenuItemClick);
            // 
            // _updateManagedToolStripContextMenuItem
            // 
            this._updateManagedToolStripContextMenuItem.Name = "_updateManagedToolStripContextMenuItem";
            resources.ApplyResources(this._updateManagedToolStripContextMenuItem, "_updateManagedToolStripContextMenuItem");
            this._updateManagedToolStripContextMenuItem.Click += new System.EventHandler(this.HandleUpdateManagedToolStripContextMenuItemClick);
            // 
            // _statisticsToolStripContextMenuItem
            // 
            this._statisticsToolStripContextMenuItem.Name = "_statisticsToolStripContextMenuItem";
            resources.ApplyResources(this._statisticsToolStripContextMenuItem, "_statisticsToolStripContextMenuItem");
            this._statisticsToolStripContextMenuItem.Click += new System.EventHandler(this.HandleStatisticsToolStripContextMenuItemClick);
            // 
            // _statisticsToolStripContextMenuSeparator
            // 
            this._statisticsToolStripContextMenuSeparator.Name = "_statisticsToolStripContextMenuSeparator";
            resources.ApplyResources(this._statisticsToolStripContextMenuSeparator, "_statisticsToolStripContextMenuSeparator");
            // 
            // _editToolStripContextMenuItem
            // 
            this._editToolStripContextMenuItem.Name = "_editToolStripContextMenuItem";
            resources.ApplyResources(this._editToolStripContextMenuItem, "_editToolStripContextMenuItem");
            this._editToolStripContextMenuItem.Click += new System.EventHandler(this.HandleEditToolStripContextMenuItemButtonClick);
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._exportToolStripButton,
            this._updateToolStripButton,
            this._updateManagedToolStripButton,
            this._statisticsToolStripButton,
            this._statisticsToolStripSeparator,
            this._editToolStripButton});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            // 
            // _exportToolStripButton
            // 
            this._exportToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._exportToolStripButton, "_exportToolStripButton");
            this._exportToolStripButton.Name = "_exportToolStripButton";
            this._exportToolStripButton.Click += new System.EventHandler(this.HandleExportButtonClick);
            // 
            // _updateToolStripButton
            // 
            this._updateToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._updateToolStripButton, "_updateToolStripButton");
            this._updateToolStripButton.Name = "_updateToolStripButton";
            this._updateToolStripButton.Click += new System.EventHandler(this.HandleUpdateToolStripButtonClick);
            // 
            // _updateManagedToolStripButton
            // 
            this._updateManagedToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._updateManagedToolStripButton, "_updateManagedToolStripButton");
            this._updateManagedToolStripButton.Name = "_updateManagedToolStripButton";
            this._updateManagedToolStripButton.Click += new System.EventHandler(this.HandleUpdateManagedToolStripButtonClick);
            // 
            // _statisticsToolStripButton
            // 
            this._statisticsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._statisticsToolStripButton, "_statisticsToolStripButton");
            this._statisticsToolStripButton.Name = "_statisticsToolStripButton";
            this._statisticsToolStripButton.Click += new System.EventHandler(this.HandleStatisticsButtonClick);
            // 
            // _statisticsToolStripSeparator
            // 
            this._statisticsToolStripSeparator.Name = "_statisticsToolStripSeparator";
            resources.ApplyResources(this._statisticsToolStripSeparator, "_statisticsToolStripSeparator");
            // 
            // _editToolStripButton
            // 
            this._editToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._editToolStripButton, "_editToolStripButton");
            this._editToolStripButton.Name = "_editToolStripButton";
            this._editToolStripButton.Click += new System.EventHandler(this.HandleEditToolStripButtonClick);
            // 
            // EditRasterValueForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRasterValueForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this._pictureBoxContextMenuStrip.ResumeLayout(false);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Creates a new instance of <see cref="EditRasterValueForm"/>
        /// class.
        /// </summary>
        public EditRasterValueForm()
        {
            // The picture box is laid out after the designer code so that it starts under the tool
            // strip and fills the rest of the client area.
            InitializeComponent();

            _pictureBox.Location = new System.Drawing.Point(0, _toolStrip.Height);
            _pictureBox.Size = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - _toolStrip.Height);
            // Taken after layout. While InitializeComponent runs, the field is still empty, so
            // OnSizeChanged leaves the designer's size changes alone.
            _initialSize = Size;
        }

        /// <summary>
        /// Occurs when a raster dataset has been picked to replace the value.
        /// </summary>
        public event ItemChangedHandler Loaded
        {
            add
            {
                // The handler list is read once, and each loop pass retries from whatever list the
                // exchange actually found.
                ItemChangedHandler handler = _loadedEvent;

                while (true)
                {
                    var oldHandler = handler;
                    var newHandler = (ItemChangedHandler)Delegate.Combine(oldHandler, value);
                    // The exchange stores the combined list only if the field still holds the list
                    // that was read. When another thread changed it in between, the new value
                    // comes back and the combine is redone on it, so no subscriber is lost.
                    handler = Interlocked.CompareExchange(ref _loadedEvent, newHandler, oldHandler);

                    // Equal means the exchange succeeded and the field now holds newHandler.
                    if (oldHandler == handler)
                    {
                        break;
                    }
                }
            }
            remove
            {
                ItemChangedHandler handler = _loadedEvent;

                while (true)
                {
                    var oldHandler = handler;
                    // Same retry scheme as add, with Delegate.Remove. Removing a handler that is
                    // not subscribed leaves the list as it was.
                    var newHandler = (ItemChangedHandler)Delegate.Remove(oldHandler, value);
                    handler = Interlocked.CompareExchange(ref _loadedEvent, newHandler, oldHandler);

                    if (oldHandler == handler)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when an update of the value is requested.
        /// </summary>
        public event EventHandler Updated
        {
            add
            {
                // Same lock-free combine loop as the Loaded accessors, applied to _valueSaved.
                EventHandler handler = _valueSaved;

                while (true)
                {
                    var oldHandler = handler;
                    var newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                    handler = Interlocked.CompareExchange(ref _valueSaved, newHandler, oldHandler);

                    if (oldHandler == handler)
                    {
                        break;
                    }
                }
            }
            remove
            {
                EventHandler handler = _valueSaved;

                while (true)
                {
                    var oldHandler = handler;
                    // Removal retries until the field is swapped without interference from another
                    // thread.
                    var newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                    handler = Interlocked.CompareExchange(ref _valueSaved, newHandler, oldHandler);

                    if (oldHandler == handler)
                    {
                        break;
                    }
                }
            }
        }

        private ISaveAs RasterDatasetAsSaveAs
        {
            get
            {
                // The field is copied so that both the null check and the casts work on one
                // reference.
                IRasterValue rasterValue = _rasterValue;
                // ReSharper disable once MergeConditionalExpression
                return (rasterValue != null) ? (rasterValue.RasterDataset as ISaveAs) ?? rasterValue.Raster as ISaveAs : null;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ESRI.ArcGIS.Geodatabase.IRow"/> of the current field value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Browsable(false)]
        public IRow Row
        {
            get { return _parentRow; }
            set { _parentRow = value; }
        }

        /// <summary>
        /// Gets or sets the index of the current field in <see cref="Row"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(-1)]
        public int RowIndex
        {
            get { return _fieldIndex; }
            set { _fieldIndex = value; }
        }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Browsable(false)]
        public IApplication Application
        {
            get { return _application; }
            set { _application = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value is editable.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool Dirty
        {
            get { return _isEditable; }
            set
            {
                // UpdateControls runs only on an actual change of the flag.
                if(_isEditable != value)
                {
                    _isEditable = value;
                    UpdateControls();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value to be displayed.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IRasterValue RasterValue
        {
            get { return _rasterValue; }
            set 
            {
                // Assigning the same reference again skips the redraw, which can be costly because
                // it renders the raster.
                if (!ReferenceEquals(_rasterValue, value))
                {
                    _rasterValue = value;
                    UpdateImage();
                    UpdateControls();    
                }
            }
        }

        /// <summary>
        /// Gets or sets the primary source raster of the raster value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IRasterDef RasterDef
        {
            get { return _rasterDef; }
            set { _rasterDef = value; }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Redrawn at load because the picture box size, and with it the render rectangle, is
            // final by then.
            UpdateImage();
            UpdateControls();
            base.OnLoad(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.KeyDown"/> event and closes the form.
        /// </summary>
        /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Any key is swallowed and closes the popup. KeyPreview lets the form see keys before
            // its child controls do.
            e.SuppressKeyPress = true;
            e.Handled = true;
            base.OnKeyDown(e);
            Close();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.SizeChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Every resize is undone by restoring the captured size. Because setting Size to the
            // same value raises no further SizeChanged, this does not recurse.
            if(!_initialSize.IsEmpty)
            {
                Size = _initialSize;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Deactivate"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

            // A dialog opened by this form deactivates it; the busy flag keeps that from closing
            // the popup under the dialog.
            if(!_formIsShownController.IsBusy)
            {
                Close();
            }
        }

        private void UpdateImage()
        {
            System.Drawing.Image image = null;

            try
            {
                if (_rasterValue != null)
                {
                    // The preview only uses RasterDataset; a value that has only a Raster gets the
                    // placeholder image.
                    IRasterDataset rasterDataset = _rasterValue.RasterDataset;
                    if (rasterDataset != null)
                    {
                        var pictureBoxRect = _pictureBox.ClientRectangle;
                        // The dataset is rendered to the exact client rectangle of the picture
                        // box, so the image matches the visible area.
                        image = Rasters.ToImage(rasterDataset, pictureBoxRect, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Render errors are logged and not rethrown; the placeholder below is then drawn
                // instead.
                Logger.Error(ex, @"Loading preview failed.");
            }

            // Also reached when there is no value or no dataset. The placeholder is a bitmap of
            // the picture box size in window colors, with the null-thumbnail text in bold at its
            // centre.
            if(image == null)
            {
                var rect = _pictureBox.ClientRectangle;
                image = new System.Drawing.Bitmap(rect.Width, rect.Height);

                using (var g = System.Drawing.Graphics.FromImage(image))
                {
                    g.Clear(System.Drawing.SystemColors.Window);

                    using (var format = new System.Drawing.StringFormat())
                    {
                        format.Alignment = System.Drawing.StringAlignment.Center;
                        format.LineAlignment = System.Drawing.StringAlignment.Center;
                        format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;

                        // Follows the form's RightToLeft setting so right-to-left text is laid out
                        // correctly.
                        if(RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                        {
                            format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
                        }

                        using (var captionFont = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold))
                        {
                            g.DrawString(Resources.EditRasterValueForm_NullThumbnailText, captionFont, System.Drawing.SystemBrushes.WindowText, rect, format);
                        }
                    }
                }
            }

            // The new image replaces the old one on every call.
            _pictureBox.Image = image;
        }

        private void UpdateControls()
        {
            // Each tool strip button is paired with the context menu item at the same position and
            // gets the same enabled state. This one needs a value.
            _exportToolStripButton.Enabled = _exportAsToolStripContextMenuItem.Enabled = (_rasterValue != null);
            // Enabled only while Dirty is true.
            _updateToolStripButton.Enabled = _updateToolStripContextMenuItem.Enabled = Dirty;
            // The complement of the line above: enabled only when the form is not dirty and a
            // value is present.
            _updateManagedToolStripButton.Enabled = _updateManagedToolStripContextMenuItem.Enabled = (!Dirty && _rasterValue != null);
            // Depends on ISaveAs support and not merely on a value, because SaveValue needs an
            // ISaveAs object.
            _statisticsToolStripButton.Enabled = _statisticsToolStripContextMenuItem.Enabled = (RasterDatasetAsSaveAs != null);
            _editToolStripButton.Enabled = _editToolStripContextMenuItem.Enabled = (_rasterValue != null);
        }

        /// <summary>
        /// Proposes a default output name in the save dialog that does not collide with an existing
        /// child of the selected location.
        /// </summary>
        private static void SetupFileContentsCombo(IGxDialog pageDialog)
        {
            if(pageDialog == null)
            {
                return;
            }

            const string text = "raster";

            var finalLocation = pageDialog.FinalLocation;
            if (finalLocation == null)
            {
                // With no location chosen there is nothing to check for collisions, so the bare
                // base name is used.
                pageDialog.Name = text;
                return;
            }

            var filter = pageDialog.ObjectFilter;
            var isGdbRasterFormat = Rasters.IsGdbRasterFormat(filter.Name);
            // The filter is cast without a check, so every filter added to the dialog must
            // implement IRasterFormatFilter.
            var ext = ((IRasterFormatFilter)filter).Extension;

            // Geodatabase raster formats take a name without a file extension; file formats get
            // the filter's extension.
            var name = isGdbRasterFormat ? text : EditRasterValueForm.AddExtension(text, ext);
            int num = 1;

            // Candidates are tried in order until one is free. With extension ".tif" and existing
            // "raster.tif" and "raster1.tif", the result is "raster2.tif".
            while (GxObjectUtils.ContainsChild(finalLocation, name))
            {
                name = text + num.ToString(CultureInfo.InvariantCulture);

                if (!isGdbRasterFormat)
                {
                    name = EditRasterValueForm.AddExtension(name, ext);
                }

                num++;
            }

            pageDialog.Name = name;
        }

        /// <summary>
        /// Returns name unchanged when ext is null or empty.
        /// </summary>
        private static string AddExtension(string name, string ext)
        {
            if (!string.IsNullOrEmpty(ext))
            {
                // A name without an extension gets ext through Path.ChangeExtension; for example
                // "raster" with ".tif" becomes "raster.tif".
                if (!System.IO.Path.HasExtension(name))
                {
                    return System.IO.Path.ChangeExtension(name, ext);
                }

                // A name that already ends in the wanted extension is kept, with case ignored; for
                // example "a.TIF" with ".tif" stays "a.TIF".
                if (String.Equals(
                    System.IO.Path.GetExtension(name),
                    ext,
                    StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }

                // Any other extension is kept and ext is appended after it, for example "a.b" with
                // ".tif" becomes "a.b.tif". The dot checks below keep exactly one dot at the join.
                var endsWithDot = name.EndsWith(@".", StringComparison.OrdinalIgnoreCase);

                if (ext.StartsWith(@".", StringComparison.OrdinalIgnoreCase))
                {
                    name += (endsWithDot) ? ext.Substring(1, ext.Length - 1) : ext;
                }
                else
                {
                    name = name + ((endsWithDot) ? string.Empty : @".") + ext;
                }
            }

            return name;
        }

        /// <summary>
        /// Raises Loaded, passing the chosen raster and compression settings as the event data.
        /// </summary>
        private void OnValueSaved(RasterCompressionArgs eventArgs)
        {
            // The handler is copied to a local so that an unsubscribe on another thread between
            // the check and the call cannot leave a null to invoke.
            var handler = _loadedEvent;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Raises Updated with the given arguments, copying the handler first for the same reason
        /// as above.
        /// </summary>
        private void OnValueSaved(EventArgs eventArgs)
        {
            var handler = _valueSaved;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Opens a modeless PreviewRasterDatasetForm bound to the current row and field index. It
        /// is owned by the application's main window when Application is set, and unowned
        /// otherwise.
        /// </summary>
        private void UpdateField()
        {
            var dlg = new PreviewRasterDatasetForm {Application = Application};
            dlg.SetCurrentRow(Row, RowIndex);
            dlg.Show(Application != null ? Win32Window.From(Application) : null);
        }

        /// <summary>
        /// Lets the user pick a replacement raster and hands it to Loaded subscribers. When there
        /// is no RasterDef or it is not managed, a dataset picker is used; otherwise
        /// ManagedRasterLoadForm collects a raster with compression settings. Cancelling either
        /// dialog returns without raising the event.
        /// </summary>
        private void ExportRaster()
        {
            RasterCompressionArgs eventArgs = null;
            var rasterDef = RasterDef;
            // ReSharper disable once PossibleUnintendedReferenceComparison
            if (rasterDef == null || !rasterDef.IsManaged)
            {
                // Keeps this popup open while the picker has focus.
                using (_formIsShownController.BeginBusy())
                {
                    IGxDataset gxDataset;
                    if (!DatasetDialogHelper.PickRasterDataset(Handle.ToInt32(), out gxDataset))
                    {
                        return;
                    }

                    // In this branch no compression is chosen: the type argument is -1 cast to the
                    // enum and the quality is null.
                    eventArgs = new RasterCompressionArgs((IRasterDataset)gxDataset.Dataset, (esriRasterCompressionType)(-1), null);
                }
            }
            else
            {
                using (_formIsShownController.BeginBusy())
                {
                    using (var form = new ManagedRasterLoadForm())
                    {
                        if (form.ShowDialog(this) != DialogResult.OK)
                        {
                            return;
                        }

                        // A quality is passed only when the compression type's numeric value is
                        // from 0 to 4. Type 2 sends form.CompressionQuality; type 5 sends null.
                        eventArgs = new RasterCompressionArgs(form.Raster, form.CompressionType, ((form.CompressionType >= 0) && ((int)form.CompressionType <= 4)) ? form.CompressionQuality : default(int?));
                    }
                }
            }

            try
            {
                // Exceptions from subscribers are logged here so that a failing handler cannot
                // break the popup.
                OnValueSaved(eventArgs);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Export raster dataset event handler error");
            }
        }

        /// <summary>
        /// Raises Updated with empty arguments and leaves the actual work to the subscribers; their
        /// exceptions are logged.
        /// </summary>
        private void ClearValue()
        {
            try
            {
                OnValueSaved(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Update managed raster dataset AO event handler error");
            }
        }

        /// <summary>
        /// Saves the shown raster to a location and format the user picks. It returns quietly when
        /// there is no dataset, no ISaveAs object, or when the dialog is cancelled. Resolve and
        /// save failures are logged and reported to the user in a single error box.
        /// </summary>
        private void SaveValue()
        {
            if (_rasterValue == null || _rasterValue.RasterDataset == null)
            {
                return;
            }

            IGxObject finalLocation = null;
            string name = null;
            bool replace = false;
            ISaveAs rasterDatasetAsSaveAs = RasterDatasetAsSaveAs;
            // ReSharper disable once PossibleUnintendedReferenceComparison
            if (rasterDatasetAsSaveAs == null)
            {
                return;
            }

            IGxObjectFilter filter = null;

            // The dialog is restricted to one selection, has no "all" filter, and remembers its
            // last location.
            using (var pageDialog = new SmartGxDialog
            {
                AllowActions = false,
                RememberLocation = true,
                AllowAllFilter = false,
                AllowMultiSelect = false,
                ButtonCaption = Resources.EditRasterValueForm_SaveAs_ButtonCaption
            })
            {
                string datasetName = string.Empty;
                try
                {
                    var dataset = (IDataset)_rasterValue.RasterDataset;
                    // BrowseName is used when present and Name otherwise. If reading fails, the
                    // title is built with an empty name.
                    datasetName = dataset.BrowseName ?? dataset.Name;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                pageDialog.Title = String.Format(CultureInfo.CurrentCulture, Resources.EditRasterValueForm_SaveAs_Title, datasetName);

                foreach (var selectedGxObjectFilter in Rasters.GxFilters)
                {
                    // The second argument is true only for the filter named "jpg", compared
                    // case-insensitively.
                    pageDialog.AddFilter(
                        selectedGxObjectFilter,
                        string.Equals(selectedGxObjectFilter.Name, @"jpg", StringComparison.InvariantCultureIgnoreCase));
                }

                try
                {
                    // The same key is used here and in SaveSettings, so the dialog state persists
                    // between uses.
                    GuiSettingsManager.LoadSettings("981E18E0-983D-4C59-A8E1-1BE78E72B6C7", pageDialog);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Loading dialog settings failed.");
                }

                // SetupFileContentsCombo needs the dialog's window, so it runs now when the handle
                // exists and otherwise from the Load event.
                if (pageDialog.IsHandleCreated)
                {
                    EditRasterValueForm.SetupFileContentsCombo((IGxDialog)pageDialog);
                }
                else
                {
                    pageDialog.Load += (sender, e) => { EditRasterValueForm.SetupFileContentsCombo((IGxDialog)sender); };
                }

                var result = false;

                using (_formIsShownController.BeginBusy())
                {
                    // The busy scope ends before any error message box is shown, because BeginBusy
                    // throws when a scope is already open.
                    result = pageDialog.DoModalSave(this.Handle.ToInt32());
                }

                try
                {
                    // Settings are saved even when the user cancelled.
                    GuiSettingsManager.SaveSettings("981E18E0-983D-4C59-A8E1-1BE78E72B6C7", pageDialog);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Saving dialog settings failed.");
                }

                if (!result)
                {
                    return;
                }

                // The choices are read inside the using block, while the dialog is not yet
                // disposed.
                filter = pageDialog.ObjectFilter;
                finalLocation = pageDialog.FinalLocation;
                replace = pageDialog.ReplacingObject;
                name = pageDialog.Name;
            }

            IWorkspace workspace = null;
            var format = filter.Name;
            bool failed = false;

            try
            {
                // A database location provides its own workspace, and the geodatabase raster
                // formats are then saved with the format name "GRID".
                if (finalLocation is IGxDatabase)
                {
                    workspace = ((IGxDatabase)finalLocation).Workspace;

                    if (Rasters.IsGdbRasterFormat(format))
                    {
                        format = @"GRID";
                    }
                }
                else
                {
                    string path = null;

                    if (finalLocation is IGxFile)
                    {
                        path = ((IGxFile)finalLocation).Path;
                    }
                    else if (finalLocation is IGxRemoteDatabaseFolder)
                    {
                        path = ((IGxRemoteDatabaseFolder)finalLocation).Path;
                    }

                    // Other locations are opened as file workspaces from the path of a file or of
                    // a remote database folder.
                    workspace = (IWorkspace)Rasters.OpenFileWorkspace(path);
                }

                // Only file-system workspaces need a file extension on the dataset name.
                if (workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                {
                    name = EditRasterValueForm.AddExtension(name, ((IRasterFormatFilter)filter).Extension);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                failed = true;
            }

            if (!failed)
            {
                IDataset result = null;
                try
                {
                    // Only COMException is caught here; other exception types propagate out of
                    // this method.
                    result = Rasters.Save(rasterDatasetAsSaveAs, name, workspace, format, replace);
                }
                catch (COMException ex)
                {
                    Logger.Error(ex);
                    failed = true;
                }
                finally
                {
                    if(result != null)
                    {
                        // The returned dataset is not used, so its COM reference is released at
                        // once.
                        Marshal.ReleaseComObject(result);
                    }
                }
            }

            if (failed)
            {
                using (_formIsShownController.BeginBusy())
                {
                    System.Windows.Forms.MessageBox.Show(
                        this,
                        Resources.EditRasterValueForm_ExportFailed,
                        Resources.IxdaVanName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Opens a property sheet for the shown dataset. It returns at once when there is no value
        /// or no dataset.
        /// </summary>
        private void ShowStatistics()
        {
            ISet selectedObjects = null;

            if (_rasterValue == null)
            {
                return;
            }

            var rasterDataset = _rasterValue.RasterDataset;
            if (rasterDataset == null)
            {
                return;
            }

            IComPropertySheet propertySheet = new ComPropertySheetClass();

            UID categoryId = new UIDClass { Value = @"{D8F306F5-FC1F-404C-8F8F-796474705B82}" };
            // The pages the sheet offers come from the component category given by this
            // identifier.
            propertySheet.AddCategoryID(categoryId);

            propertySheet.Title = Resources.EditRasterValueForm_PropertySheetTitle;

            selectedObjects = new SetClass();
            // The sheet edits a set of objects; here the set holds only the dataset.
            selectedObjects.Add(rasterDataset);

            using (_formIsShownController.BeginBusy())
            {
                // Runs modally on this form's window inside a busy scope, so the popup stays open
                // behind it.
                propertySheet.EditProperties(selectedObjects, this.Handle.ToInt32());
            }
        }

        /// <summary>
        /// Each tool strip button and its context menu twin call the same method, so the two stay
        /// in step. This one opens the preview form.
        /// </summary>
        private void HandleExportButtonClick(object sender, EventArgs e)
        {
            UpdateField();
        }

        private void HandleUpdateToolStripButtonClick(object sender, EventArgs e)
        {
            // Calls ExportRaster, which may raise Loaded.
            ExportRaster();
        }

        private void HandleUpdateManagedToolStripButtonClick(object sender, EventArgs e)
        {
            // Calls ClearValue, which raises Updated.
            ClearValue();
        }

        private void HandleStatisticsButtonClick(object sender, EventArgs e)
        {
            // Calls SaveValue, the save-as flow.
            SaveValue();
        }

        private void HandleEditToolStripButtonClick(object sender, EventArgs e)
        {
            // Calls ShowStatistics, the property sheet.
            ShowStatistics();
        }

        private void HandleExportAsButtonClick(object sender, EventArgs e)
        {
            UpdateField();
        }

        private void HandleUpdateToolStripContextMenuItemClick(object sender, EventArgs e)
        {
            ExportRaster();
        }

        private void HandleUpdateManagedToolStripContextMenuItemClick(object sender, EventArgs e)
        {
            ClearValue();
        }

        private void HandleStatisticsToolStripContextMenuItemClick(object sender, EventArgs e)
        {
            SaveValue();
        }

        private void HandleEditToolStripContextMenuItemButtonClick(object sender, EventArgs e)
        {
            ShowStatistics();
        }

        private void HandleMouseClickOnPictureBox(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var rasterValue = _rasterValue;
            // ReSharper disable once MergeConditionalExpression
            // ReSharper disable once PossibleUnintendedReferenceComparison
            if(rasterValue == null || rasterValue.RasterDataset == null)
            {
                // A click on the placeholder dismisses the popup; a click on a real preview opens
                // the preview form.
                Close();
            }
            else
            {
                UpdateField();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container disposes the context menu strip, which was created with it.
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Single-level reentrancy flag: BeginBusy sets it and returns a token whose Dispose clears
        /// it. Calling BeginBusy again while busy throws InvalidOperationException, so scopes must
        /// never nest.
        /// </summary>
        private class BusyGuard
        {
            private readonly BusyReleaser _delegate;

            public BusyGuard()
            {
                // One releaser is shared by every BeginBusy call. Disposing it more than once only
                // clears the flag again.
                _delegate = new BusyReleaser(this);
            }

            public bool IsBusy
            {
                get { return _hasTopLevelFormOpened; }
                private set { _hasTopLevelFormOpened = value; }
            }

            public IDisposable BeginBusy()
            {
                if (IsBusy)
                {
                    throw new InvalidOperationException();
                }

                IsBusy = true;
                // Meant for a using block, so the flag is cleared even when the guarded dialog
                // throws.
                return _delegate;
            }

            internal class BusyReleaser : IDisposable
            {
                private BusyGuard _intern;

                internal BusyReleaser(BusyGuard intern)
                {
                    _intern = intern;
                }

                public void Dispose()
                {
                    _intern.IsBusy = false;
                }
            }

            private bool _hasTopLevelFormOpened;
        }
    }
}
