/*
 * A user control that picks a sort column from a combo box and a direction from two radio buttons,
 * raising SortChanged when the column changes. ItemsList must be set before the control loads,
 * because OnLoad binds it as the combo's DataSource. Item keys are int field indices, and a key of
 * -1 disables the direction buttons. Changing the direction raises nothing by itself; callers can
 * use RaiseSortChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.Utils.UI;

namespace SoldeVik.AttributeInfo.UI {
	public class AdvancedSortingElement : UserControl {
		private IContainer components;
		private GroupBox fieldOptionsGroupBox;
		private ComboBox sortingColumnComboBox;
		private RadioButton sortingDescendingRadioBox;
		private RadioButton sortingAscendingRadioBox;
		private List<ComboBoxItem> _itemsList;
		private bool firstSortingChange = true;

		public AdvancedSortingElement() {
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ChoosedFieldIndex {
			// This returns -2 before binding. Otherwise the selected Key is cast to int, so every
			// item key must be a boxed int.
			get {
				if (this.sortingColumnComboBox.DataSource == null) {
					return -2;
				}
				return (int)((this.sortingColumnComboBox.SelectedItem as ComboBoxItem).Key);
			}
			set {
				if (this.sortingColumnComboBox.DataSource != null) {
					// First throws if no item has the given key. Before binding, the assignment is
					// silently skipped.
					this.sortingColumnComboBox.SelectedItem = (from item in (List<ComboBoxItem>)this.sortingColumnComboBox.DataSource
					                                           where (int)item.Key == value
					                                           select item).First();
				}
			}
		}

		public bool IsAscending {
			get {
				return this.sortingAscendingRadioBox.Checked;
			}
			set {
				this.sortingAscendingRadioBox.Checked = value;
				this.sortingDescendingRadioBox.Checked = !value;
			}
		}

		[Localizable(true)]
		public string Caption {
			get {
				return this.fieldOptionsGroupBox.Text;
			}
			set {
				this.fieldOptionsGroupBox.Text = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<ComboBoxItem> ItemsList {
			get {
				return this._itemsList;
			}
			set {
				this._itemsList = value;
			}
		}

		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AdvancedSortingElement));
			this.fieldOptionsGroupBox = new System.Windows.Forms.GroupBox();
			this.sortingDescendingRadioBox = new System.Windows.Forms.RadioButton();
			this.sortingAscendingRadioBox = new System.Windows.Forms.RadioButton();
			this.sortingColumnComboBox = new System.Windows.Forms.ComboBox();
			this.fieldOptionsGroupBox.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.fieldOptionsGroupBox, "fieldOptionsGroupBox");
			this.fieldOptionsGroupBox.Controls.Add(this.sortingDescendingRadioBox);
			this.fieldOptionsGroupBox.Controls.Add(this.sortingAscendingRadioBox);
			this.fieldOptionsGroupBox.Controls.Add(this.sortingColumnComboBox);
			this.fieldOptionsGroupBox.Name = "fieldOptionsGroupBox";
			this.fieldOptionsGroupBox.TabStop = false;
			resources.ApplyResources(this.sortingDescendingRadioBox, "sortingDescendingRadioBox");
			this.sortingDescendingRadioBox.Name = "sortingDescendingRadioBox";
			this.sortingDescendingRadioBox.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.sortingAscendingRadioBox, "sortingAscendingRadioBox");
			this.sortingAscendingRadioBox.Checked = true;
			this.sortingAscendingRadioBox.Name = "sortingAscendingRadioBox";
			this.sortingAscendingRadioBox.TabStop = true;
			this.sortingAscendingRadioBox.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.sortingColumnComboBox, "sortingColumnComboBox");
			this.sortingColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.sortingColumnComboBox.FormattingEnabled = true;
			this.sortingColumnComboBox.Name = "sortingColumnComboBox";
			this.sortingColumnComboBox.SelectedIndexChanged += this.sortingColumnComboBox_SelectedIndexChanged;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.fieldOptionsGroupBox);
			this.Name = "AdvancedSortingElement";
			this.fieldOptionsGroupBox.ResumeLayout(false);
			this.fieldOptionsGroupBox.PerformLayout();
			this.ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Both direction buttons start disabled until a column other than -1 is chosen.
			this.sortingAscendingRadioBox.Enabled = this.sortingDescendingRadioBox.Enabled = false;

			this.sortingColumnComboBox.ValueMember = "Key";
			this.sortingColumnComboBox.DisplayMember = "Value";
			this.sortingColumnComboBox.DataSource = this.ItemsList;
			ComboBoxUtils.AdjustDropDownWidthByItems(this.sortingColumnComboBox);
		}

		private void sortingColumnComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			// The first change event, such as the one from binding the list in OnLoad, is ignored,
			// so no SortChanged is raised for it.
			if (this.firstSortingChange) {
				this.firstSortingChange = false;
				return;
			}
			int choosedFieldIndex = this.ChoosedFieldIndex;
			if (choosedFieldIndex == -1) {
				this.sortingAscendingRadioBox.Enabled = false;
				this.sortingDescendingRadioBox.Enabled = false;
			} else {
				this.sortingAscendingRadioBox.Enabled = true;
				this.sortingDescendingRadioBox.Enabled = true;
			}
			this.RaiseSortChanged();
		}

		internal event EventHandler SortChanged;

		internal void RaiseSortChanged() {
			// The handler is copied to a local first, so a subscriber removed between the check
			// and the call cannot cause a null invocation.
			EventHandler handler = this.SortChanged;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
	}
}
