/*
 * Edits a list of extents by wrapping each one in a combo-box item with a numbered label and
 * showing the selected item's extent in a nested extent editor. The editor's Tag points back to
 * the item it is showing. Edits are copied from the editor onto that item's extent whenever the
 * selection changes or the list is read, so the combo items always hold the current data. Loading
 * runs inside BeginInitMetadata/EndInitMetadata and resets the dirty flag.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Service identification extents")]
    public class ServiceIdentificationExtentPanel : MetadataPanel
    {
        #region Overrides of MetadataPanel

        public override Type DataType
        {
            get { return typeof(EX_ExtentList); }
        }

        public override void Cleanup()
        {
            // Clearing Tag first means any selection-change event raised by clearing the items has
            // no item to write the editor's values back into.
            _extentPanel.Tag = null;
            cbo.Items.Clear();
            _extentPanel.Cleanup();
            // Called directly so the group box is disabled and the editor emptied even if clearing
            // the items raised no event.
            cbo_SelectedIndexChanged(this, EventArgs.Empty);
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetServiceIdentificationExtent();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetServiceIdentificationExtent(data as EX_ExtentList);
        }

        public override void SetMetadata(AbstractData data)
        {
            EX_ExtentList metadata = data as EX_ExtentList;

            if (metadata == null)
                return;

            try
            {
                BeginInitMetadata();

                Cleanup();

                // Labels restart at zero on each load, so three extents are labelled by formatting
                // Resources.cbn with 0, 1 and 2.
                _extentCnt = 0;
                foreach (EX_Extent item in metadata.Extents)
                {
                    cbo.Items.Add(
                        new ComboBoxItem<EX_Extent>(
                            item, 
                            string.Format(Resources.cbn, _extentCnt++)));
                }
                
                // Selecting the first item runs the selection handler, which loads that extent
                // into the editor and sets the Tag.
                if (cbo.Items.Count > 0)
                    cbo.SelectedIndex = 0;
            }
            finally
            {
                // Set in the finally block, so the panel is marked clean even if loading throws
                // part-way.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            // Flushes pending editor changes into the selected extent before the list is built,
            // because the items' extent objects are what gets returned.
            UpdateExtent();

            var result = new EX_ExtentList();
            foreach (ComboBoxItem<EX_Extent> item in cbo.Items)
            {
                result.Extents.Add(item.Value);
            }
            return result;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            _extentPanel.InitHelpProvider(helper);

            Gui.InitHelpText(helper, lbl, cbo, Resources.cbo);
        }


        #endregion

// ReSharper disable InconsistentNaming
        private int _extentCnt;
// ReSharper restore InconsistentNaming

        private void UpdateExtent()
        {
            var tag = _extentPanel.Tag as ComboBoxItem<EX_Extent>;
            // Tag is null before any selection or after Cleanup, and then nothing is copied.
            if (tag != null)
            {
                EX_Extent extent = tag.Value;
                // Copies the four fields onto the existing extent rather than replacing it, so the
                // combo item keeps the same object.
                EX_Extent e = _extentPanel.GetMetadata();
                extent.Description = e.Description;
                extent.GeographicElement = e.GeographicElement;
                extent.TemporalElement = e.TemporalElement;
                extent.VerticalElement = e.VerticalElement;
            }
        }

        private void cbo_NewItemNeeded(object sender, EventArgs e)
        {
            var extent = new EX_Extent();
            // Add returns the new index, and selecting it writes back the previously shown extent
            // and then shows the empty new one.
            cbo.SelectedIndex = cbo.Items.Add(
                new ComboBoxItem<EX_Extent>(
                    extent, 
                    string.Format(Resources.cbn, _extentCnt++)));
            ControlContentChanged(this, e);
        }

        private void cbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Must run before Tag is reassigned below, while Tag still refers to the item whose
            // values the editor is showing.
            UpdateExtent();

            if (cbo.SelectedItem == null)
            {
                _extentPanel.Cleanup();
                gbox.Enabled = false;
                return;
            }
            gbox.Enabled = true;

            var item = (ComboBoxItem<EX_Extent>)cbo.SelectedItem;
            var metadata = item.Value;
            
            try
            {
                BeginInitMetadata();
                _extentPanel.SetMetadata(metadata);
            }
            finally
            {
                EndInitMetadata();
            }

            // Set only after SetMetadata, so the next write-back targets this item and not the one
            // shown before it.
            _extentPanel.Tag = item;
        }

        #region override

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataIdentificationExtentPanel));
            this.lbl = new System.Windows.Forms.Label();
            this.cbo = new SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox();
            this.gbox = new System.Windows.Forms.GroupBox();
            this._extentPanel = new EX_ExtentPanel();
            this.gbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbl
            // 
            resources.ApplyResources(this.lbl, "lbl");
            this.lbl.Name = "lbl";
            // 
            // cbo
            // 
            resources.ApplyResources(this.cbo, "cbo");
            this.cbo.DropDownHeight = 1;
            this.cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbo.FormattingEnabled = true;
            this.cbo.Name = "cbo";
            this.cbo.SelectedIndexChanged += new System.EventHandler(this.cbo_SelectedIndexChanged);
            this.cbo.NewItemNeeded += new System.EventHandler(this.cbo_NewItemNeeded);
            // 
            // gbox
            // 
            resources.ApplyResources(this.gbox, "gbox");
            this.gbox.Controls.Add(this._extentPanel);
            this.gbox.Name = "gbox";
            this.gbox.TabStop = false;
            // 
            // _extentPanel
            // 
            resources.ApplyResources(this._extentPanel, "_extentPanel");
            this._extentPanel.Name = "_extentPanel";
            // 
            // ServiceIdentificationExtentPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbox);
            this.Controls.Add(this.cbo);
            this.Controls.Add(this.lbl);
            this.Name = "ServiceIdentificationExtentPanel";
            this.gbox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

      }

      private System.ComponentModel.IContainer components;
      private Label lbl;
      private CreatableComboBox cbo;
      private GroupBox gbox;
      private EX_ExtentPanel _extentPanel;

      #endregion

      #endregion
    }
}
