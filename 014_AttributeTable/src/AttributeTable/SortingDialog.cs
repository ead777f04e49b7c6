/*
 * Lets the user build a multi-level sort order from the presenter's editable columns, with one
 * AdvancedSortingElement per level stacked in a table layout. Choosing a field in the last row
 * appends a new empty row 70 pixels high and grows the dialog by the same amount. Setting a row
 * back to the "no column" item removes that row and shrinks the dialog again. OnLoad fills the
 * rows from the presenter's SortingOptions2. The OK button rejects a repeated column, then writes
 * every row except the trailing one back as SortingOption objects.
 */
namespace AttributeTable
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using SoldeVik.AttributeInfo.Independent.Entities;
    using SoldeVik.AttributeInfo.Presenter.Auxiliary;
    using SoldeVik.AttributeInfo.Properties;
    using SoldeVik.AttributeInfo.UI;

    internal class SortingDialog : Form
    {
        /// <summary>
        /// Sentinel item placed first in every row's list. Its Key of -1 is the "no field" value
        /// that ElementChanged, okButton_Click and GetSecondLevelFieldName test ChoosedFieldIndex
        /// against.
        /// </summary>
        internal static readonly ComboBoxItem noColumnItem = new ComboBoxItem { Key = -1, Value = Resources.StringResource03 };

        private IContainer components = null;
        private Button cancelButton;
        private Button okButton;
        private TableLayoutPanel tableLayoutPanel;
        private AdvancedSortingElement advancedSortingElement;

        private readonly AttributeGridPresenter _presenter;
        private readonly List<ComboBoxItem> _colsForComboBox;
        private readonly List<AdvancedSortingElement> _elements;

        internal SortingDialog(AttributeGridPresenter presenter)
        {
            InitializeComponent();

            _presenter = presenter;

            _colsForComboBox = new List<ComboBoxItem>();
            _elements = new List<AdvancedSortingElement>();

            _colsForComboBox.Add(noColumnItem);
            // Each item's Key is the column Index, and later code uses ChoosedFieldIndex to index
            // Columns. Only columns for which IsEditableField returns true are offered.
            IEnumerable<ComboBoxItem> cols = ((GridPresenterBase<RowItem>)_presenter).Columns
                .Where(col => WithinSelectedFields(col.Index))
                .Select(col => new ComboBoxItem { Key = col.Index, Value = col.FieldAlias });

            _colsForComboBox.AddRange(cols);
            this.advancedSortingElement.ItemsList = _colsForComboBox;

            _elements.Add(this.advancedSortingElement);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SortingDialog));
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.advancedSortingElement = new AdvancedSortingElement();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.cancelButton, ResourceLoader.LookupString(3495));
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = ResourceLoader.LookupString(3495);
            this.cancelButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.okButton, ResourceLoader.LookupString(14798));
            this.okButton.Name = ResourceLoader.LookupString(14798);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);

            resources.ApplyResources(this.tableLayoutPanel, ResourceLoader.LookupString(14647));
            this.tableLayoutPanel.Controls.Add(this.advancedSortingElement, 0, 0);
            this.tableLayoutPanel.Name = ResourceLoader.LookupString(14647);

            resources.ApplyResources(this.advancedSortingElement, ResourceLoader.LookupString(14628));
            this.advancedSortingElement.IsAscending = true;
            this.advancedSortingElement.Name = ResourceLoader.LookupString(14628);

            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, ResourceLoader.LookupString(3451));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceLoader.LookupString(14623);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //primaryCaption
            this._elements[0].Caption = Resources.StringResource04;
            this._elements[0].ChoosedFieldIndex = -1;
            // The handler is attached before the loop. The loop reads _elements[i] for i above 0,
            // and those rows exist only if ElementChanged has appended them in between.
            this._elements[0].SortChanged += this.ElementChanged;

            int i = 0;
            foreach (SortingOption option in ((GridPresenterBase<RowItem>)_presenter).SortingOptions2)
            {
                this._elements[i].IsAscending = option.IsAscending;
                this._elements[i++].ChoosedFieldIndex = option.ColumnIndex;
            }
        }

        private void ElementChanged(object sender, EventArgs e)
        {
            AdvancedSortingElement element = sender as AdvancedSortingElement;
            if (element == null)
            {
                return;
            }

            int index = _elements.IndexOf(element);
            int choosedFieldIndex = element.ChoosedFieldIndex;

            // A row set to "no field" is removed, but only while more than one row remains, so the
            // dialog always keeps at least one row.
            if (choosedFieldIndex == -1) // trivial
            {
                if (_elements.Count > 1) // need to remove the last element
                {
                    this.tableLayoutPanel.SuspendLayout();

                    int lastIndex = index;
                    _elements.RemoveAt(lastIndex);
                    this.tableLayoutPanel.Controls.Remove(element);
                    this.tableLayoutPanel.RowStyles.RemoveAt(lastIndex);

                    // After the row is removed, every control from that position onward moves up
                    // one row so the grid has no gap.
                    for (int i = lastIndex; i < this.tableLayoutPanel.Controls.Count; i++)
                    {
                        Control ctrl = this.tableLayoutPanel.Controls[i];
                        this.tableLayoutPanel.SetRow(ctrl, this.tableLayoutPanel.GetRow(ctrl) - 1);
                    }

                    this.tableLayoutPanel.RowCount--;
                    // Undoes the 70-pixel growth that was applied when the row was added.
                    ApplyResizing(-70);
                    element.Dispose();
                    this.tableLayoutPanel.ResumeLayout();
                }
            }
            else
            {
                // A new row is added only when the last row receives a field. Changing a field in
                // a middle row leaves the layout alone, so there is always one empty row after the
                // chosen fields.
                if (ReferenceEquals(element, _elements.Last()))
                {
                    // add a new empty element
                    var newElement = new AdvancedSortingElement 
                    {
                        Caption = Resources.StringResource05,
                        ItemsList = GeoExtensions.CloneAll(_colsForComboBox),
                    };
                    newElement.SortChanged += this.ElementChanged;
                    _elements.Add(newElement);

                    this.tableLayoutPanel.SuspendLayout();

                    // The post-increment returns the old count as the new row's index. For
                    // example, with one row, lastIndex is 1 and RowCount becomes 2. An existing
                    // RowStyle at that index is replaced; otherwise one is added.
                    int lastIndex = this.tableLayoutPanel.RowCount++;
                    RowStyle style = new RowStyle(SizeType.Absolute, 70F);
                    if (tableLayoutPanel.RowStyles.Count < lastIndex + 1)
                    {
                        this.tableLayoutPanel.RowStyles.Add(style);
                    }
                    else
                    {
                        this.tableLayoutPanel.RowStyles[lastIndex] = style;
                    }

                    this.tableLayoutPanel.Controls.Add(newElement, 0, lastIndex);

                    this.tableLayoutPanel.ResumeLayout();

                    ApplyResizing(70);
                }
            }
        }

        private void ApplyResizing(int heightDelta)
        {
            Size size = this.Size;
            size.Height += heightDelta;
            this.Size = size;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Unselected rows map to an empty string, so the distinct count falls short of the row
            // count on a repeated column. For example, A, B and an empty row give 3 distinct
            // values for 3 rows and pass. A, A and an empty row give 2 distinct values and show an
            // error. Two empty rows would also fail this check.
            int itemsCount = this._elements.Select(GetSecondLevelFieldName).Distinct().Count();
            if (itemsCount < this._elements.Count)
            {
                MessageBoxes.ShowError(Resources.StringResource02, Resources.StringResource01);
            }
            else
            {
                // If the first row has no field, the existing options are left unchanged and the
                // dialog simply closes.
                if (this._elements[0].ChoosedFieldIndex != -1)
                {
                    List<SortingOption> sortingOptions = new List<SortingOption>();
                    // Stops before the last row, which is the trailing empty row kept by
                    // ElementChanged.
                    for (int i = 0; i < this._elements.Count - 1; i++)
                    {
                        sortingOptions.Add(new SortingOption(0, this._elements[i].IsAscending, ((GridPresenterBase<RowItem>)this._presenter).Columns[this._elements[i].ChoosedFieldIndex]));
                    }

                    ((GridPresenterBase<RowItem>)_presenter).SortingOptions2 = sortingOptions;
                }

                this.Close();
            }
        }

        private string GetSecondLevelFieldName(AdvancedSortingElement element)
        {
            if (element.ChoosedFieldIndex == -1)
            {
                return string.Empty;
            }

            // Duplicates are compared by column Name, not by the FieldAlias shown in the combo
            // box.
            return ((GridPresenterBase<RowItem>)this._presenter).Columns[element.ChoosedFieldIndex].Name;
        }

        private bool WithinSelectedFields(int index)
        {
            return this._presenter.IsEditableField(index);
        }
    }
}
