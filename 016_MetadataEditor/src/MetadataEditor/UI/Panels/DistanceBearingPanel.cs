/*
 * A Windows Forms panel that edits a five-field distance and bearing record through three combo
 * boxes and two text boxes. The constructor runs InitializeComponent, which builds the controls
 * and loads their layout and combo choices from the resource file, so they exist before any other
 * method is called. SetMetadata copies a record into the controls and GetMetadata reads them back
 * into a new record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using TextBox = System.Windows.Forms.TextBox;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using Metadata.Standards.FGDC.Properties;
using static MetadataEditor.AL.Data.PlanarData;
namespace MetadataEditor.UI.Panels
{
  public class DistanceBearingPanel : UserControl
  {
    public DistanceBearingPanel()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// A null record throws before any control is touched, so no field is left half-updated.
    /// </summary>
    public void SetMetadata(PlanarCoordinateInformationData.DistbearData distbear)
    {
      if (distbear == null)
      {
        throw new ArgumentNullException(nameof(distbear));
      }
      this.bearrefd.Text = distbear.Bearrefd;
      this.bearrefm.Text = distbear.Bearrefm;
      this.bearres.Text = distbear.Bearres;
      this.bearunit.Text = distbear.Bearunit;
      this.distres.Text = distbear.Distres;
    }

    /// <summary>
    /// Each call builds a new record from the current Text values. For the combo boxes this
    /// includes typed text that is not one of the listed items.
    /// </summary>
    public PlanarCoordinateInformationData.DistbearData GetMetadata()
    {
      return new PlanarCoordinateInformationData.DistbearData()
           {
               Bearrefd = this.bearrefd.Text,
               Bearrefm = this.bearrefm.Text,
               Bearres = this.bearres.Text,
               Bearunit = this.bearunit.Text,
               Distres = this.distres.Text
           };
    }

    /// <summary>
    /// Each call links a label, its input control and one resource string, so all five fields get
    /// help text from the same helper.
    /// </summary>
    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null)
      {
        throw new ArgumentNullException(nameof(helper));
      }
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, distresLabel,
                                                        distres, Resources.LocalizedString12);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, bearrefdLabel,
                                                          bearrefd, Resources.LocalizedString15);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, bearrefmLabel,
                                                        bearrefm, Resources.LocalizedString16);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, bearunitLabel,
                                                          bearunit, Resources.LocalizedString14);
      MetadataEditor.Common.Utils.Gui.InitHelpText(helper, bearresLabel,
                                                        bearres, Resources.LocalizedString13);
    }

    /// <summary>
    /// The one handler goes on all five fields. Calling this twice attaches it twice, and it fires
    /// for each change SetMetadata makes after subscription.
    /// </summary>
    public void SubscribeToChangeData(EventHandler handler)
    {
      this.bearrefd.TextChanged += handler;
      this.bearrefm.TextChanged += handler;
      this.distres.TextChanged += handler;
      this.bearres.TextChanged += handler;
      this.bearunit.TextChanged += handler;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // The null check is needed because InitializeComponent never assigns components.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DistanceBearingPanel));
      this.bearrefdLabel = new Label();
      this.bearrefd = new ComboBox();
      this.bearrefmLabel = new Label();
      this.bearrefm = new ComboBox();
      this.bearunitLabel = new Label();
      this.bearunit = new ComboBox();
      this.bearresLabel = new Label();
      this.bearres = new TextBox();
      this.distres = new TextBox();
      this.distresLabel = new Label();
      this.SuspendLayout();
      // 
      // bearrefdLabel
      // 
      resources.ApplyResources(this.bearrefdLabel, "bearrefdLabel");
      this.bearrefdLabel.Name = "bearrefdLabel";
      // 
      // bearrefd
      // 
      resources.ApplyResources(this.bearrefd, "bearrefd");
      this.bearrefd.FormattingEnabled = true;
      this.bearrefd.Items.AddRange(new object[] {
            resources.GetString("bearrefd.Items"),
            resources.GetString("bearrefd.Items1")});
      this.bearrefd.Name = "bearrefd";
      // 
      // bearrefmLabel
      // 
      resources.ApplyResources(this.bearrefmLabel, "bearrefmLabel");
      this.bearrefmLabel.Name = "bearrefmLabel";
      // 
      // bearrefm
      // 
      resources.ApplyResources(this.bearrefm, "bearrefm");
      this.bearrefm.FormattingEnabled = true;
      this.bearrefm.Items.AddRange(new object[] {
            resources.GetString("bearrefm.Items"),
            resources.GetString("bearrefm.Items1"),
            resources.GetString("bearrefm.Items2"),
            resources.GetString("bearrefm.Items3"),
            resources.GetString("bearrefm.Items4")});
      this.bearrefm.Name = "bearrefm";
      // 
      // bearunitLabel
      // 
      resources.ApplyResources(this.bearunitLabel, "bearunitLabel");
      this.bearunitLabel.Name = "bearunitLabel";
      // 
      // bearunit
      // 
      resources.ApplyResources(this.bearunit, "bearunit");
      this.bearunit.FormattingEnabled = true;
      this.bearunit.Items.AddRange(new object[] {
            resources.GetString("bearunit.Items"),
            resources.GetString("bearunit.Items1"),
            resources.GetString("bearunit.Items2"),
            resources.GetString("bearunit.Items3"),
            resources.GetString("bearunit.Items4"),
            resources.GetString("bearunit.Items5"),
            resources.GetString("bearunit.Items6")});
      this.bearunit.Name = "bearunit";
      // 
      // bearresLabel
      // 
      resources.ApplyResources(this.bearresLabel, "bearresLabel");
      this.bearresLabel.Name = "bearresLabel";
      // 
      // bearres
      // 
      resources.ApplyResources(this.bearres, "bearres");
      this.bearres.Name = "bearres";
      // 
      // distres
      // 
      resources.ApplyResources(this.distres, "distres");
      this.distres.Name = "distres";
      // 
      // distresLabel
      // 
      resources.ApplyResources(this.distresLabel, "distresLabel");
      this.distresLabel.Name = "distresLabel";
      // 
      // DistanceBearingPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.bearrefm);
      this.Controls.Add(this.bearrefmLabel);
      this.Controls.Add(this.bearrefd);
      this.Controls.Add(this.bearrefdLabel);
      this.Controls.Add(this.bearunit);
      this.Controls.Add(this.bearunitLabel);
      this.Controls.Add(this.bearres);
      this.Controls.Add(this.distres);
      this.Controls.Add(this.bearresLabel);
      this.Controls.Add(this.distresLabel);
      this.Name = "DistanceBearingPanel";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.ComponentModel.IContainer components;      
                    private ComboBox bearrefd;
            private Label bearrefdLabel;
            private ComboBox bearrefm;
            private Label bearrefmLabel;
                    private ComboBox bearunit;
            private Label bearunitLabel;
                    private TextBox bearres;
                    private TextBox distres;
            private Label distresLabel;
            private Label bearresLabel;

  }
}
