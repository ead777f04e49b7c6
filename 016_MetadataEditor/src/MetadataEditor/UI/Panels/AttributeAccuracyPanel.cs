/*
 * Edits the attribute accuracy section of the metadata by handing the work to an embedded
 * AccuracyPanel. The manager hooks read and store an AccuracyData record. SetMetadata and
 * GetMetadata pass that record to and from the inner panel, and help text and change notifications
 * are wired through it too.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanel("Accuracy attributes")]
    public class AttributeAccuracyPanel : MetadataPanel
    {
        private IContainer components;
        private AccuracyPanel accuracyPanel;

        public AttributeAccuracyPanel()
        {
            InitializeComponent();
            InitializeEvents();
        }

        public override Type DataType
        {
            get { return typeof(AccuracyData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetAttributeAccuracyData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetAttributeAccuracyData(data as AccuracyData);
        }

        /// <summary>
        /// Data that is not AccuracyData, or is null, is ignored. The dirty flag is reset in
        /// finally, so loading through the inner panel never leaves this panel marked changed.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            AccuracyData accuracyData = data as AccuracyData;
            if (accuracyData == null)
                return;

            try
            {
                BeginInitMetadata();
                accuracyPanel.SetMetadata(accuracyData);
            }
            finally
            {
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Returns whatever the inner panel builds, with no checks or changes here.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            return accuracyPanel.GetMetadata();
        }

        /// <summary>
        /// The null check runs here, before the helper is passed on to the inner panel's own
        /// controls.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            accuracyPanel.InitHelpProvider(helper);
        }

        private void InitializeEvents()
        {
            // The inner panel's change events are routed to this panel's base
            // ControlContentChanged handler, so edits made inside it count as changes to this
            // panel.
            accuracyPanel.SubscribeToChangeData(new EventHandler(base.ControlContentChanged));
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AttributeAccuracyPanel));
            this.accuracyPanel = new AccuracyPanel();
            this.SuspendLayout();
            // 
            // accuracyPanel
            // 
            resources.ApplyResources(this.accuracyPanel, "accuracyPanel");
            this.accuracyPanel.Name = "accuracyPanel";
            // 
            // AttributeAccuracyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.accuracyPanel);
            this.Name = "AttributeAccuracyPanel";
            this.ResumeLayout(false);
        }
    }
}
