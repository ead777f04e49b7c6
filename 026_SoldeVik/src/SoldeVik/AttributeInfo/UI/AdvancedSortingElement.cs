/*
 * A user control for choosing a sort field from a combo box and an ascending or descending order.
 * ItemsList must be set before the control loads, because OnLoad binds it as the combo's data
 * source, using each item's Key as the value and its Value as the text. The order buttons start
 * disabled and are enabled when the chosen item's key is not -1. ChoosedFieldIndex reads and sets
 * the selection through the item keys, and field changes after the first raise SortChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.Utils.UI;

namespace SoldeVik.AttributeInfo.UI
{
  internal class AdvancedSortingElement : UserControl
  {
    /// <summary>
    /// The first selection-change event, such as one that binding in OnLoad may cause, is ignored,
    /// and this flag is cleared; later changes raise SortChanged.
    /// </summary>
    private bool _collapsed = true;
    private List<ComboBoxItem> _ItemsList;
    private IContainer components;
    private GroupBox _groupBox;
    private ComboBox _fieldComboBox;
    private RadioButton _descendingRadioButton;
    private RadioButton _ascendingRadioButton;

    public AdvancedSortingElement()
    {
      this.InitializeComponent();
    }


    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ChoosedFieldIndex {
      // Returns -2 before any list is bound, which keeps it distinct from an item key of -1.
      get { return _fieldComboBox.DataSource == null ? -2 : (int) ((ComboBoxItem) _fieldComboBox.SelectedItem).Key; }
      set {
        FieldIndexMatcher matcher = new FieldIndexMatcher { FieldIndex = value };
        // Before binding, the value is dropped; after binding, First throws
        // InvalidOperationException if no item has this key.
        if (_fieldComboBox.DataSource != null)
          _fieldComboBox.SelectedItem = ((List<ComboBoxItem>) _fieldComboBox.DataSource).First<ComboBoxItem>(matcher.MatchesField);
      }
    }
    /// <summary>
    ///     For ASCENDING order of sorting
    /// </summary>
    public bool IsAscending {
      get { return _ascendingRadioButton.Checked; }
      set {
        _ascendingRadioButton.Checked = value;
        // Both buttons are set explicitly so the pair always shows exactly one order.
        _descendingRadioButton.Checked = !value;
      }
    }

    [Localizable(true)]
    public string Caption {
      get { return _groupBox.Text; }
      set { _groupBox.Text = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<ComboBoxItem> ItemsList { get { return _ItemsList; } set { _ItemsList = value; } }


    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      // The order buttons stay off until the user picks a field.
      _ascendingRadioButton.Enabled = false;
      _descendingRadioButton.Enabled = false;
      _fieldComboBox.ValueMember = "Key";
      _fieldComboBox.DisplayMember = "Value";
      _fieldComboBox.DataSource = ItemsList;
      ComboBoxUtils.AdjustDropDownWidthByItems(_fieldComboBox);
    }

    private void OnFieldSelectedIndexChanged(object sender, EventArgs e) {
      if (_collapsed)
      {
        _collapsed = false;
      }
      else
      {
        if (ChoosedFieldIndex == -1)
        {
          _descendingRadioButton.Enabled = false;
          _ascendingRadioButton.Enabled = false;
        }
        else
        {
          _ascendingRadioButton.Enabled = true;
          _descendingRadioButton.Enabled = true;
        }
        // Only field changes reach here; the order buttons have no handler in this control.
        RaiseSortChanged();
      }
    }

    internal event EventHandler SortChanged;

    internal void RaiseSortChanged() {
      // Copying the delegate first means a handler removed between the null check and the call
      // cannot cause a null call.
      EventHandler eventHandler = this.SortChanged;
      if (eventHandler != null)
        eventHandler(this, EventArgs.Empty);
    }
    /// <summary>
    ///     Releases the unmanaged resources used by the System.Windows.Forms.UserControl and
    ///     optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    ///     true to release both managed and unmanaged resources; false to release only
    ///     unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.

    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof (AdvancedSortingElement));
      this._groupBox = new GroupBox();
      this._descendingRadioButton = new RadioButton();
      this._ascendingRadioButton = new RadioButton();
      this._fieldComboBox = new ComboBox();
      this._groupBox.SuspendLayout();
      this.SuspendLayout();
      resources.ApplyResources((object) this._groupBox, "byK.akgz");
      this._groupBox.Controls.Add((Control) this._descendingRadioButton);
      this._groupBox.Controls.Add((Control) this._ascendingRadioButton);
      this._groupBox.Controls.Add((Control) this._fieldComboBox);
      this._groupBox.Name = "byK.akgz";
      this._groupBox.TabStop = false;
      resources.ApplyResources((object) this._descendingRadioButton, "byK.akhb");
      this._descendingRadioButton.Name = "byK.akhb";
      this._descendingRadioButton.UseVisualStyleBackColor = true;
      resources.ApplyResources((object) this._ascendingRadioButton, "byK.akhc");
      this._ascendingRadioButton.Checked = true;
      this._ascendingRadioButton.Name = "byK.akhc";
      this._ascendingRadioButton.TabStop = true;
      this._ascendingRadioButton.UseVisualStyleBackColor = true;
      resources.ApplyResources((object) this._fieldComboBox, "byK.akha");
      this._fieldComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      this._fieldComboBox.FormattingEnabled = true;
      this._fieldComboBox.Name = "byK.akha";
      this._fieldComboBox.SelectedIndexChanged += new EventHandler(this.OnFieldSelectedIndexChanged);
      resources.ApplyResources((object) this, "byK.UserControl");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add((Control) this._groupBox);
      this.Name = "byK.AdvancedSortingElement";
      this._groupBox.ResumeLayout(false);
      this._groupBox.PerformLayout();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Carries the wanted key into the predicate passed to First.
    /// </summary>
    private sealed class FieldIndexMatcher
    {
      public int FieldIndex;

      internal bool MatchesField(ComboBoxItem item)
      {
        // The key is unboxed as an int, so an item whose key holds another type throws here.
        return (int) item.Key == this.FieldIndex;
      }
    }
  }
}
