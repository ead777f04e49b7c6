using System.ComponentModel;
using System.Windows.Forms;
using AttributeTable;

namespace SoldeVik.AttributeInfo.UI
{
  internal partial class PreviewRasterDatasetForm
  {
    private IContainer _components;
    private ToolStrip _toolStrip;
    private ToolStripButton _zoomIn;
    private ToolStripButton _zoomOut;
    private ToolStripButton _zoomView;
    private ToolStripButton _viewFull;
    private ToolStripSeparator _separator;
    private ToolStripButton _viewProperties;
    private ToolStripButton _zoomSelectedFeature;
    private PictureBox _pictureBox;

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (_cursors != null)
          _cursors.Dispose();
        if (_components != null)
          _components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(PreviewRasterDatasetForm));
      _toolStrip = new ToolStrip();
      _zoomIn = new ToolStripButton();
      _zoomOut = new ToolStripButton();
      _zoomView = new ToolStripButton();
      _viewFull = new ToolStripButton();
      _separator = new ToolStripSeparator();
      _viewProperties = new ToolStripButton();
      _zoomSelectedFeature = new ToolStripButton();
      _pictureBox = new PictureBox();
      _toolStrip.SuspendLayout();
      ((ISupportInitialize) _pictureBox).BeginInit();
      SuspendLayout();

      resources.ApplyResources(_toolStrip, ResourceLoader.LookupString(3413));
      _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
      _toolStrip.Items.AddRange(new ToolStripItem[]
                                {
                                  _zoomIn,
                                  _zoomOut,
                                  _zoomView,
                                  _viewFull,
                                  _separator,
                                  _viewProperties,
                                  _zoomSelectedFeature
                                });
      _toolStrip.Name = ResourceLoader.LookupString(3413);

      resources.ApplyResources(_zoomIn, ResourceLoader.LookupString(3392));
      _zoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
      _zoomIn.Name = ResourceLoader.LookupString(3392);
      _zoomIn.Click += _zoomIn_Click;

      resources.ApplyResources(_zoomOut, ResourceLoader.LookupString(2747));
      _zoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
      _zoomOut.Name = ResourceLoader.LookupString(2747);
      _zoomOut.Click += _zoomOut_Click;

      resources.ApplyResources(_zoomView, ResourceLoader.LookupString(2707));
      _zoomView.DisplayStyle = ToolStripItemDisplayStyle.Image;
      _zoomView.Name = ResourceLoader.LookupString(2707);
      _zoomView.Click += _zoomView_Click;

      resources.ApplyResources(_viewFull, ResourceLoader.LookupString(2703));
      _viewFull.DisplayStyle = ToolStripItemDisplayStyle.Image;
      _viewFull.Name = ResourceLoader.LookupString(2703);
      _viewFull.Click += _viewFull_Click;

      resources.ApplyResources(_separator, ResourceLoader.LookupString(2786));
      _separator.Name = ResourceLoader.LookupString(2786);

      resources.ApplyResources(_viewProperties, ResourceLoader.LookupString(2782));
      _viewProperties.DisplayStyle = ToolStripItemDisplayStyle.Image;
      _viewProperties.Name = ResourceLoader.LookupString(2782);
      _viewProperties.Click += _viewProperties_Click;

      resources.ApplyResources(_zoomSelectedFeature, ResourceLoader.LookupString(2613));
      _zoomSelectedFeature.DisplayStyle = ToolStripItemDisplayStyle.Image;
      _zoomSelectedFeature.Name = ResourceLoader.LookupString(2613);
      _zoomSelectedFeature.Click += _zoomSelectedFeature_Click;

      resources.ApplyResources(_pictureBox, ResourceLoader.LookupString(2607));
      _pictureBox.Name = ResourceLoader.LookupString(2607);
      _pictureBox.TabStop = false;
      _pictureBox.MouseDown += _pictureBox_MouseDown;
      _pictureBox.MouseMove += _pictureBox_MouseMove;
      _pictureBox.MouseUp += _pictureBox_MouseUp;

      resources.ApplyResources(this, ResourceLoader.LookupString(3451));
      AutoScaleMode = AutoScaleMode.Inherit;
      Controls.Add(_pictureBox);
      Controls.Add(_toolStrip);
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      KeyPreview = true;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = ResourceLoader.LookupString(2588);
      ShowIcon = false;
      ShowInTaskbar = false;
      _toolStrip.ResumeLayout(false);
      _toolStrip.PerformLayout();
      ((ISupportInitialize) _pictureBox).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
