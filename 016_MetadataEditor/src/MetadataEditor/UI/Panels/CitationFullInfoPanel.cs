using System;
using System.Windows.Forms;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// UI item for displaying and editing citation data on a metadata panel
    /// </summary>
    [MetadataEditor.Common.MetadataPanel("Citation information area")]
    public class CitationFullInfoPanel : MetadataPanel
    {
        private System.Windows.Forms.Form generateForm;
        private CitationInfoPanel translateDataPanel;
        private System.ComponentModel.IContainer components = null;
        private CitationInfoPanel citationInfoPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// Initializes a new instance of the <see cref="CitationFullInfoPanel"/> class.
        /// </summary>
        public CitationFullInfoPanel()
        {
            InitializeComponent();
            InitializeContainer();

            AttachContentChangedHandlers();
        }
        #region Default implement
        /// <summary>
        /// A type object of the UI data type
        /// </summary>
        /// <value>A type defined by the developer. This property is mapped with the method 
        /// <see cref="GetMetadata"/> and <see cref="SetMetadata"/></value>
        public override Type DataType
        {
            get { return typeof(MetadataEditor.AL.Data.CitationFullInfoData); }
        }

        /// <summary>
        /// Gets <see cref="MetadataEditor.Common.AL.Data.AbstractData"/> value related to this UI from <see cref="MetadataEditor.AL.MetadataManager"/>,
        /// this method is invoked when <see cref="MetadataPanel.CurMetadataManager"/> is changed.
        /// </summary>
        /// <param name="manager">The metadata manager</param>
        /// <returns>A <see cref="MetadataEditor.Common.AL.Data.AbstractData"/> object</returns>
        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(MetadataEditor.AL.MetadataManager manager)
        {
            return manager.GetCitationInfoData();
        }

        /// <summary>
        /// Sets <see cref="MetadataEditor.Common.AL.Data.AbstractData"/> into <see cref="MetadataEditor.AL.MetadataManager"/>,
        /// this method is invoked when <see cref="MetadataPanel.CurMetadataManager"/> is changed.
        /// </summary>
        /// <param name="manager">The metadata manager</param>
        /// <param name="data">Metadata data</param>
        protected override void SetRelatedDataTo(MetadataEditor.AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetCitationInfoData(data as MetadataEditor.AL.Data.CitationFullInfoData);
        }

        /// <summary>
        /// Sets a <see cref="MetadataEditor.Common.AL.Data.AbstractData"/> object to UI, this method is invoked when
        /// a metadata source changed.
        /// </summary>
        /// <param name="data">Metadata data defined by the developer</param>
        public override void SetMetadata(MetadataEditor.Common.AL.Data.AbstractData data)
        {
            MetadataEditor.AL.Data.CitationFullInfoData metadata = data as MetadataEditor.AL.Data.CitationFullInfoData;                 
            if (metadata == null)
                return;

            try
            {
                this.BeginInitMetadata();
                
                //citation info
                citationInfoPanel.DisplayCitation(metadata);
                translateDataPanel.DisplayCitation(metadata.Lworkcit);
            }
            finally
            {
                this.IsDataDirty = false;
                this.EndInitMetadata();
            }
        }

        /// <summary>
        /// Gets a <see cref="MetadataEditor.Common.AL.Data.AbstractData"/> object defined by the developer from UI.
        /// </summary>
        /// <returns>
        /// A <see cref="MetadataEditor.Common.AL.Data.AbstractData"/> object
        /// </returns>
        public override MetadataEditor.Common.AL.Data.AbstractData GetMetadata()
        {
            MetadataEditor.AL.Data.CitationInfoData cs = citationInfoPanel.ReadCitation();

            MetadataEditor.AL.Data.CitationFullInfoData csfi = new MetadataEditor.AL.Data.CitationFullInfoData();

            //citation info
            csfi.Edition = cs.Edition;
            csfi.Ftname = cs.Ftname;
            csfi.Geoform = cs.Geoform;
            csfi.Onlink = cs.Onlink;
            csfi.Origin = cs.Origin;
            csfi.Othercit = cs.Othercit;
            csfi.Pubdate = cs.Pubdate;
            csfi.Pubinfo_publish = cs.Pubinfo_publish;
            csfi.Pubinfo_pubplace = cs.Pubinfo_pubplace;
            csfi.Pubtime = cs.Pubtime;
            csfi.Serinfo_issue = cs.Serinfo_issue;
            csfi.Serinfo_sername = cs.Serinfo_sername;
            csfi.Title = cs.Title;

            csfi.Lworkcit = translateDataPanel.ReadCitation();

            return csfi;
        }

        /// <summary>
        /// Initializes a <see cref="HelpProvider"/>. All controls should have been initialized by
        /// invoking <see cref="MetadataEditor.Common.Utils.Gui.InitHelpText"/> method.
        /// </summary>
        /// <param name="helper">A <see cref="HelpProvider"/> object</param>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            citationInfoPanel.ApplyHelpText(helper);
            translateDataPanel.ApplyHelpText(helper);

            MetadataEditor.Common.Utils.Gui.InitHelpText(helper,
                this.label1,
                this.button1,
                Metadata.Standards.FGDC.Properties.Resources.LocalizedText05);
        }
        #endregion

        private void AttachContentChangedHandlers()
        {
            this.translateDataPanel.AttachChangeHandlers(new EventHandler(this.ControlContentChanged));
            this.citationInfoPanel.AttachChangeHandlers(new EventHandler(this.ControlContentChanged));
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.generateForm.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            if (disposing && this.generateForm != null)
            {
                this.generateForm.Dispose();
                this.generateForm = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CitationFullInfoPanel));
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.citationInfoPanel = new CitationInfoPanel();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // citationInfoPanel
            // 
            resources.ApplyResources(this.citationInfoPanel, "citationInfoPanel");
            this.citationInfoPanel.Name = "citationInfoPanel";
            // 
            // CitationFullInfoPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.citationInfoPanel);
            this.Name = "CitationFullInfoPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void InitializeContainer()
        {
            this.generateForm = new System.Windows.Forms.Form();

            //
            // generateForm
            //
            this.generateForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.generateForm.MinimizeBox = false;
            this.generateForm.MaximizeBox = false;
            this.generateForm.ShowInTaskbar = false;
            this.generateForm.HelpButton = true;
            this.generateForm.ShowIcon = false;

            this.generateForm.MinimumSize = new System.Drawing.Size(524, 680);

            this.generateForm.Text = Metadata.Standards.FGDC.Properties.Resources.LocalizedText22;

            //
            // translateDataPanel
            //
            this.translateDataPanel = new CitationInfoPanel();
            this.translateDataPanel.Dock = System.Windows.Forms.DockStyle.Fill;

            this.generateForm.Controls.Add(this.translateDataPanel);
        }
    }
}
