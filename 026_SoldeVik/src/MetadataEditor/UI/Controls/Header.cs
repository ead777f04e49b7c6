/*
 * Shows a caption in white, centred vertically and left-aligned, on a label that fills the
 * control, over a green background and a banner image from resources; Text reads and writes that
 * label.
 */
namespace MetadataEditor.UI.Controls {
    using System.Drawing;
	using System.Windows.Forms;

    public class Header : UserControl
	{
		private System.ComponentModel.IContainer components;
        private Label lblCaption;

        public Header()
		{
			// Must run first: lblCaption stays null until then, so Text would throw.
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

		#region Component Designer generated code
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Header));
            this.lblCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // AutoScaleDimensions
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // lblCaption
            this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Margin = new System.Windows.Forms.Padding(0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Text = "lblCaption";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BackColor = Color.FromArgb(0, 106, 52);

            this.lblCaption.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.BackgroundImage = ((Image)resources.GetObject("imgBanner"));
            this.lblCaption.BackColor = Color.Transparent;
            this.lblCaption.ForeColor = Color.White;
            this.lblCaption.Size = new System.Drawing.Size(480, 69);
            this.lblCaption.TabIndex = 0;

            // Header
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.lblCaption);
            this.DoubleBuffered = true;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "Header";
            this.Size = new System.Drawing.Size(480, 69);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Goes to the label instead of the base control, so setting Text changes the visible
        /// caption.
        /// </summary>
        public override string Text
        {
            get
            {
                return lblCaption.Text;
            }

            set
            {
                this.lblCaption.Text = value;
            }
        }
    }
}
