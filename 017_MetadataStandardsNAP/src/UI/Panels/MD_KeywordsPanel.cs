/*
 * Edits one keyword set: a thesaurus citation, a keyword type and a list of keyword strings.
 * SetMetadata clears the controls through Cleanup and then loads an MD_Keywords. GetMetadata
 * builds a new MD_Keywords from the current control state. The citation object itself lives in the
 * text box's Tag, with only its title shown. That citation is edited in a modal yes/no dialog
 * built once in the constructor, and edits are passed to the handler from SubscribeToChangeData
 * only when the dialog returns OK after at least one change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_KeywordsPanel : UserControl
    {
        /// <summary>
        /// Created once by InitCitationDialog, reused for every edit and disposed together with
        /// this panel.
        /// </summary>
        private YesNoForm citationDialog;
        private CI_CitationPanel citationPanel;

        /// <summary>
        /// Counts change notifications from citationPanel during one dialog session;
        /// OnEditThesaurusClick resets it before showing the dialog.
        /// </summary>
        private int changeCount = 0;
        /// <summary>
        /// Kept so that thesaurus edits, which no subscribed control event reports, can still be
        /// announced.
        /// </summary>
        private EventHandler changeHandler = null;

        private System.ComponentModel.IContainer components;
        private TextBox thesaurusTextBox;
        private Label thesaurusLabel;
        private Button editThesaurusButton;
        private Label typeLabel;
        private ComboBox typeComboBox;
        private DataGridView keywordsGrid;
        private DataGridViewTextBoxColumn keywordColumn;

        public MD_KeywordsPanel()
        {
            InitializeComponent();
            ComboBoxItem<MD_KeywordTypeCode.Codes>.FillComboBox(typeComboBox, MD_KeywordTypeCode.GetName);
            // Gives GetMetadata a selected item to cast; with Sorted set, index 0 is the first
            // item in sort order.
            typeComboBox.SelectedIndex = 0;

            InitCitationDialog();
        }

        public void Cleanup()
        {
            thesaurusTextBox.Text = string.Empty;
            thesaurusTextBox.Tag = null;
            typeComboBox.SelectedIndex = 0;
            keywordsGrid.Rows.Clear();
        }

        public void SetMetadata(MD_Keywords data)
        {
            if (data == null) throw new ArgumentNullException("data");

            // Clears the previous record's rows so they do not mix with the new keywords.
            Cleanup();

            thesaurusTextBox.Text = (string) data.ThesaurusName.Title;
            thesaurusTextBox.Tag = data.ThesaurusName;
            // A fresh item is matched against the list, so the selection changes only if it
            // compares equal to the item FillComboBox added.
            typeComboBox.SelectedItem = new ComboBoxItem<MD_KeywordTypeCode.Codes>(data.Type.Code);

            foreach (NapString keyword in data.Keyword)
            {
                keywordsGrid.Rows.Add(new object[]{keyword.Value});
            }
        }

        public MD_Keywords GetMetadata()
        {
            var data = new MD_Keywords
            {
                ThesaurusName = (thesaurusTextBox.Tag as CI_Citation) ?? new CI_Citation(),
                Type = new MD_KeywordTypeCode(((ComboBoxItem<MD_KeywordTypeCode.Codes>) typeComboBox.SelectedItem).Value)
            };

            foreach (DataGridViewRow row in keywordsGrid.Rows)
            {
                // Skips the empty placeholder row the grid shows for typing a new entry; an empty
                // cell yields a NapString built from null.
                if (!row.IsNewRow)
                    data.Keyword.Add(new NapString(row.Cells[0].Value as string));
            }
            return data;
        }


        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, thesaurusLabel, thesaurusTextBox, Resources.cgr);
            Gui.InitHelpText(helper, typeLabel, typeComboBox, Resources.cgs);
            Gui.InitHelpText(helper, keywordsGrid, Resources.cgt, Resources.cgt);
        	Gui.InitHelpText(helper, editThesaurusButton, Resources.cgu);
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            changeHandler = handler;
            typeComboBox.SelectedIndexChanged += handler;
            // The grid events use other EventArgs types, so lambdas adapt them; each call to this
            // method adds another set of subscriptions.
            keywordsGrid.CellValueChanged += (sender, e) => handler(sender, e);
            keywordsGrid.RowsAdded += (sender, e) => handler(sender, e);
            keywordsGrid.RowsRemoved += (sender, e) => handler(sender, e);
        }

        #region -- Citation dialog --

        private void InitCitationDialog()
        {
            citationPanel = new CI_CitationPanel();
            citationPanel.SubscribeToChangeData(OnCitationChanged);
            citationDialog = DialogFactory.CreateYesNoForm(citationPanel);
            citationDialog.Text = Resources.cbi;
        }

        private void OnCitationChanged(object sender, EventArgs e)
        {
            changeCount++;
        }

        private void OnEditThesaurusClick(object sender, EventArgs e)
        {
            CI_Citation citation = thesaurusTextBox.Tag as CI_Citation ?? new CI_Citation();

            citationPanel.SetMetadata(citation);
            // Reset after loading, so only notifications raised after SetMetadata returns count as
            // edits.
            changeCount = 0;

            if (citationDialog.ShowDialog(this) != DialogResult.OK) return;

            // If OK is pressed without edits, the Tag is left unchanged, so a blank citation made
            // for an empty Tag is not stored.
            if (changeCount > 0)
            {
                citation = citationPanel.GetMetadata();
                thesaurusTextBox.Tag = citation;
                thesaurusTextBox.Text = (string) citation.Title;

                if (changeHandler != null)
                    changeHandler.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The dialog is not held in components, so it is disposed separately here.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (disposing)
                    citationDialog.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_KeywordsPanel));
            this.thesaurusTextBox = new System.Windows.Forms.TextBox();
            this.thesaurusLabel = new System.Windows.Forms.Label();
            this.editThesaurusButton = new System.Windows.Forms.Button();
            this.typeLabel = new System.Windows.Forms.Label();
            this.typeComboBox = new System.Windows.Forms.ComboBox();
            this.keywordsGrid = new System.Windows.Forms.DataGridView();
            this.keywordColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.keywordsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // thesaurusTextBox
            // 
            resources.ApplyResources(this.thesaurusTextBox, "cbi");
            this.thesaurusTextBox.Name = "cbi";
            this.thesaurusTextBox.ReadOnly = true;
            // 
            // thesaurusLabel
            // 
            resources.ApplyResources(this.thesaurusLabel, "cbj");
            this.thesaurusLabel.Name = "cbj";
            // 
            // editThesaurusButton
            // 
            resources.ApplyResources(this.editThesaurusButton, "cbk");
            this.editThesaurusButton.Name = "cbk";
            this.editThesaurusButton.UseVisualStyleBackColor = true;
            this.editThesaurusButton.Click += new System.EventHandler(this.OnEditThesaurusClick);
            // 
            // typeLabel
            // 
            resources.ApplyResources(this.typeLabel, "cbl");
            this.typeLabel.Name = "cbl";
            // 
            // typeComboBox
            // 
            resources.ApplyResources(this.typeComboBox, "cbm");
            this.typeComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.typeComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeComboBox.FormattingEnabled = true;
            this.typeComboBox.Name = "cbm";
            this.typeComboBox.Sorted = true;
            // 
            // keywordsGrid
            // 
            this.keywordsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.keywordsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.keywordColumn});
            resources.ApplyResources(this.keywordsGrid, "cbn");
            this.keywordsGrid.Name = "cbn";
            // 
            // keywordColumn
            // 
            this.keywordColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.keywordColumn, "cbo");
            this.keywordColumn.Name = "cbo";
            // 
            // MD_KeywordsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.keywordsGrid);
            this.Controls.Add(this.typeComboBox);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.editThesaurusButton);
            this.Controls.Add(this.thesaurusTextBox);
            this.Controls.Add(this.thesaurusLabel);
            this.Name = "MD_KeywordsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.keywordsGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
