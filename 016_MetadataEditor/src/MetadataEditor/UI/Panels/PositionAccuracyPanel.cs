using System;
using System.ComponentModel;
using System.Windows.Forms;

using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;

using SoldeVik;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Provides functionality for managing position accuracy metadata.
    /// </summary>
    [MetadataPanelAttribute("Accuracy position")]
    public class PositionAccuracyPanel : MetadataPanel
    {
        /// <summary>
        /// Creates instance of <see cref="PositionAccuracyPanel"/>.
        /// </summary>
        public PositionAccuracyPanel()
        {
            InitializeComponent();
            InitData();
        }

        /// <summary>
        /// Gets type managed by this panel.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(PositionAccuracyData); }
        }

        /// <summary>
        /// Returns related data from given source.
        /// </summary>
        /// <param name="manager">Metadata manager.</param>
        /// <returns>Data.</returns>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetPositionAccuracyData();
        }
        /// <summary>
        /// Sets related data to given destination.
        /// </summary>
        /// <param name="manager">Metadata manager.</param>
        /// <param name="data">New data.</param>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetPositionAccuracyData(data as PositionAccuracyData);
        }

        #region Base overrides
        /// <summary>
        /// Fills provided metadata object.
        /// </summary>
        /// <param name="data">Metadata object to fill.</param>
        public override void SetMetadata(AbstractData data) // set data: data to UI
        {
            // sanity checks
            var position_accuracy_data = data as PositionAccuracyData;
            if (data == null)
                return;

            try
            {
                BeginInitMetadata();

                this.horizontalAccuracyPanel.SetMetadata(position_accuracy_data.HorizontalAccuracyData);
                this.verticalAccuracyPanel.SetMetadata(position_accuracy_data.VerticalAccuracyData);
            }
            finally
            {
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Returns UI data as metadata object.
        /// </summary>
        /// <returns>Filled metadata object.</returns>
        public override AbstractData GetMetadata()
        {
            //fill data class from UI controls
            var result = new PositionAccuracyData()
            {
                HorizontalAccuracyData = this.horizontalAccuracyPanel.GetMetadata(),
                VerticalAccuracyData =  this.verticalAccuracyPanel.GetMetadata()
            };

            return result;
        }
        #endregion

        #region UI init
        /// <summary>
        /// Initializes <see cref="HelpProvider"/> context.
        /// </summary>
        /// <remarks>
        /// This method logic is based on main help provider, because
        /// we are using tabs.
        /// </remarks>
        /// <param name="helper">Main help provider.</param>
        public override void InitHelpProvider(HelpProvider helper) // message: logic code -> UI control
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            this.horizontalAccuracyPanel.InitHelpProvider(helper);
            this.verticalAccuracyPanel.InitHelpProvider(helper);
        }
        #endregion

        #region Control events
        /// <summary>
        /// Initializes UI component.
        /// </summary>
        private void InitData()
        {
            this.horizontalAccuracyPanel.SubscribeToChangeData(new EventHandler(this.ControlContentChanged));
            this.verticalAccuracyPanel.SubscribeToChangeData(new EventHandler(this.ControlContentChanged));
        }
        #endregion

        #region Base overrides
        /// <summary>
        /// Disposes current object.
        /// </summary>
        /// <param name="disposing">To release also managed resources?</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Initializes UI component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionAccuracyPanel));
            this.horizontalPanelGroup = new System.Windows.Forms.GroupBox();
            this.horizontalAccuracyPanel = new AccuracyPanel();
            this.verticalPanelGroup = new System.Windows.Forms.GroupBox();
            this.verticalAccuracyPanel = new AccuracyPanel();
            this.horizontalPanelGroup.SuspendLayout();
            this.verticalPanelGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // horizontalAccuracyGroup
            // 
            resources.ApplyResources(this.horizontalPanelGroup, "horizontalAccuracyGroup");
            this.horizontalPanelGroup.Controls.Add(this.horizontalAccuracyPanel);
            this.horizontalPanelGroup.Name = "horizontalAccuracyGroup";
            this.horizontalPanelGroup.TabStop = false;
            // 
            // horizontalAccuracyPanel
            // 
            resources.ApplyResources(this.horizontalAccuracyPanel, "horizontalAccuracyPanel");
            this.horizontalAccuracyPanel.Name = "horizontalAccuracyPanel";
            // 
            // verticalAccuracyGroup
            // 
            resources.ApplyResources(this.verticalPanelGroup, "verticalAccuracyGroup");
            this.verticalPanelGroup.Controls.Add(this.verticalAccuracyPanel);
            this.verticalPanelGroup.Name = "verticalAccuracyGroup";
            this.verticalPanelGroup.TabStop = false;
            // 
            // verticalAccuracyPanel
            // 
            resources.ApplyResources(this.verticalAccuracyPanel, "verticalAccuracyPanel");
            this.verticalAccuracyPanel.Name = "verticalAccuracyPanel";
            // 
            // PositionAccuracyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.verticalPanelGroup);
            this.Controls.Add(this.horizontalPanelGroup);
            this.Name = "PositionAccuracyPanel";
            this.horizontalPanelGroup.ResumeLayout(false);
            this.verticalPanelGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox horizontalPanelGroup;
        private System.Windows.Forms.GroupBox verticalPanelGroup;
        private AccuracyPanel horizontalAccuracyPanel;
        private AccuracyPanel verticalAccuracyPanel;
        #endregion
    }
}
