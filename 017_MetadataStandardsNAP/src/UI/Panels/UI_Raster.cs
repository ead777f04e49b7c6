using System.Collections;
using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Combination of Metadata List Editor and Metadata types mapping
    /// </summary>
    public class MD_RangeDimensionListPanel : MetadataListEditorPanel
    {
        private System.ComponentModel.IContainer components;
        private MD_RangeDimensionPanel ccRangeDimensionPanel;
        private MD_BandPanel ccBandPanel;

        /// <summary>
        /// Constructor
        /// </summary>
        public MD_RangeDimensionListPanel()
        {
            InitializeComponent();

            AddMetadataTypeDescriptor(typeof(Standards.NAP.AL.MD_RangeDimension), Properties.Resources.ListEditorMD_RangeDimensionName,
                Properties.Resources.ListEditorMD_RangeDimensionDescr, ccRangeDimensionPanel);
            AddMetadataTypeDescriptor(typeof(Standards.NAP.AL.MD_Band), Properties.Resources.ListEditorBandName, 
                Properties.Resources.ListEditorBandDescr, ccBandPanel);
        }
        /// <summary>
        /// Clears the used resources
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_RangeDimensionListPanel));
            this.ccBandPanel = new MD_BandPanel();
            this.ccRangeDimensionPanel = new MD_RangeDimensionPanel();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ccRangeDimensionPanel);
            this.groupBox1.Controls.Add(this.ccBandPanel);
            this.groupBox1.Size = new System.Drawing.Size(344, 418);
            // 
            // label1
            // 
            this.label1.Size = new System.Drawing.Size(294, 13);
            this.label1.Text = "Range dimension list";
            // 
            // ccRDList
            // 
            this.ccRDList.Location = new System.Drawing.Point(3, 18);
            this.ccRDList.Size = new System.Drawing.Size(344, 21);
            // 
            // ccBandPanel
            // 
            this.ccBandPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ccBandPanel.Location = new System.Drawing.Point(6, 19);
            this.ccBandPanel.MinimumSize = new System.Drawing.Size(0, 390);
            this.ccBandPanel.Name = "ccBandPanel";
            this.ccBandPanel.Size = new System.Drawing.Size(332, 390);
            this.ccBandPanel.TabIndex = 0;
            this.ccBandPanel.Visible = false;
            // 
            // ccRangeDimensionPanel
            // 
            this.ccRangeDimensionPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ccRangeDimensionPanel.Location = new System.Drawing.Point(6, 19);
            this.ccRangeDimensionPanel.MinimumSize = new System.Drawing.Size(0, 78);
            this.ccRangeDimensionPanel.Name = "ccRangeDimensionPanel";
            this.ccRangeDimensionPanel.Size = new System.Drawing.Size(332, 78);
            this.ccRangeDimensionPanel.TabIndex = 1;
            this.ccRangeDimensionPanel.Visible = false;
            // 
            // MDRangeDimensionListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Metadata = (System.Collections.IEnumerable)resources.GetObject("MDRangeDimensionListPanel.Metadata");
            this.MinimumSize = new System.Drawing.Size(0, 463);
            this.Name = "MD_RangeDimensionListPanel";
            this.Size = new System.Drawing.Size(350, 464);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// Panel for to show for MD_RangeDimension metadata type
    /// </summary>
    public class MD_RangeDimensionPanel : MetadataEditorPanel
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.TextBox tbSeqId;
        protected System.Windows.Forms.TextBox tbDescr;

        /// <summary>
        /// Constructor
        /// </summary>
        public MD_RangeDimensionPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Updates controls data from the specified metadata
        /// </summary>
        /// <param name="md">An instance of the MD_RangeDimension type</param>
        public override void EditMetadataObject(object md)
        {
            EditMetadata(md as Standards.NAP.AL.MD_RangeDimension);
        }
        /// <summary>
        /// Gets the metadata containing values from the controls
        /// </summary>
        /// <returns>An instance of the <a ref="MD_RangeDimension"/> type containing values from the controls</returns>
        public override object GetMetadataObject()
        {
            return GetMetadata();
        }
        /// <summary>
        /// Clears the panel`s controls
        /// </summary>
        public override void ClearEditor()
        {
            this.tbSeqId.Text = string.Empty;
            this.tbDescr.Text = string.Empty;
        }
        /// <summary>
        /// Subscribes the specified handle on changing the controls
        /// </summary>
        /// <param name="handler">A System.EventHandler instance</param>
        public override void SubscribeToChangeData(System.EventHandler handler)
        {
            this.tbSeqId.TextChanged += handler;
            this.tbDescr.TextChanged += handler;
        }

        /// <summary>
        /// Updates controls data from the specified metadata
        /// </summary>
        /// <param name="data">An instance of the MD_RangeDimension type</param>
        public void EditMetadata(Standards.NAP.AL.MD_RangeDimension data)
        {
            if (data == null)
                throw new System.ArgumentNullException("data");

            this.tbSeqId.Text = data.SequenceIdentifier;
            this.tbDescr.Text = (string) data.Descriptor;
        }

        /// <summary>
        /// Gets the metadata containing values from the controls
        /// </summary>
        /// <returns>An instance of the MD_RangeDimension type containing values from the controls</returns>
        public Standards.NAP.AL.MD_RangeDimension GetMetadata()
        {
            var result = new Standards.NAP.AL.MD_RangeDimension
                             {
                                 SequenceIdentifier = this.tbSeqId.Text,
                                 Descriptor = (Standards.NAP.AL.NapString) this.tbDescr.Text,
                             };

            return result;
        }
        /// <summary>
        /// Clears the used resources
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbSeqId = new System.Windows.Forms.TextBox();
            this.tbDescr = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "SequenceIdentifier";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Descriptor";
            // 
            // tbSeqId
            // 
            this.tbSeqId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbSeqId.Location = new System.Drawing.Point(3, 16);
            this.tbSeqId.Name = "tbSeqId";
            this.tbSeqId.Size = new System.Drawing.Size(344, 20);
            this.tbSeqId.TabIndex = 2;
            // 
            // tbDescr
            // 
            this.tbDescr.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbDescr.Location = new System.Drawing.Point(3, 55);
            this.tbDescr.Name = "tbDescr";
            this.tbDescr.Size = new System.Drawing.Size(344, 20);
            this.tbDescr.TabIndex = 3;
            // 
            // MDRangeDimensionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbDescr);
            this.Controls.Add(this.tbSeqId);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(0, 78);
            this.Name = "MDRangeDimensionPanel";
            this.Size = new System.Drawing.Size(350, 78);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
