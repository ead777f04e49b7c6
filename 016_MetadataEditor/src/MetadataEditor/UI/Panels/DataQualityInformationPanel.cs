/*
 * Edits the data quality part of a metadata record as a DataQualityInformationData with three
 * free-text fields, completeness, logic and cloud, each bound to its own text box. The manager
 * hooks fetch and store that record. SetMetadata copies its strings into the boxes and GetMetadata
 * builds a new record from them, field for field.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanelAttribute("Data quality information")]
    public class DataQualityInformationPanel : MetadataPanel
    {
        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        public DataQualityInformationPanel()
        {
            // The controls must exist before SubscribeToChangeData attaches handlers to them.
            InitializeComponent();
            SubscribeToChangeData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Support the DataQualityInformationData only
        /// </summary>
        public override Type DataType
        {
            get { return typeof(DataQualityInformationData); }
        }

        #endregion

        #region Methods

        protected override Common.AL.Data.AbstractData GetRelatedDataFrom(MetadataEditor.AL.MetadataManager manager)
        {
            return manager.GetDataQualityInformationData();
        }

        protected override void SetRelatedDataTo(MetadataEditor.AL.MetadataManager manager, Common.AL.Data.AbstractData data)
        {
            // A record of another type is handed to the manager as null by the as cast.
            manager.SetDataQualityInformationData(data as DataQualityInformationData);
        }

        /// <summary>
        /// Initialize the GUI from a FGDC metadata.
        /// The caller must give us a DataQualityInformationData
        /// </summary>
        /// <param name="data">must be a DataQualityInformationData</param>
        public override void SetMetadata(Common.AL.Data.AbstractData data)
        {
            DataQualityInformationData dqiData = data as DataQualityInformationData;

            // Null or a record of another type returns at once, leaving the boxes and the dirty
            // flag as they were.
            if (dqiData == null)
                return;

            try
            {
                BeginInitMetadata();
                completeTextbox.Text = dqiData.Complete;
                logicTextBox.Text = dqiData.Logic;
                cloudTextBox.Text = dqiData.Cloud;
            }
            finally
            {
                // The assignments above raise TextChanged into ControlContentChanged; resetting
                // the flag here, even when one throws, makes a freshly loaded panel read as clean.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override Common.AL.Data.AbstractData GetMetadata()
        {
            // Each call returns a fresh record, and an empty box gives an empty string rather than
            // null.
            DataQualityInformationData dqiData = new DataQualityInformationData();

            dqiData.Complete = completeTextbox.Text;
            dqiData.Logic = logicTextBox.Text;
            dqiData.Cloud = cloudTextBox.Text;

            return dqiData;
        }

        /// <summary>
        /// A null provider throws ArgumentNullException before any help text is set; each later
        /// call pairs a label and its text box with one resource string.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // Precondition
            if (helper == null)
                throw new ArgumentNullException(Metadata.Standards.FGDC.Properties.Resources.sHelpMustNoBeNull);

            Common.Utils.Gui.InitHelpText(helper, logicLabel, logicTextBox, Metadata.Standards.FGDC.Properties.Resources.LocalizedText212);
            Common.Utils.Gui.InitHelpText(helper, cloudLabel, cloudTextBox, Metadata.Standards.FGDC.Properties.Resources.LocalizedText232);
            Common.Utils.Gui.InitHelpText(helper, completeLabel, completeTextbox, Metadata.Standards.FGDC.Properties.Resources.LocalizedText222);
        }

        /// <summary>
        /// add Event ContentChanged on TextBox content changed.
        /// </summary>
        private void SubscribeToChangeData()
        {
            // All three boxes share one handler, so an edit to any of them goes to
            // ControlContentChanged.
            completeTextbox.TextChanged += new EventHandler(ControlContentChanged);
            logicTextBox.TextChanged += new EventHandler(ControlContentChanged);
            cloudTextBox.TextChanged += new EventHandler(ControlContentChanged);
        }


        #endregion
        #region Dispose/InitializeAppearance
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // 
            // DataQualityInformationPanel
            //
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataQualityInformationPanel));
            this.completeTextbox = new System.Windows.Forms.TextBox();
            this.completeLabel = new System.Windows.Forms.Label();
            this.logicTextBox = new System.Windows.Forms.TextBox();
            this.logicLabel = new System.Windows.Forms.Label();
            this.cloudTextBox = new System.Windows.Forms.TextBox();
            this.cloudLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // completeTextbox
            // 
            resources.ApplyResources(this.completeTextbox, "completeTextbox");
            this.completeTextbox.Name = "completeTextbox";
            // 
            // completeLabel
            // 
            resources.ApplyResources(this.completeLabel, "completeLabel");
            this.completeLabel.Name = "completeLabel";
            // 
            // logicTextBox
            // 
            resources.ApplyResources(this.logicTextBox, "logicTextBox");
            this.logicTextBox.Name = "logicTextBox";
            // 
            // logicLabel
            // 
            resources.ApplyResources(this.logicLabel, "logicLabel");
            this.logicLabel.Name = "logicLabel";
            // 
            // cloudTextBox
            // 
            resources.ApplyResources(this.cloudTextBox, "cloudTextBox");
            this.cloudTextBox.Name = "cloudTextBox";
            // 
            // cloudLabel
            // 
            resources.ApplyResources(this.cloudLabel, "cloudLabel");
            this.cloudLabel.Name = "cloudLabel";
            // 
            // DataQualityInformationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cloudTextBox);
            this.Controls.Add(this.cloudLabel);
            this.Controls.Add(this.completeTextbox);
            this.Controls.Add(this.completeLabel);
            this.Controls.Add(this.logicTextBox);
            this.Controls.Add(this.logicLabel);
            this.Name = "DataQualityInformationPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These boxes map one to one to Complete, Logic and Cloud in SetMetadata and GetMetadata.
        /// </summary>
        private System.Windows.Forms.TextBox completeTextbox;
        private System.Windows.Forms.Label completeLabel;
        private System.Windows.Forms.TextBox logicTextBox;
        private System.Windows.Forms.Label logicLabel;
        private System.Windows.Forms.TextBox cloudTextBox;
        private System.Windows.Forms.Label cloudLabel;

        #endregion
    }
}
