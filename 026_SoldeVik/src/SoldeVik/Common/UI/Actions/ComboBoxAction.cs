/*
 * Labelled drop-down control: a two-column table layout puts an auto-sized label on the left and a
 * combo box filling the rest on the right. Text reads and writes the label caption, while Items,
 * SelectedIndex, SelectedItem, DropDownStyle and SelectedText pass straight through to the inner
 * combo box, which starts as a drop-down list.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.Common.UI.Actions
{
    public class ComboBoxAction : UserControl
    {
        private ComboBox _comboBox;
		private Label _label;
		private TableLayoutPanel _tableLayoutPanel;

		/// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxAction"/> class.
        /// </summary>
        public ComboBoxAction()
            : base()
        {
			// Must run before any property is used, since every property reads the label or combo
			// box created here.
			this.InitializeComponent();
        }

		/// <summary>
		/// Overridden so the designer and callers set the label caption rather than the control's
		/// own text.
		/// </summary>
		[Localizable(true)]
		public override string Text
		{
			get
			{
				return _label.Text;
			}
			set
			{
				_label.Text = value;
			}
		}

		public ComboBox.ObjectCollection Items
		{
			get
			{
				return _comboBox.Items;
			}
		}

		public ComboBox ComboBox
		{
			get
			{
				return _comboBox;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return _comboBox.SelectedIndex;
			}
			set
			{
				_comboBox.SelectedIndex = value;
			}
		}

		public object SelectedItem
		{
			get
			{
				return _comboBox.SelectedItem;
			}
			set
			{
				_comboBox.SelectedItem = value;
			}
		}

		public ComboBoxStyle DropDownStyle
		{
			get
			{
				return _comboBox.DropDownStyle;
			}
			set
			{
				_comboBox.DropDownStyle = value;
			}
		}

		public string SelectedText
		{
			get
			{
				return _comboBox.SelectedText;
			}
			set
			{
				_comboBox.SelectedText = value;
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._comboBox = new System.Windows.Forms.ComboBox();
			this._label = new System.Windows.Forms.Label();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _label
			// 
			this._label.Name = "_label";
			this._label.AutoSize = true;
			this._label.TabIndex = 1;
			this._label.Text = "Text";
			this._label.TextAlign = ContentAlignment.MiddleLeft;
			this._label.Dock = DockStyle.Left;
			this._label.Location = new Point(3, 0);
			this._label.Size = new Size(46, 27);
			// 
			// _comboBox
			// 
			this._comboBox.Name = "_comboBox";
			this._comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this._comboBox.FormattingEnabled = true;
			this._comboBox.Size = new Size(102, 21);
			this._comboBox.TabIndex = 0;
			this._comboBox.Location = new Point(55, 3);
			this._comboBox.Dock = DockStyle.Fill;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.Location = new Point(0, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.ColumnCount = 2;
			this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this._tableLayoutPanel.RowCount = 1;
			this._tableLayoutPanel.RowStyles.Add(
				new RowStyle(SizeType.Percent, 100F));
			this._tableLayoutPanel.Controls.Add(this._comboBox, 1, 0);
			this._tableLayoutPanel.Controls.Add(this._label, 0, 0);
			this._tableLayoutPanel.Size = new Size(160, 27);
			this._tableLayoutPanel.TabIndex = 0;
			this._tableLayoutPanel.Dock = DockStyle.Fill;
			// 
			// ComboBoxAction
			// 
			this.Name = "ComboBoxAction";
			this.Size = new Size(160, 27);
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this.Controls.Add(this._tableLayoutPanel);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
