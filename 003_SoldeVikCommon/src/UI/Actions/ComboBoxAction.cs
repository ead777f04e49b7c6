/*
 * Provides a labelled drop-down: a two-column layout puts an auto-sized label on the left and a
 * combo box that fills the remaining width. The control's properties forward to those two
 * children.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.Common.UI.Actions
{
    public class ComboBoxAction : UserControl
    {
        private ComboBox combo;
        private Label label;
        private TableLayoutPanel tableLayoutPanel;

        /// <summary>
        /// Text is redirected to the label, so setting it changes the caption, not the control's
        /// own text.
        /// </summary>
        [Localizable(true)]
        public override string Text
        {
            get
            {
                return this.label.Text;
            }
            set
            {
                this.label.Text = value;
            }
        }

        public ComboBox.ObjectCollection Items
        {
            get { return this.combo.Items; }
        }

        public ComboBox ComboBox
        {
            get { return this.combo; }
        }

        public int SelectedIndex
        {
            get { return this.combo.SelectedIndex; }
            set { this.combo.SelectedIndex = value; }
        }

        public object SelectedItem
        {
            get { return this.combo.SelectedItem; }
            set { this.combo.SelectedItem = value; }
        }

        public ComboBoxStyle DropDownStyle
        {
            get { return this.combo.DropDownStyle; }
            set { this.combo.DropDownStyle = value; }
        }

        public string SelectedText
        {
            get { return this.combo.SelectedText; }
            set { this.combo.SelectedText = value; }
        }

        public ComboBoxAction()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The combo starts as DropDownList, so only listed items can be selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.combo = new ComboBox();
            this.label = new Label();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.combo, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.label, 0, 0);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new Size(160, 27);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // combo
            // 
            this.combo.Dock = DockStyle.Fill;
            this.combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.combo.FormattingEnabled = true;
            this.combo.Location = new Point(55, 3);
            this.combo.Size = new Size(102, 21);
            this.combo.TabIndex = 0;
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Dock = DockStyle.Left;
            this.label.Location = new Point(3, 0);
            this.label.Size = new Size(46, 27);
            this.label.TabIndex = 1;
            this.label.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ComboBoxAction
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.Size = new Size(160, 27);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
