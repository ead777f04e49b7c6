/*
 * A WinForms user control that edits one MD_Resolution record: an integer equivalent-scale
 * denominator, a distance value, and a unit of measure picked from a sorted, autocompleting combo
 * box. The constructor builds the controls from localized resources and selects the first unit.
 * SetMetadata loads a record into the controls, GetMetadata builds a new record from their current
 * values, and Cleanup resets them to zero and the first unit. The host form connects help text
 * through InitHelpProvider and change notification through SubscribeToChangeData.
 */
namespace Metadata.Standards.NAP.UI.Panels
{
  using System;
  using System.Diagnostics;
  using System.Windows.Forms;

  using Metadata.Standards.NAP.AL;

  using MetadataEditor.Common.Utils;

  using SoldeVik.IxdaVan.UI.WinFormsControls;

  public class MD_ResolutionPanel : UserControl
  {
    #region Fields

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label resolutionScaleLbl;
    private ObriNo.UI.Controls.NumericTextBox resolutionScaleTb;
    private System.Windows.Forms.GroupBox resolutionGb;
    private ObriNo.UI.Controls.NumericTextBox resolutionTb;
    private System.Windows.Forms.Label resolutionUOMLbl;
    private System.Windows.Forms.ComboBox resolutionUOM;
    private System.Windows.Forms.Label resolutionLbl;

    #endregion

    public MD_ResolutionPanel()
    {
      #region InitializeComponent

      System.ComponentModel.ComponentResourceManager resources =
        new System.ComponentModel.ComponentResourceManager(typeof(MD_ResolutionPanel));

      this.resolutionScaleLbl = new System.Windows.Forms.Label();
      this.resolutionScaleTb = new ObriNo.UI.Controls.NumericTextBox();
      this.resolutionGb = new System.Windows.Forms.GroupBox();
      this.resolutionUOM = new System.Windows.Forms.ComboBox();
      this.resolutionLbl = new System.Windows.Forms.Label();
      this.resolutionTb = new ObriNo.UI.Controls.NumericTextBox();
      this.resolutionUOMLbl = new System.Windows.Forms.Label();

      #region Suspending layout

      // Layout stays suspended while every property is set, so positions are computed once when
      // layout resumes below rather than after each assignment.
      this.resolutionGb.SuspendLayout();
      this.SuspendLayout();

      #endregion

      resources.ApplyResources(this.resolutionScaleLbl, "resolutionScaleLbl");
      this.resolutionScaleLbl.Name = "resolutionScaleLbl";
      resources.ApplyResources(this.resolutionScaleTb, "resolutionScaleTb");
      // Whole numbers only, because GetMetadata turns this value into a NapInteger denominator.
      this.resolutionScaleTb.IntegerOnly = true;
      this.resolutionScaleTb.Name = "resolutionScaleTb";
      this.resolutionScaleTb.Value = 0D;
      resources.ApplyResources(this.resolutionGb, "resolutionGb");
      this.resolutionGb.Controls.Add(this.resolutionUOM);
      this.resolutionGb.Controls.Add(this.resolutionLbl);
      this.resolutionGb.Controls.Add(this.resolutionTb);
      this.resolutionGb.Controls.Add(this.resolutionUOMLbl);
      this.resolutionGb.Name = "resolutionGb";
      this.resolutionGb.TabStop = false;
      resources.ApplyResources(this.resolutionUOM, "resolutionUOM");
      this.resolutionUOM.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.resolutionUOM.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.resolutionUOM.FormattingEnabled = true;
      this.resolutionUOM.Items.AddRange(
        new object[] { resources.GetString("resolutionUOM.Items"), resources.GetString("resolutionUOM.Items1"),
          resources.GetString("resolutionUOM.Items2"), resources.GetString("resolutionUOM.Items3") });
      this.resolutionUOM.Name = "resolutionUOM";
      // Sorting reorders the four resource items, so SelectedIndex 0, set at the end of the
      // constructor and in Cleanup, picks the alphabetically first unit, not necessarily the first
      // resource entry.
      this.resolutionUOM.Sorted = true;
      resources.ApplyResources(this.resolutionLbl, "resolutionLbl");
      this.resolutionLbl.Name = "resolutionLbl";
      resources.ApplyResources(this.resolutionTb, "resolutionTb");
      this.resolutionTb.Name = "resolutionTb";
      this.resolutionTb.Value = 0D;
      resources.ApplyResources(this.resolutionUOMLbl, "resolutionUOMLbl");
      this.resolutionUOMLbl.Name = "resolutionUOMLbl";
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.resolutionGb);
      this.Controls.Add(this.resolutionScaleTb);
      this.Controls.Add(this.resolutionScaleLbl);
      this.Name = "$this";

      #region Resuming Layout

      // The inner group box resumes before the panel, so the panel lays out with its child's final
      // size.
      this.resolutionGb.ResumeLayout(false);
      this.resolutionGb.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

      #endregion

      #endregion

      // Init default
      this.resolutionUOM.SelectedIndex = 0;
    }

    #region Methods

    public void Cleanup()
    {
      this.resolutionScaleTb.Value = 0;
      this.resolutionTb.Value = 0;
      this.resolutionUOM.SelectedIndex = 0;
    }

    public void SetMetadata(MD_Resolution data)
    {
      if (data == null)
      {
        throw new ArgumentNullException("data");
      }

      // EquivalentScale and Distance must be non-null on the incoming record, or these member
      // accesses throw NullReferenceException.
      this.resolutionScaleTb.Value = (int)data.EquivalentScale.Denominator;
      this.resolutionTb.Value = data.Distance.Value;
      // A unit missing from the list is added so the Text assignment can show it. Because the list
      // is sorted, the unit is inserted in order, and it stays in the list after Cleanup.
      if (!this.resolutionUOM.Items.Contains(data.Distance.Uom))
      {
        this.resolutionUOM.Items.Add(data.Distance.Uom);
      }
      this.resolutionUOM.Text = data.Distance.Uom;
    }

    public MD_Resolution GetMetadata()
    {
      // The nested initializers assign properties on the EquivalentScale and Distance objects the
      // MD_Resolution constructor already holds; they create no new objects, so those members must
      // be non-null after construction.
      return new MD_Resolution
               {
                 EquivalentScale = { Denominator = new NapInteger((int)this.resolutionScaleTb.Value) },
                 Distance =
                   {
                     Value = this.resolutionTb.Value,
                     Uom = this.resolutionUOM.Text
                   }
               };
    }

    public void InitHelpProvider(HelpProvider helper)
    {
      // Debug.Assert is checked only in debug builds; in release builds a null helper is passed on
      // to Gui.InitHelpText.
      Debug.Assert(helper != null, "helper is null.");

      Gui.InitHelpText(helper, this.resolutionScaleLbl, this.resolutionScaleTb, Resources.chx);
      Gui.InitHelpText(helper, this.resolutionUOMLbl, this.resolutionTb, Resources.chy);
      Gui.InitHelpText(helper, this.resolutionLbl, this.resolutionUOM, Resources.chz);
      Gui.InitHelpText(helper, this.resolutionGb, Resources.cia);
    }

    /// <summary>
    /// The handler is attached to all three editors and is never detached here, so each extra call
    /// makes every change raise the handler once more.
    /// </summary>
    public void SubscribeToChangeData(EventHandler handler)
    {
      #region Precondition

      Debug.Assert(handler != null, "handler is null.");

      #endregion

      this.resolutionScaleTb.ValueChanged += handler.Invoke;
      this.resolutionTb.ValueChanged += handler.Invoke;
      this.resolutionUOM.TextChanged += handler;
    }

    #endregion

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      // Only the designer component container is released here; the child controls are disposed by
      // the base class through the Controls collection.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion
  }
}
