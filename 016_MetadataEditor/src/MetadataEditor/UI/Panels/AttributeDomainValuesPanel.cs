/*
 * Edits a list of attribute domain definitions. Each row of a one-column grid holds an AttrDomain
 * in its Tag, and the row's combo value picks one of four kinds: enumerated, range, codeset or
 * unrepresentable. Selecting a row shows the matching sub-panel in the group box, filled from that
 * domain's info. The group box's Tag keeps a write-back action that copies the sub-panel's edits
 * into the domain when the selection next changes. Changing a row's combo value sets the domain's
 * type flags and swaps the sub-panel. Change and begin/end-init notifications reach the host
 * through the handlers passed to SubscribeToChangeData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static MetadataEditor.AL.Data.DetailedData;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.UI.Panels.AttributePanels;
using DataGridView = System.Windows.Forms.DataGridView;
using HelpProvider = System.Windows.Forms.HelpProvider;
using UserControl = System.Windows.Forms.UserControl;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// Holds four sub-panels, but at most one is a child of the group box at a time. The others
    /// exist only as fields until a row of their kind is selected.
    /// </summary>
    public class AttributeDomainValuesPanel : UserControl
    {
        #region Fields

//----------------------------------------------------------------------
        private Action initCompleted;
//----------------------------------------------------------------------
        private Action initStarted;
//----------------------------------------------------------------------
        private EventHandler mControlContentChanged;
//----------------------------------------------------------------------
        private RangeDomainPanel m_pAttrDomRange;
//----------------------------------------------------------------------
        private CodesetDomainPanel m_pAttrDomCodeset;
//----------------------------------------------------------------------
        private EnumeratedDomainPanel m_pAttrDomEnum;
//----------------------------------------------------------------------
        private UnrepresentableDomainPanel m_pAttrDomUnrep;
//----------------------------------------------------------------------
        private IContainer components;
//----------------------------------------------------------------------
        private Label label1;
//----------------------------------------------------------------------
        private DataGridView m_recordsView;
//----------------------------------------------------------------------
        private GroupBox m_pGrpBox;
//----------------------------------------------------------------------
        private System.Windows.Forms.DataGridViewComboBoxColumn mValueTypeCol;
 
        #endregion

        public AttributeDomainValuesPanel()
        {
            // InitializeComponent builds the grid and wires its events. InitPanels then creates
            // the four sub-panels, so they exist before SetMetadata or InitHelpProvider is called.
            InitializeComponent();
            InitPanels();
        }

        #region P U B L I C

            /// <summary>
            /// Replaces the grid rows with one row per definition. The type flags are tested in the
            /// order codeset, enumerated, range, unrepresentable, so a definition with several
            /// flags set gets the first match in that order.
            /// </summary>
            public void SetMetadata(IList<AttrDomain> attrdomv)
            {
                // Clearing the rows does not run the write-back action held in the group box Tag.
                // That action stays pending until the next selection change.
                var rows = m_recordsView.Rows;
                rows.Clear();

                //add default sample row
                m_recordsView.Rows[0].Tag = new AttrDomain();
               
                //Fill the main grid
                foreach (var def in attrdomv)
                {
                    int index = -1;
                    // The item indexes follow the order set in InitializeComponent: 0 enumerated,
                    // 1 range, 2 codeset, 3 unrepresentable. Rows.Add puts each row before the
                    // grid's new-row placeholder.
                    if (def.IsCodesetd) index = m_recordsView.Rows.Add(new[] { mValueTypeCol.Items[2] });
                    else
                        if (def.IsEdom) index = m_recordsView.Rows.Add(new[] { mValueTypeCol.Items[0] });
                    else
                        if (def.IsRdom) index = m_recordsView.Rows.Add(new[] { mValueTypeCol.Items[1] });
                    else
                        if (def.IsUdom) index = m_recordsView.Rows.Add(new[] { mValueTypeCol.Items[3] });

                    // A definition with none of the four flags set gets no row. GetMetadata will
                    // not return it.
                    if (index == -1)
                        continue;
                    m_recordsView.Rows[index].Tag = def;
                }

                //Select first row in the grid
                if (m_recordsView.Rows.Count <= 0) return;
                // Selecting row 0 raises SelectionChanged, which shows the sub-panel for that
                // row's kind.
                m_recordsView.Rows[0].Selected = true;
            }

            /// <summary>
            /// Returns the Tag of each real row in grid order and skips the new-row placeholder. It
            /// reads only the tags. Edits still open in the shown sub-panel reach a tag only when
            /// HandleRowSelectionChanged runs the pending write-back action.
            /// </summary>
            public IList<AttrDomain> GetMetadata()
            {
                var assignList = new List<AttrDomain>();
                foreach (DataGridViewRow dataRow in m_recordsView.Rows)
                {
                    if (dataRow.IsNewRow)
                        continue;
                    // The "as" cast yields null for a row whose Tag is not an AttrDomain, and that
                    // null is added to the list.
                    assignList.Add(dataRow.Tag as AttrDomain);
                }

                return assignList;
            }

        #endregion

        #region Handle Component Events

        //-------------------------------------------------------
        public void InitHelpProvider(HelpProvider helper)
        {
            // A null helper fails here before any sub-panel is touched.
            if (helper == null)
                throw new ArgumentNullException("helper");

            //Each of enumerated, range and unrepresentable domain defintion has its own help provider, therefore we
            //Set only outer panel to enable data grids get help.
            Gui.InitHelpText(helper, label1, m_recordsView, Resources.LocalizedText58);

            // Each sub-panel gets the same helper for its own controls, even if it is not shown
            // yet.
            m_pAttrDomRange.InitHelpProvider(helper);
            m_pAttrDomCodeset.InitHelpProvider(helper);
            m_pAttrDomEnum.InitHelpProvider(helper);
            m_pAttrDomUnrep.InitHelpProvider(helper);
        }

        //-------------------------------------------------------
        public void SubscribeToChangeData(EventHandler controlContentChangedHandler,
                                          Action beginInitMetadataHandler,
                                          Action endInitMetadataHandler)
        {
            // The same handler goes to all four sub-panels, so edits inside any of them reach the
            // host directly. This panel keeps the handler too, for its own grid changes.
            m_pAttrDomEnum.SubscribeToChangeData(controlContentChangedHandler);
            m_pAttrDomUnrep.SubscribeToChangeData(controlContentChangedHandler);
            m_pAttrDomCodeset.SubscribeToChangeData(controlContentChangedHandler);
            m_pAttrDomRange.SubscribeToChangeData(controlContentChangedHandler);
            // Until this method runs, the three fields are null, and the On* methods below do
            // nothing.
            mControlContentChanged = controlContentChangedHandler;
            initStarted = beginInitMetadataHandler;
            initCompleted = endInitMetadataHandler;
        }

        /// <summary>
        /// Function for sending control changed event to the adopters
        /// </summary>
        protected void OnControlContectChanged()
        {
            // Sends this panel as the sender and empty event args.
            if (mControlContentChanged != null)
                mControlContentChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Function for sending begin init metadata event to the adopters
        /// </summary>
        protected void OnBeginInitMetadata()
        {
            // Called before a sub-panel is filled from a domain, so the host can tell loading
            // apart from user edits.
            if (initStarted != null)
                initStarted();
        }

        /// <summary>
        /// Function for sending end init metadata event event to the adopters
        /// </summary>
        protected void OnEndInitMetadataHandler()
        {
            // HandleRowSelectionChanged calls this from a finally block, so it follows each begin
            // notification even if filling a sub-panel throws.
            if (initCompleted != null)
                initCompleted();
        }

        //-------------------------------------------------------
        private void InitPanels()
        {
            // 
            // m_pAttrDomRange
            // 
            this.m_pAttrDomRange = new Panels.AttributePanels.RangeDomainPanel();
            // 
            // m_pAttrDomCodeset
            // 
            this.m_pAttrDomCodeset = new Panels.AttributePanels.CodesetDomainPanel();
            // 
            // m_pAttrDomUnrep
            // 
            this.m_pAttrDomUnrep = new Panels.AttributePanels.UnrepresentableDomainPanel();
            // 
            // m_pAttrDomCodeset
            //
            m_pAttrDomCodeset.Dock = DockStyle.Fill;
            //
            // m_pAttrDomUnrep
            //         
            m_pAttrDomUnrep.Dock = DockStyle.Fill;
            //
            // m_pAttrDomRange
            //            
            m_pAttrDomRange.Dock = System.Windows.Forms.DockStyle.Fill;
            // Dock Fill makes whichever sub-panel is added to the group box fill it. None of them
            // is added here.
            this.m_pAttrDomEnum = new Panels.AttributePanels.EnumeratedDomainPanel();
            //
            // m_pAttrDomEnum
            //            
            this.m_pAttrDomEnum.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        //-------------------------------------------------------
        // A combo box is in the grid.
        //-------------------------------------------------------
        private void HandleRowSelectionChanged(object sender, EventArgs e)
        {
            // The Tag holds the write-back action for the sub-panel shown now. Running it first
            // saves that panel's edits into its AttrDomain before the panel is removed.
            var oldControl = m_pGrpBox.Tag;
            if (oldControl != null)
            {
                var finish = (Action)m_pGrpBox.Tag;
                finish();
                // Clearing the Tag stops the same action running twice when nothing new is shown.
                m_pGrpBox.Tag = null;
            }
            m_pGrpBox.Controls.Clear();

            // With no selected cell, the group box stays empty.
            if (m_recordsView.SelectedCells.Count <= 0) return;

            // A row without an AttrDomain tag shows no panel.
            var pAttrDom = m_recordsView.SelectedCells[0].OwningRow.Tag as AttrDomain;
            if (pAttrDom == null)
                return;

            try
            {
                OnBeginInitMetadata();
                // The cell value must equal one of the resource strings used as the combo items.
                // Any other value, null included, matches no case, and the group box stays empty
                // with no write-back action.
                var newActiveControl = (string)m_recordsView.SelectedCells[0].Value;
                switch (newActiveControl)
                {
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_BIZ_ENUMERATED:
                        {
                            m_pAttrDomEnum.SetMetadata(pAttrDom.EdomInfo);
                            // The sub-panel's Tag remembers which AttrDomain to write back to. The
                            // matching Handle*Changed method reads it.
                            m_pAttrDomEnum.Tag = pAttrDom;
                            m_pGrpBox.Controls.Add(m_pAttrDomEnum);
                            m_pGrpBox.Tag = new Action(HandleEdomChanged);
                            break;
                        }
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_RANGE:
                        {
                            m_pAttrDomRange.SetMetadata(pAttrDom.RdomInfo);
                            m_pGrpBox.Tag = new Action(HandleRdomChanged);
                            m_pAttrDomRange.Tag = pAttrDom; 
                            m_pGrpBox.Controls.Add(m_pAttrDomRange);
                            break;
                        }
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_CODESET:
                        {
                            m_pAttrDomCodeset.SetMetadata(pAttrDom.CodesetdInfo);
                            m_pGrpBox.Tag = new Action(HandleCsetdChanged);
                            m_pAttrDomCodeset.Tag = pAttrDom; 
                            m_pGrpBox.Controls.Add(m_pAttrDomCodeset);
                            break;
                        }
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_UNREPRESENTABLE:
                        {
                            m_pAttrDomUnrep.SetMetadata(pAttrDom.UdomInfo);
                            m_pAttrDomUnrep.Tag = pAttrDom;
                            m_pGrpBox.Controls.Add(m_pAttrDomUnrep);
                            m_pGrpBox.Tag = new Action(HandleUdomChanged);
                            break;
                        }
                }               
            }
            finally
            {
                OnEndInitMetadataHandler();
            }
        }

        //-------------------------------------------------------
        private void HandleEdomChanged()
        {
            // Runs as the write-back action for the enumerated panel. If the Tag was already
            // cleared, it returns without writing.
            var domain = m_pAttrDomEnum.Tag as AttrDomain;
            if (domain == null)
                return;

            // The Tag is cleared before the copy, so the panel no longer refers to the domain.
            m_pAttrDomEnum.Tag = null; //otherwise will not be collected 
            // Only EdomInfo is replaced. The domain's type flags are not changed here.
            domain.EdomInfo = m_pAttrDomEnum.GetMetadata();
        }

        //-------------------------------------------------------
        private void HandleRdomChanged()
        {
            // Same write-back as HandleEdomChanged, for the range panel and RdomInfo.
            var domain = m_pAttrDomRange.Tag as AttrDomain;
            if (domain == null)
                return;

            m_pAttrDomRange.Tag = null; //otherwise will not be collected 
            domain.RdomInfo = m_pAttrDomRange.GetMetadata();
        }

        //-------------------------------------------------------
        private void HandleCsetdChanged()
        {
            // Same write-back as HandleEdomChanged, for the codeset panel and CodesetdInfo.
            var domain = m_pAttrDomCodeset.Tag as AttrDomain;
            if (domain == null)
                return;

            m_pAttrDomCodeset.Tag = null; //otherwise will not be collected 
            domain.CodesetdInfo = m_pAttrDomCodeset.GetMetadata();
        }

        //-------------------------------------------------------
        private void HandleUdomChanged()
        {
            // Same write-back as HandleEdomChanged, for the unrepresentable panel and UdomInfo.
            var domain = m_pAttrDomUnrep.Tag as AttrDomain;
            if (domain == null)
                return;

            m_pAttrDomUnrep.Tag = null; //otherwise will not be collected 
            domain.UdomInfo = m_pAttrDomUnrep.GetMetadata();
        }

        //-------------------------------------------------------
        private void HandleCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Runs as soon as the combo cell becomes dirty. Committing at once makes a new type
            // take effect without the user leaving the cell.
            if (m_recordsView.IsCurrentCellDirty && m_recordsView.CurrentCell != null)
            {
                // If the shown value equals the stored value, there is nothing to commit.
                if (Equals(m_recordsView.CurrentCell.EditedFormattedValue, m_recordsView.CurrentCell.Value)) return;

                m_recordsView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                var pAttrDom = m_recordsView.SelectedCells[0].OwningRow.Tag as AttrDomain;
                // The host is told about the change even when the row has no AttrDomain tag.
                OnControlContectChanged();
                if (pAttrDom == null) return;
                
                var newValue = (string)m_recordsView.SelectedCells[0].Value;
                // Each case sets exactly one of the four flags. After the switch, SetMetadata maps
                // the domain to the same kind.
                switch (newValue)
                {
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_BIZ_ENUMERATED:
                        {
                            pAttrDom.IsEdom = true;
                            pAttrDom.IsRdom = false;
                            pAttrDom.IsUdom = false;
                            pAttrDom.IsCodesetd = false;
                            break;
                        }
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_RANGE:
                        {
                            pAttrDom.IsEdom = false;
                            pAttrDom.IsRdom = true;
                            pAttrDom.IsUdom = false;
                            pAttrDom.IsCodesetd = false;
                            break;
                        }
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_CODESET:
                        {
                            pAttrDom.IsEdom = false;
                            pAttrDom.IsCodesetd = true;
                            pAttrDom.IsRdom = false;
                            pAttrDom.IsUdom = false;
                            break;
                        }
                    case Resources.ATTRIBUTE_DOMAIN_TYPE_UNREPRESENTABLE:
                        {
                            pAttrDom.IsEdom = false;
                            pAttrDom.IsCodesetd = false;
                            pAttrDom.IsRdom = false;
                            pAttrDom.IsUdom = true;
                            break;
                        }
                }

                //Have to refresh the panel due to the fact that might be needed to 
                //replace active one
                HandleRowSelectionChanged(sender, e);
            }
        }

        //-------------------------------------------------------
        private void HandleUserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // A row the user adds gets a blank AttrDomain. Picking its type then has an object to
            // set flags on, and GetMetadata returns it.
            e.Row.Tag = new AttrDomain();
        }

        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer components only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }

            // The sub-panels are disposed whatever the disposing flag is. Sub-panels not in the
            // group box are not child controls, so base.Dispose would not reach them.
            if (m_pAttrDomRange != null)
            {
                m_pAttrDomRange.Dispose();
                m_pAttrDomRange = null; ;
            }

            if (m_pAttrDomCodeset != null)
            {
                m_pAttrDomCodeset.Dispose();
                m_pAttrDomCodeset = null; ;
            }

            if (m_pAttrDomEnum != null)
            {
                m_pAttrDomEnum.Dispose();
                m_pAttrDomEnum = null; ;
            }

            if (m_pAttrDomUnrep != null)
            {
                m_pAttrDomUnrep.Dispose();
                m_pAttrDomUnrep = null;

            }

            // The base call disposes the child controls, which may include the shown sub-panel a
            // second time.
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        //-------------------------------------------------------
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeDomainValuesPanel));
            this.label1 = new System.Windows.Forms.Label();
            this.m_recordsView = new System.Windows.Forms.DataGridView();
            this.mValueTypeCol = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_pGrpBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_recordsView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_recordsView
            // 
            resources.ApplyResources(this.m_recordsView, "m_recordsView");
            this.m_recordsView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_recordsView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mValueTypeCol});
            this.m_recordsView.Name = "m_recordsView";
            this.m_recordsView.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.HandleUserAddedRow);
            this.m_recordsView.SelectionChanged += new System.EventHandler(this.HandleRowSelectionChanged);
            this.m_recordsView.CurrentCellDirtyStateChanged += new System.EventHandler(this.HandleCurrentCellDirtyStateChanged);
            // 
            // mValueTypeCol
            // 
            this.mValueTypeCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.mValueTypeCol.DisplayStyleForCurrentCellOnly = true;
            resources.ApplyResources(this.mValueTypeCol, "mValueTypeCol");
            this.mValueTypeCol.Items.AddRange(new object[] {
            Metadata.Standards.FGDC.Properties.Resources.ATTRIBUTE_DOMAIN_TYPE_BIZ_ENUMERATED,
            Metadata.Standards.FGDC.Properties.Resources.ATTRIBUTE_DOMAIN_TYPE_RANGE,
            Metadata.Standards.FGDC.Properties.Resources.ATTRIBUTE_DOMAIN_TYPE_CODESET,
            Metadata.Standards.FGDC.Properties.Resources.ATTRIBUTE_DOMAIN_TYPE_UNREPRESENTABLE});
            this.mValueTypeCol.Name = "mValueTypeCol";
            // 
            // m_pGrpBox
            // 
            resources.ApplyResources(this.m_pGrpBox, "m_pGrpBox");
            this.m_pGrpBox.Name = "m_pGrpBox";
            this.m_pGrpBox.TabStop = false;
            // 
            // AttributeDomainValuesPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pGrpBox);
            this.Controls.Add(this.m_recordsView);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.Name = "AttributeDomainValuesPanel";
            ((System.ComponentModel.ISupportInitialize)(this.m_recordsView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion  
    }
}
