/*
 * Edits the data identification citation of a metadata record by hosting a single citation editor
 * control and forwarding work to it. The metadata manager hands the citation in through
 * GetRelatedDataFrom and takes it back through SetRelatedDataTo. SetMetadata loads a citation into
 * the inner control, and GetMetadata reads one back out of it. Edits in the inner control are
 * routed to the inherited ControlContentChanged handler.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Data identification citation")]
    public class DataIdentificationCitationPanel : MetadataPanel
    {
        private System.ComponentModel.IContainer components;
        private CI_CitationPanel ccCitation;

        public DataIdentificationCitationPanel()
        {
            this.InitializeComponent();

            // This must run after InitializeComponent, because ccCitation is only created there
            // and would still be null before it.
            this.ccCitation.SubscribeToChangeData(new EventHandler(this.ControlContentChanged));
        }

        #region Properties
        public override Type DataType
        {
            get
            {
                return typeof(CI_Citation);
            }
        }
        #endregion

        #region Overrides of MetadataPanel
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetDataIdentificationCitation();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // The "as" cast hands the manager null when the data is not a CI_Citation.
            manager.SetDataIdentificationCitation(data as CI_Citation);
        }

        public override void SetMetadata(AbstractData data)
        {
            var curData = data as CI_Citation;
            // Null or non-citation input is ignored, so the controls keep their current contents.
            if (curData == null)
                return;

            try
            {
                this.BeginInitMetadata();
                this.ccCitation.SetMetadata(curData);
            }
            finally
            {
                // Loading values fires change events, so the dirty flag is cleared afterwards;
                // being in finally, this and EndInitMetadata still run if the inner SetMetadata
                // throws.
                this.IsDataDirty = false;
                this.EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            return this.ccCitation.GetMetadata();
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                // Fails early rather than passing a null provider on to the inner control.
                throw new ArgumentNullException("helper");
            }

            this.ccCitation.InitHelpProvider(helper);
        }
        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataIdentificationCitationPanel));
            this.ccCitation = new CI_CitationPanel();
            this.SuspendLayout();
            // 
            // ccCitation
            // 
            resources.ApplyResources(this.ccCitation, "ccCitation");
            this.ccCitation.Name = "ccCitation";
            // 
            // DataIdentificationCitationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ccCitation);
            this.Name = "DataIdentificationCitationPanel";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
