using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Panel for the RS_Identifier metadata type: the identifier's code and authority, its code space and version
    /// </summary>
    public class RS_IdentifierPanel : UserControl
    {
        private MD_IdentifierPanel identifierPanel;
        private Label lblCodeSpace;
        private TextBox txtCodeSpace;
        private Label lblVersion;
        private TextBox txtVersion;

        public RS_IdentifierPanel()
        {
            InitializeComponent();
        }

        public void Cleanup()
        {
            identifierPanel.Cleanup();
            txtCodeSpace.Text = string.Empty;
            txtVersion.Text = string.Empty;
        }

        public void SetMetadata(RS_Identifier data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            identifierPanel.SetMetadata(new MD_Identifier { Code = data.Code, Authority = data.Authority });
            txtCodeSpace.Text = data.CodeSpace;
            txtVersion.Text = data.Version;
        }

        public RS_Identifier GetMetadata()
        {
            MD_Identifier identifier = identifierPanel.GetMetadata();
            return new RS_Identifier
                       {
                           Code = identifier.Code,
                           Authority = identifier.Authority,
                           CodeSpace = txtCodeSpace.Text,
                           Version = txtVersion.Text,
                       };
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            identifierPanel.InitHelpProvider(helper);
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            identifierPanel.SubscribeToChangeData(handler);
            txtCodeSpace.TextChanged += handler;
            txtVersion.TextChanged += handler;
        }

        private void InitializeComponent()
        {
            this.identifierPanel = new MD_IdentifierPanel();
            this.lblCodeSpace = new Label();
            this.txtCodeSpace = new TextBox();
            this.lblVersion = new Label();
            this.txtVersion = new TextBox();
            this.SuspendLayout();
            this.identifierPanel.Dock = DockStyle.Top;
            this.lblCodeSpace.AutoSize = true;
            this.lblCodeSpace.Location = new System.Drawing.Point(3, this.identifierPanel.Height + 3);
            this.lblCodeSpace.Text = "Code space";
            this.txtCodeSpace.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtCodeSpace.Location = new System.Drawing.Point(3, this.identifierPanel.Height + 19);
            this.txtCodeSpace.Size = new System.Drawing.Size(344, 20);
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(3, this.identifierPanel.Height + 42);
            this.lblVersion.Text = "Version";
            this.txtVersion.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtVersion.Location = new System.Drawing.Point(3, this.identifierPanel.Height + 58);
            this.txtVersion.Size = new System.Drawing.Size(344, 20);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.txtCodeSpace);
            this.Controls.Add(this.lblCodeSpace);
            this.Controls.Add(this.identifierPanel);
            this.Size = new System.Drawing.Size(350, this.identifierPanel.Height + 81);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
