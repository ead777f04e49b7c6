/*
 * Edits the data organization part of a metadata record as a SpdoinfoData. A drop-down picks the
 * representation, a text box holds the indirect spatial reference, and two child panels hold the
 * details for either the general case (index 0 or 2) or the raster case (index 1). The manager
 * hooks read and write that record, SetMetadata fills the controls, and GetMetadata builds a new
 * record from them. The selected index decides both which child panel is visible and which one
 * GetMetadata reads; the other part is set to null.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanelAttribute("General data organization information")]
    public class DataOrganizationPanel : MetadataPanel
    {
        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        public DataOrganizationPanel()
        {
            InitializeComponent();

            // Selecting index 0 here raises SelectedValueChanged, which shows the general panel
            // and hides the raster one. This runs before SubscribeToChangeData, so the default
            // choice does not reach ControlContentChanged.
            controls_ComboBox.SelectedIndex = 0;

            SubscribeToChangeData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Support the SpdoinfoData only
        /// </summary>
        public override Type DataType
        {
            get { return typeof(SpdoinfoData); }
        }

        #endregion

        #region Methods

        protected override Common.AL.Data.AbstractData GetRelatedDataFrom(MetadataEditor.AL.MetadataManager manager)
        {
            return manager.GetSpdoinfoData();
        }

        protected override void SetRelatedDataTo(MetadataEditor.AL.MetadataManager manager, Common.AL.Data.AbstractData data)
        {
            // A record of any other type reaches the manager as null through the as cast.
            manager.SetSpdoinfoData(data as SpdoinfoData);
        }

        /// <summary>
        /// Initialize the GUI from a FGDC metadata.
        /// The caller must give us a SpdoinfoData
        /// </summary>
        /// <param name="data">must be a SpdoinfoData</param>
        public override void SetMetadata(Common.AL.Data.AbstractData data)
        {
            SpdoinfoData spdoinfoData = data as SpdoinfoData;

            // A null or non-SpdoinfoData argument returns at once, leaving the controls and the
            // dirty flag as they were.
            if (spdoinfoData == null)
                return;

            try
            {
                BeginInitMetadata();

                indirectSpatialReferenceTexBox.Text     = spdoinfoData.Indsprdf;

                // A Direct value that is not one of the three combo items keeps the current
                // selection. A matching value raises SelectedValueChanged and switches the visible
                // child panel.
                if (controls_ComboBox.Items.Contains(spdoinfoData.Direct))
                    controls_ComboBox.SelectedItem = spdoinfoData.Direct;

                dataOrganizationGeneralPanel.SetMetadata(spdoinfoData.SpdoinfoGeneral);
                rastinfoPanel.SetMetadata(spdoinfoData.Rastinfo);
            }
            finally
            {
                // The assignments above raise TextChanged into ControlContentChanged; resetting
                // the flag here, even when a child panel throws, makes a freshly loaded panel read
                // as clean.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override Common.AL.Data.AbstractData GetMetadata()
        {
            SpdoinfoData data = new SpdoinfoData();
            
            // Direct stores the shown item text, not the index.
            data.Direct = controls_ComboBox.Text;
            
            // Index 0 or 2 keeps the general part and drops raster info; any other index takes the
            // raster panel instead. For example, index 1 gives Rastinfo from rastinfoPanel and
            // SpdoinfoGeneral null.
            if (controls_ComboBox.SelectedIndex == 0|| controls_ComboBox.SelectedIndex == 2)
                // Vector representation
            {
                data.SpdoinfoGeneral = dataOrganizationGeneralPanel.GetMetadata();
                data.Rastinfo = null;
            }
            else
            {
                data.Rastinfo = rastinfoPanel.GetMetadata();
                data.SpdoinfoGeneral = null;
            }

            data.Indsprdf = indirectSpatialReferenceTexBox.Text;

            return data;
        }


        /// <summary>
        /// Throws ArgumentNullException for a null provider, then binds help text to each label and
        /// control pair and lets both child panels add theirs.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // Precondition
            if (helper == null)
                throw new ArgumentNullException(Metadata.Standards.FGDC.Properties.Resources.sHelpMustNoBeNull);

            Common.Utils.Gui.InitHelpText(helper, indirectSpatialReferenceLabel, indirectSpatialReferenceTexBox, Metadata.Standards.FGDC.Properties.Resources.LocalizedText192);
            Common.Utils.Gui.InitHelpText(helper, controlDirectLabel, controls_ComboBox, Metadata.Standards.FGDC.Properties.Resources.LocalizedText202);
            rastinfoPanel.InitHelpProvider(helper);
            dataOrganizationGeneralPanel.InitHelpProvider(helper);
        }

        /// <summary>
        /// add Event ContentChanged on ComboBox and TextBox content changed.
        /// </summary>
        private void SubscribeToChangeData()
        {
            indirectSpatialReferenceTexBox.TextChanged += new EventHandler(ControlContentChanged);

             controls_ComboBox.TextChanged += new System.EventHandler(this.ControlContentChanged);

             // The same handler is passed down, so edits inside either child panel report through
             // this panel.
             rastinfoPanel.SubscribeToChangeData(new EventHandler(ControlContentChanged));
             dataOrganizationGeneralPanel.SubscribeToChangeData(new EventHandler(ControlContentChanged));
        }

        #endregion

        #region OnEvent

        void controlTypeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Only toggles visibility; an index of -1 matches neither branch and leaves both
            // panels as they were.
            if (
                controls_ComboBox.SelectedIndex == 0||
                controls_ComboBox.SelectedIndex == 2 )
            {
                // Vector representation
                rastinfoPanel.Visible = false;
                dataOrganizationGeneralPanel.Visible = true;
            }
            else if (controls_ComboBox.SelectedIndex == 1)
                // Raster representation
            {
                rastinfoPanel.Visible = true;
                dataOrganizationGeneralPanel.Visible = false;
            }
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
            // DataOrganizationPanel
            //
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataOrganizationPanel));

            controlDirectLabel = new System.Windows.Forms.Label();
            controls_ComboBox = new System.Windows.Forms.ComboBox();
            indirectSpatialReferenceLabel = new System.Windows.Forms.Label();
            indirectSpatialReferenceTexBox = new System.Windows.Forms.TextBox();
            rastinfoPanel = new RastinfoPanel();
            dataOrganizationGeneralPanel = new DataOrganizationGeneralPanel();

            SuspendLayout();

            // 
            // controlDirectLabel
            // 
            resources.ApplyResources(controlDirectLabel, "controlDirectLabel");
            controlDirectLabel.Name = "controlDirectLabel";
            //
            // controls_ComboBox
            //
            resources.ApplyResources(controls_ComboBox, "controls_ComboBox");
            controls_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            controls_ComboBox.FormattingEnabled = true;
            controls_ComboBox.Items.AddRange(new object[] { resources.GetString("controls_ComboBox.Items"), resources.GetString("controls_ComboBox.Items1"), resources.GetString("controls_ComboBox.Items2") });
            controls_ComboBox.Name = "controls_ComboBox";
            controls_ComboBox.SelectedValueChanged += new System.EventHandler(controlTypeComboBox_SelectedValueChanged);
            // 
            // indirectSpatialReferenceLabel
            // 
            resources.ApplyResources(indirectSpatialReferenceLabel, "indirectSpatialReferenceLabel");
            indirectSpatialReferenceLabel.Name = "indirectSpatialReferenceLabel";
            // 
            // indirectSpatialReferenceTexBox
            // 
            resources.ApplyResources(indirectSpatialReferenceTexBox, "indirectSpatialReferenceTexBox");
            indirectSpatialReferenceTexBox.Name = "indirectSpatialReferenceTexBox";
            // 
            // dataOrganizationGeneralPanel
            // 
            resources.ApplyResources(dataOrganizationGeneralPanel, "dataOrganizationGeneralPanel");
            dataOrganizationGeneralPanel.Name = "dataOrganizationGeneralPanel";
            // 
            // rastinfoPanel
            // 
            resources.ApplyResources(rastinfoPanel, "rastinfoPanel");
            rastinfoPanel.Name = "rastinfoPanel";
            // 
            // DataOrganizationPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(dataOrganizationGeneralPanel);
            Controls.Add(rastinfoPanel);
            Controls.Add(indirectSpatialReferenceTexBox);
            Controls.Add(indirectSpatialReferenceLabel);
            Controls.Add(controls_ComboBox);
            Controls.Add(controlDirectLabel);
            Name = "DataOrganizationPanel";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label controlDirectLabel;
        /// <summary>
        /// Holds three items loaded from resources; the code treats index 1 as raster and 0 or 2 as
        /// general.
        /// </summary>
        private System.Windows.Forms.ComboBox controls_ComboBox;
        private System.Windows.Forms.Label indirectSpatialReferenceLabel;
        private System.Windows.Forms.TextBox indirectSpatialReferenceTexBox;
        private RastinfoPanel rastinfoPanel;
        private DataOrganizationGeneralPanel dataOrganizationGeneralPanel;

        #endregion
    }
}
