using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Panel for the EX_BoundingPolygon metadata type: the polygon's geometries, one a line, and the inclusion indicator
    /// </summary>
    public class EX_BoundingPolygonPanel : UserControl
    {
        private Label _labelPolygon;
        private TextBox _polygon;
        private CheckBox _inclusion_indicator;

        public EX_BoundingPolygonPanel()
        {
            InitializeComponent();
        }

        public void Cleanup()
        {
            _polygon.Text = string.Empty;
            _inclusion_indicator.Checked = false;
        }

        public void SetMetadata(EX_BoundingPolygon data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            _polygon.Lines = data.Polygon.ConvertAll(g => g.InnerText).ToArray();
            _inclusion_indicator.Checked = data.ExtentTypeCode;
        }

        public EX_BoundingPolygon GetMetadata()
        {
            EX_BoundingPolygon data = new EX_BoundingPolygon { ExtentTypeCode = new NapBoolean(_inclusion_indicator.Checked) };
            foreach (string line in _polygon.Lines)
                if (line.Trim().Length > 0)
                    data.Polygon.Add(new GM_Object { InnerText = line });
            return data;
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, _inclusion_indicator, Resources.ExtentPanel_inclusion_indicator);
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            _polygon.TextChanged += handler;
            _inclusion_indicator.CheckedChanged += handler;
        }

        private void InitializeComponent()
        {
            this._labelPolygon = new Label();
            this._polygon = new TextBox();
            this._inclusion_indicator = new CheckBox();
            this.SuspendLayout();
            this._labelPolygon.AutoSize = true;
            this._labelPolygon.Location = new System.Drawing.Point(3, 0);
            this._labelPolygon.Text = "Polygon";
            this._polygon.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._polygon.Location = new System.Drawing.Point(3, 16);
            this._polygon.Multiline = true;
            this._polygon.ScrollBars = ScrollBars.Vertical;
            this._polygon.Size = new System.Drawing.Size(344, 80);
            this._inclusion_indicator.AutoSize = true;
            this._inclusion_indicator.Location = new System.Drawing.Point(3, 102);
            this._inclusion_indicator.Text = "Inclusion";
            this.Controls.Add(this._labelPolygon);
            this.Controls.Add(this._polygon);
            this.Controls.Add(this._inclusion_indicator);
            this.Size = new System.Drawing.Size(350, 125);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
