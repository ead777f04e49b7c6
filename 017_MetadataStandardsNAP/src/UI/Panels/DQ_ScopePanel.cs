/*
 * A user control edits a DQ_Scope through three parts: a level chosen from a combo box, an extent
 * edited in a modal dialog and shown read-only, and a grid of level descriptions, each row opening
 * its own dialog. SetMetaData loads a scope into the controls and the stored scope field.
 * GetMetaData builds a new scope from that stored extent, the selected level and the grid rows.
 * SubscribeToChangeData hooks one handler to the combo and grid events and keeps it, so the extent
 * dialog can raise it too.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;

using SoldeVik.IxdaVan;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class DQ_ScopePanel : UserControl
    {
        /// <summary>
        /// Dialog that hosts the extent panel; it is built once and reused for every edit.
        /// </summary>
        YesNoForm editExtentForm;
        EX_ExtentPanel extentPanel;

        /// <summary>
        /// Dialog that hosts the description panel; it is shared by every grid row.
        /// </summary>
        YesNoForm editLevelDescriptionForm;
        MD_ScopeDescriptionPanel levelDescriptionPanel;

        /// <summary>
        /// Holds the loaded scope, but only its extent stays current; the level and descriptions
        /// are read back from the controls.
        /// </summary>
        DQ_Scope scope = new DQ_Scope();

        /// <summary>
        /// The last handler passed to SubscribeToChangeData, raised after an accepted extent edit.
        /// </summary>
        EventHandler handler;

        public DQ_ScopePanel()
        {
            // The designer controls must exist first, since LocalizeThis fills the combo box and
            // the index can only be set after that.
            InitializeComponent();
            LocalizeThis();
            // Selecting the first code means GetMetaData has a SelectedItem to cast.
            this.scopeComboBox.SelectedIndex = 0;
        }

        void LocalizeThis()
        {
            #region Localize Components
            HelpProvider help = new SmartHelpProvider();

            this.editExtentForm = new YesNoForm();
            this.editExtentForm.MaximizeBox = false;
            this.extentPanel = new EX_ExtentPanel();
            this.editExtentForm.SetSize( this.extentPanel.Size );
            this.editExtentForm.MinimizeBox = false;
            this.editExtentForm.ShowIcon = false;
            this.editExtentForm.HelpButton = true;
            this.extentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editExtentForm.AddManageControl( this.extentPanel );

            this.editLevelDescriptionForm = new YesNoForm();
            this.editLevelDescriptionForm.ShowIcon = false;
            this.editLevelDescriptionForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editLevelDescriptionForm.MaximizeBox = false;
            this.editLevelDescriptionForm.MinimizeBox = false;
            this.editLevelDescriptionForm.HelpButton = true;
            this.levelDescriptionPanel = new MD_ScopeDescriptionPanel();
            this.levelDescriptionPanel.InitHelpProvider( help );

            this.editLevelDescriptionForm.SetSize( this.levelDescriptionPanel.Size );
            this.editLevelDescriptionForm.AddManageControl( this.levelDescriptionPanel );
            #endregion

            // Adds one item per MD_ScopeCode code, with its text from GetName.
            ComboBoxItem<MD_ScopeCode.Codes>.FillComboBox( scopeComboBox, MD_ScopeCode.GetName );
        }

        public DQ_Scope GetMetaData()
        {
            DQ_Scope scope = new DQ_Scope();

            scope.Extent = this.scope.Extent;
            scope.Level = new MD_ScopeCode( ((ComboBoxItem<MD_ScopeCode.Codes>)this.scopeComboBox.SelectedItem).Value );

            foreach( DataGridViewRow row in this.levelDescriptionGridView.Rows )
            {
                // The grid's trailing placeholder row has no Tag, so it is skipped.
                if( !row.IsNewRow )
                {
                    scope.LevelDescription.Add( row.Tag as MD_ScopeDescription );
                }
            }

            return scope;
        }

        public void SetMetaData( DQ_Scope scope )
        {
            // A null argument loads an empty scope rather than failing.
            this.scope = scope ?? new DQ_Scope();

            extentTextBox.Text = this.scope.Extent.ToString();
            // ComboBox finds this new item through Equals, so the selection depends on how
            // ComboBoxItem compares its values.
            scopeComboBox.SelectedItem = new ComboBoxItem<MD_ScopeCode.Codes>( this.scope.Level.Code );
            levelDescriptionGridView.Rows.Clear();
            foreach( MD_ScopeDescription md in this.scope.LevelDescription )
            {
                // Each row shows the description's text and keeps the object itself in Tag, which
                // GetMetaData reads back.
                int newRow = levelDescriptionGridView.Rows.Add( new object[] { md.ToString() } );
                levelDescriptionGridView.Rows[newRow].Tag = md;
            }
        }

        #region Localization Events
        private void editExtentButton_OnClick( object sender, EventArgs e )
        {
            // Cancelling the dialog leaves the scope and the text box unchanged.
            this.extentPanel.SetMetadata( this.scope.Extent );

            if( this.editExtentForm.ShowDialog() == DialogResult.OK )
            {
                this.scope.Extent = this.extentPanel.GetMetadata();

                this.extentTextBox.Text = this.scope.Extent.ToString();

                // The extent text box is read-only and has no subscription, so the stored handler
                // is raised here instead.
                if( this.handler != null )
                {
                    this.handler( sender, e );
                }
            }
        }

        private void editLevelDescriptionGridView_OnCellContentClick( object sender, DataGridViewCellEventArgs e )
        {
            // A negative row index means a column header was clicked.
            if( e.RowIndex < 0 )
            {
                return;
            }

            // A negative column index means a row header was clicked.
            if( e.ColumnIndex < 0 )
            {
                return;
            }

            DataGridViewRow row = this.levelDescriptionGridView.Rows[e.RowIndex];

            // A click on the placeholder row first adds a real row with an empty description, and
            // selects it so the edit lands there. This also raises RowsAdded, and the row stays
            // even if the dialog is cancelled.
            if( row.IsNewRow )
            {
                row = this.levelDescriptionGridView.Rows[this.levelDescriptionGridView.Rows.Add( new object[] { "" } )];

                row.Tag = new MD_ScopeDescription();

                this.levelDescriptionGridView.ClearSelection();
                row.Selected = true;
            }

            DataGridViewCell cell = row.Cells[e.ColumnIndex];

            this.levelDescriptionPanel.SetMetadata( row.Tag as MD_ScopeDescription );

            if( this.editLevelDescriptionForm.ShowDialog() == DialogResult.OK )
            {
                // The cell's text is refreshed from the edited description, which raises
                // CellValueChanged.
                row.Tag = this.levelDescriptionPanel.GetMetadata();
                cell.Value = row.Tag.ToString();
            }
        }
        #endregion


        /// <summary>
        /// Each call adds the handler to the control events, but replaces the stored one used for
        /// the extent. The typed grid handlers are built from the plain EventHandler.
        /// </summary>
        public void SubscribeToChangeData( EventHandler handler )
        {
            this.scopeComboBox.SelectedIndexChanged += handler;
            this.levelDescriptionGridView.CellValueChanged += new DataGridViewCellEventHandler( handler );

            this.handler = handler;

            this.levelDescriptionGridView.RowsAdded += new DataGridViewRowsAddedEventHandler( handler );
            this.levelDescriptionGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler( handler );
        }

        #region Dispose Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer layout; the extent text box is read-only, so the extent changes only through
        /// its dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.scopeComboBox = new System.Windows.Forms.ComboBox();
            this.scopeLabel = new System.Windows.Forms.Label();
            this.editExtentButton = new System.Windows.Forms.Button();
            this.extentTextBox = new System.Windows.Forms.TextBox();
            this.extentLabel = new System.Windows.Forms.Label();
            this.levelDescriptionGridView = new System.Windows.Forms.DataGridView();
            this.levelDescriptionColumn = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.levelDescriptionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.levelDescriptionGridView)).BeginInit();
            this.SuspendLayout();

            this.scopeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.scopeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.scopeComboBox.FormattingEnabled = true;
            this.scopeComboBox.Location = new System.Drawing.Point(3, 16);
            this.scopeComboBox.Name = "";
            this.scopeComboBox.Size = new System.Drawing.Size(336, 21);
            this.scopeComboBox.TabIndex = 1;

            this.scopeLabel.AutoSize = true;
            this.scopeLabel.Location = new System.Drawing.Point(3, 0);
            this.scopeLabel.Name = "";
            this.scopeLabel.Size = new System.Drawing.Size(36, 13);
            this.scopeLabel.TabIndex = 0;
            this.scopeLabel.Text = "";

            this.editExtentButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editExtentButton.AutoSize = true;
            this.editExtentButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.editExtentButton.Location = new System.Drawing.Point(313, 54);
            this.editExtentButton.Name = "";
            this.editExtentButton.Size = new System.Drawing.Size(26, 23);
            this.editExtentButton.TabIndex = 4;
            this.editExtentButton.Text = "";
            this.editExtentButton.UseVisualStyleBackColor = true;
            this.editExtentButton.Click += new System.EventHandler(this.editExtentButton_OnClick);

            this.extentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.extentTextBox.Location = new System.Drawing.Point(3, 56);
            this.extentTextBox.Name = "";
            this.extentTextBox.ReadOnly = true;
            this.extentTextBox.Size = new System.Drawing.Size(304, 20);
            this.extentTextBox.TabIndex = 3;

            this.extentLabel.AutoSize = true;
            this.extentLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.extentLabel.Location = new System.Drawing.Point(3, 40);
            this.extentLabel.Name = "";
            this.extentLabel.Size = new System.Drawing.Size(40, 13);
            this.extentLabel.TabIndex = 2;
            this.extentLabel.Text = "";

            this.levelDescriptionGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.levelDescriptionGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.levelDescriptionGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.levelDescriptionColumn});
            this.levelDescriptionGridView.Location = new System.Drawing.Point(3, 95);
            this.levelDescriptionGridView.MultiSelect = false;
            this.levelDescriptionGridView.Name = "";
            this.levelDescriptionGridView.RowHeadersWidth = 21;
            this.levelDescriptionGridView.Size = new System.Drawing.Size(336, 80);
            this.levelDescriptionGridView.TabIndex = 6;
            this.levelDescriptionGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.editLevelDescriptionGridView_OnCellContentClick);

            this.levelDescriptionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.levelDescriptionColumn.HeaderText = "";
            this.levelDescriptionColumn.Name = "";

            this.levelDescriptionLabel.AutoSize = true;
            this.levelDescriptionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.levelDescriptionLabel.Location = new System.Drawing.Point(3, 79);
            this.levelDescriptionLabel.Name = "";
            this.levelDescriptionLabel.Size = new System.Drawing.Size(92, 13);
            this.levelDescriptionLabel.TabIndex = 5;
            this.levelDescriptionLabel.Text = "";

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.levelDescriptionGridView);
            this.Controls.Add(this.levelDescriptionLabel);
            this.Controls.Add(this.editExtentButton);
            this.Controls.Add(this.extentTextBox);
            this.Controls.Add(this.extentLabel);
            this.Controls.Add(this.scopeComboBox);
            this.Controls.Add(this.scopeLabel);
            this.Name = "";
            this.Size = new System.Drawing.Size(342, 182);
            ((System.ComponentModel.ISupportInitialize)(this.levelDescriptionGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Stays null unless the designer creates it; Dispose checks for null before using it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox scopeComboBox;
        private System.Windows.Forms.Label scopeLabel;
        private System.Windows.Forms.Button editExtentButton;
        private System.Windows.Forms.TextBox extentTextBox;
        private System.Windows.Forms.Label extentLabel;
        private System.Windows.Forms.DataGridView levelDescriptionGridView;
        private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn levelDescriptionColumn;
        private System.Windows.Forms.Label levelDescriptionLabel;
    }
}
