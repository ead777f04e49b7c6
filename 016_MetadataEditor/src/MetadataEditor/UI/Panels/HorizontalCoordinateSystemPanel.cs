/*
 * Lets the user pick one of three horizontal coordinate system kinds from a drop-down and edit it
 * in the matching child panel, with only that child panel visible. SetMetadata loads a
 * HorizontalCoordinateSystemData into all three child panels, giving real data to the flagged kind
 * and empty data to the others, inside a BeginInitMetadata/EndInitMetadata bracket. GetMetadata
 * builds a new data object from the child panel matching the selected index only. Indices 0, 1 and
 * 2 mean geographic, planar and local in SetMetadata, GetMetadata and _SwitchPanels alike, and the
 * base class exchanges the data with a MetadataManager through GetRelatedDataFrom and
 * SetRelatedDataTo.
 */
namespace MetadataEditor.UI.Panels
{
	using Metadata.Standards.FGDC.Properties;

    using System;
    using System.Windows.Forms;

    using AL;
    using AL.Data;
    using Common;
    using Common.AL;
    using Common.AL.Data;
    using Common.Utils;

    [MetadataPanel("Horizontal coordinate system")]
    public class HorizontalCoordinateSystemPanel : MetadataPanel
    {
        public HorizontalCoordinateSystemPanel()
        {
            // Creates every control, so it has to run before the combo box or child panels are
            // touched below.
            _InitializeComponent();

            // Raises SelectedIndexChanged, which _InitializeComponent already wired to
            // _SwitchPanels, so the geographic panel is shown and the group caption is set. This
            // runs before _SubscribeToChangeData, so it does not reach ControlContentChanged.
            mCoordinateSystemType.SelectedIndex = 0;

            _SubscribeToChangeData();
        }

        #region Overridden Methods

        /// <summary>
        /// Gets the metadata type that the panel supports.
        /// </summary>
        public override Type DataType
        {
            get
            {
                return typeof(HorizontalCoordinateSystemData);
            }
        }

        /// <summary>
        /// Gets data object from manager.
        /// </summary>
        /// <param name="manager">The manager to get data from.</param>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetHorizontalCoordinateSystemData();
        }

        /// <summary>
        /// Sets data object to manager.
        /// </summary>
        /// <param name="manager">The manager to set data to.</param>
        /// <param name="data">The data to set.</param>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // The as cast passes null to the manager when data is some other AbstractData type.
            manager.SetHorizontalCoordinateSystemData(data as HorizontalCoordinateSystemData);
        }

        /// <summary>
        /// Sets the loaded info into the controls on the panel.
        /// </summary>
        /// <param name="data">The loaded data.</param>
        public override void SetMetadata(AbstractData data)
        {
            HorizontalCoordinateSystemData hcsDefinition = data as HorizontalCoordinateSystemData;

            // Null or wrong-typed data returns before the try block, so the controls and
            // IsDataDirty are left as they were.
            if (hcsDefinition == null)
            {
                return;
            }

            try
            {
                BeginInitMetadata();

                // The three flags are tested independently, so if more than one is set the later
                // block wins. For example, with IsGeograph and IsLocal both true, the index ends
                // at 2 and the geographic panel is overwritten with empty data.
                if (hcsDefinition.IsGeograph)
                {
                    mCoordinateSystemType.SelectedIndex = 0;

                    mGeographicPanel.SetMetadata(hcsDefinition.Geograph);

                    mPlanarCoordinatePanel.SetMetadata(new System.Collections.Generic.List<PlanarData.Entry>());

                    mLocalPanel.SetMetadata(new LocalHorizontalCSDefData());
                }

                if (hcsDefinition.IsPlanar)
                {
                    mCoordinateSystemType.SelectedIndex = 1;

                    mPlanarCoordinatePanel.SetMetadata(hcsDefinition.Planar.CoordinateInfos);

                    mGeographicPanel.SetMetadata(new GeographicHorizontalCSDefData());

                    mLocalPanel.SetMetadata(new LocalHorizontalCSDefData());
                }

                if (hcsDefinition.IsLocal)
                {
                    mCoordinateSystemType.SelectedIndex = 2;

                    mLocalPanel.SetMetadata(hcsDefinition.Local);

                    mGeographicPanel.SetMetadata(new GeographicHorizontalCSDefData());

                    mPlanarCoordinatePanel.SetMetadata(new System.Collections.Generic.List<PlanarData.Entry>());
                }

                // With no kind flagged, the child panels are cleared, but the combo index keeps
                // whatever value it had before.
                if (!hcsDefinition.IsGeograph && !hcsDefinition.IsPlanar && !hcsDefinition.IsLocal)
                {
                    mGeographicPanel.SetMetadata(new GeographicHorizontalCSDefData());

                    mPlanarCoordinatePanel.SetMetadata(new System.Collections.Generic.List<PlanarData.Entry>());

                    mLocalPanel.SetMetadata(new LocalHorizontalCSDefData());
                }
            }
            finally
            {
                // Cleared in finally, before EndInitMetadata, so the load itself leaves the panel
                // clean even though it raises SelectedIndexChanged and child panel changes.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Gets the metadata saved on the panel.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            HorizontalCoordinateSystemData res = new HorizontalCoordinateSystemData();

            // Only the visible kind is read and the other child panels' contents are dropped. With
            // no selection (index -1), the result has all three flags false.
            switch (mCoordinateSystemType.SelectedIndex)
            {
                case 0:
                    res.IsGeograph = true;
                    res.Geograph = mGeographicPanel.GetMetadata();
                    break;

                case 1:
                    res.IsPlanar = true;
                    res.Planar = new PlanarData
                    {
                        CoordinateInfos = mPlanarCoordinatePanel.GetMetadata()
                    };
                    break;

                case 2:
                    res.IsLocal = true;
                    res.Local = mLocalPanel.GetMetadata();
                    break;
            }

            return res;
        }

        /// <summary>
        /// Initializes the help provider settings.
        /// </summary>
        /// <param name="helper">The help provider.</param>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // The combo box help and every child panel's help all need the helper, so a null one
            // is refused up front.
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            Gui.InitHelpText(helper, mCoordinateSystemTypeText, mCoordinateSystemType, Resources.LocalizedString50);

            mGeographicPanel.InitHelpProvider(helper);
            mPlanarCoordinatePanel.InitHelpProvider(helper);
            mLocalPanel.InitHelpProvider(helper);
        }

        #endregion Overridden Methods

        #region Event Handling

        private void _SubscribeToChangeData()
        {
            // The designer already hooked _SwitchPanels to this event, so a selection change both
            // switches panels and reports a content change.
            mCoordinateSystemType.SelectedIndexChanged += ControlContentChanged;

            mGeographicPanel.SubscribeToChangeData(ControlContentChanged);
            // The planar panel also receives the init bracket methods, unlike the other two child
            // panels, which get only the change handler.
            mPlanarCoordinatePanel.SubscribeToChangeData(ControlContentChanged,
                                                         BeginInitMetadata,
                                                         EndInitMetadata);
            mLocalPanel.SubscribeToChangeData(ControlContentChanged);
        }

        private void _SwitchPanels(object sender, EventArgs e)
        {
            if (mCoordinateSystemType.SelectedIndex < 0)
            {
                return;
            }

            // The group box caption is built from a resource format string, filled with the
            // selected item's text and the label's text.
            mCoordinateSystem.Text = string.Format(Resources.LocalizedText01,
                                                   mCoordinateSystemType.SelectedItem,
                                                   mCoordinateSystemTypeText.Text);

            // These indices must stay in the same order as the three Items added in
            // _InitializeComponent, since the same mapping is used to load and save data.
            switch (mCoordinateSystemType.SelectedIndex)
            {
                case 0:
                    mGeographicPanel.Visible = true;
                    mPlanarCoordinatePanel.Visible = false;
                    mLocalPanel.Visible = false;
                    break;

                case 1:
                    mGeographicPanel.Visible = false;
                    mPlanarCoordinatePanel.Visible = true;
                    mLocalPanel.Visible = false;
                    break;

                case 2:
                    mGeographicPanel.Visible = false;
                    mPlanarCoordinatePanel.Visible = false;
                    mLocalPanel.Visible = true;
                    break;
            }
        }

        #endregion Event Handling

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// All three child panels sit in the same group box and overlap, so only the Visible flags
        /// set by _SwitchPanels decide which one the user sees.
        /// </summary>
        private void _InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HorizontalCoordinateSystemPanel));
            this.mCoordinateSystemTypeText = new System.Windows.Forms.Label();
            this.mCoordinateSystemType = new System.Windows.Forms.ComboBox();
            this.mGeographicPanel = new MetadataEditor.UI.Panels.GeographicHorizontalCSDefPanel();
            this.mCoordinateSystem = new System.Windows.Forms.GroupBox();
            this.mPlanarCoordinatePanel = new MetadataEditor.UI.Panels.PlanarCoordinatePanel();
            this.mLocalPanel = new MetadataEditor.UI.Panels.LocalHorizontalCSDefPanel();
            this.mCoordinateSystem.SuspendLayout();
            this.SuspendLayout();
            // 
            // mCoordinateSystemTypeText
            // 
            resources.ApplyResources(this.mCoordinateSystemTypeText, "mCoordinateSystemTypeText");
            this.mCoordinateSystemTypeText.Name = "mCoordinateSystemTypeText";
            // 
            // mCoordinateSystemType
            // 
            resources.ApplyResources(this.mCoordinateSystemType, "mCoordinateSystemType");
            this.mCoordinateSystemType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mCoordinateSystemType.FormattingEnabled = true;
            this.mCoordinateSystemType.Items.AddRange(new object[] {
            resources.GetString("mCoordinateSystemType.Items"),
            resources.GetString("mCoordinateSystemType.Items1"),
            resources.GetString("mCoordinateSystemType.Items2")});
            this.mCoordinateSystemType.Name = "mCoordinateSystemType";
            this.mCoordinateSystemType.SelectedIndexChanged += new System.EventHandler(this._SwitchPanels);
            // 
            // mGeographicPanel
            // 
            resources.ApplyResources(this.mGeographicPanel, "mGeographicPanel");
            this.mGeographicPanel.Name = "mGeographicPanel";
            // 
            // mCoordinateSystem
            // 
            resources.ApplyResources(this.mCoordinateSystem, "mCoordinateSystem");
            this.mCoordinateSystem.Controls.Add(this.mPlanarCoordinatePanel);
            this.mCoordinateSystem.Controls.Add(this.mLocalPanel);
            this.mCoordinateSystem.Controls.Add(this.mGeographicPanel);
            this.mCoordinateSystem.Name = "mCoordinateSystem";
            this.mCoordinateSystem.TabStop = false;
            // 
            // mPlanarCoordinatePanel
            // 
            resources.ApplyResources(this.mPlanarCoordinatePanel, "mPlanarCoordinatePanel");
            this.mPlanarCoordinatePanel.Name = "mPlanarCoordinatePanel";
            // 
            // mLocalPanel
            // 
            resources.ApplyResources(this.mLocalPanel, "mLocalPanel");
            this.mLocalPanel.Name = "mLocalPanel";
            // 
            // HorizontalCoordinateSystemPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mCoordinateSystem);
            this.Controls.Add(this.mCoordinateSystemType);
            this.Controls.Add(this.mCoordinateSystemTypeText);
            this.Name = "HorizontalCoordinateSystemPanel";
            this.mCoordinateSystem.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label mCoordinateSystemTypeText;
        private System.Windows.Forms.ComboBox mCoordinateSystemType;
        private GeographicHorizontalCSDefPanel mGeographicPanel;
        private System.Windows.Forms.GroupBox mCoordinateSystem;
        private LocalHorizontalCSDefPanel mLocalPanel;
        private PlanarCoordinatePanel mPlanarCoordinatePanel;

        #endregion Component Designer generated code
    }
}
