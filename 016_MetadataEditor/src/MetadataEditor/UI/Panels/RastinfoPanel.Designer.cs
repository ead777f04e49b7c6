namespace MetadataEditor.UI.Panels
{
  partial class RastinfoPanel
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RastinfoPanel));
            this.lblRasttype = new System.Windows.Forms.Label();
            this.cboRasttype = new System.Windows.Forms.ComboBox();
            this.lbRastdtyp = new System.Windows.Forms.Label();
            this.txtRastdtyp = new System.Windows.Forms.TextBox();
            this.txtRowcount = new System.Windows.Forms.TextBox();
            this.lbcRowcount = new System.Windows.Forms.Label();
            this.txtColcount = new System.Windows.Forms.TextBox();
            this.lbcColcount = new System.Windows.Forms.Label();
            this.txtRastorig = new System.Windows.Forms.TextBox();
            this.lbRastorig = new System.Windows.Forms.Label();
            this.txtVrtcount = new System.Windows.Forms.TextBox();
            this.lbcVrtcount = new System.Windows.Forms.Label();
            this.txtRastxsz = new System.Windows.Forms.TextBox();
            this.lbRastxsz = new System.Windows.Forms.Label();
            this.txtRastxu = new System.Windows.Forms.TextBox();
            this.lbRastxu = new System.Windows.Forms.Label();
            this.txtRastysz = new System.Windows.Forms.TextBox();
            this.lbRastysz = new System.Windows.Forms.Label();
            this.txtRastyu = new System.Windows.Forms.TextBox();
            this.lbRastyu = new System.Windows.Forms.Label();
            this.txtRastband = new System.Windows.Forms.TextBox();
            this.lbcRastband = new System.Windows.Forms.Label();
            this.txtRastityp = new System.Windows.Forms.TextBox();
            this.lbRastityp = new System.Windows.Forms.Label();
            this.txtRastifor = new System.Windows.Forms.TextBox();
            this.lbRastifor = new System.Windows.Forms.Label();
            this.txtRastplyr = new System.Windows.Forms.TextBox();
            this.lbRastplyr = new System.Windows.Forms.Label();
            this.txtRastbpp = new System.Windows.Forms.TextBox();
            this.lbRastbpp = new System.Windows.Forms.Label();
            this.txtRastcomp = new System.Windows.Forms.TextBox();
            this.lbRastcomp = new System.Windows.Forms.Label();
            this.txtRastnodt = new System.Windows.Forms.TextBox();
            this.lbRastnodt = new System.Windows.Forms.Label();
            this.txtRastcmap = new System.Windows.Forms.TextBox();
            this.lbRastcmap = new System.Windows.Forms.Label();
            this.epErrors = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRasttype
            // 
            resources.ApplyResources(this.lblRasttype, "lblRasttype");
            this.lblRasttype.Name = "lblRasttype";
            // 
            // cboRasttype
            // 
            resources.ApplyResources(this.cboRasttype, "cboRasttype");
            this.cboRasttype.FormattingEnabled = true;
            this.epErrors.SetIconAlignment(this.cboRasttype, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboRasttype.IconAlignment"))));
            this.cboRasttype.Items.AddRange(new object[] {
            resources.GetString("cboRasttype.Items"),
            resources.GetString("cboRasttype.Items1"),
            resources.GetString("cboRasttype.Items2"),
            resources.GetString("cboRasttype.Items3")});
            this.cboRasttype.Name = "cboRasttype";
            this.cboRasttype.Validating += new System.ComponentModel.CancelEventHandler(this.CheckEmptyString);
            // 
            // lbRastdtyp
            // 
            resources.ApplyResources(this.lbRastdtyp, "lbRastdtyp");
            this.lbRastdtyp.Name = "lbRastdtyp";
            // 
            // txtRastdtyp
            // 
            resources.ApplyResources(this.txtRastdtyp, "txtRastdtyp");
            this.epErrors.SetIconAlignment(this.txtRastdtyp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtRastdtyp.IconAlignment"))));
            this.txtRastdtyp.Name = "txtRastdtyp";
            this.txtRastdtyp.Validating += new System.ComponentModel.CancelEventHandler(this.CheckEmptyString);
            // 
            // txtRowcount
            // 
            resources.ApplyResources(this.txtRowcount, "txtRowcount");
            this.txtRowcount.Name = "txtRowcount";
            // 
            // lbcRowcount
            // 
            resources.ApplyResources(this.lbcRowcount, "lbcRowcount");
            this.lbcRowcount.Name = "lbcRowcount";
            // 
            // txtColcount
            // 
            resources.ApplyResources(this.txtColcount, "txtColcount");
            this.txtColcount.Name = "txtColcount";
            // 
            // lbcColcount
            // 
            resources.ApplyResources(this.lbcColcount, "lbcColcount");
            this.lbcColcount.Name = "lbcColcount";
            // 
            // txtRastorig
            // 
            resources.ApplyResources(this.txtRastorig, "txtRastorig");
            this.txtRastorig.Name = "txtRastorig";
            // 
            // lbRastorig
            // 
            resources.ApplyResources(this.lbRastorig, "lbRastorig");
            this.lbRastorig.Name = "lbRastorig";
            // 
            // txtVrtcount
            // 
            resources.ApplyResources(this.txtVrtcount, "txtVrtcount");
            this.txtVrtcount.Name = "txtVrtcount";
            // 
            // lbcVrtcount
            // 
            resources.ApplyResources(this.lbcVrtcount, "lbcVrtcount");
            this.lbcVrtcount.Name = "lbcVrtcount";
            // 
            // txtRastxsz
            // 
            resources.ApplyResources(this.txtRastxsz, "txtRastxsz");
            this.txtRastxsz.Name = "txtRastxsz";
            // 
            // lbRastxsz
            // 
            resources.ApplyResources(this.lbRastxsz, "lbRastxsz");
            this.lbRastxsz.Name = "lbRastxsz";
            // 
            // txtRastxu
            // 
            resources.ApplyResources(this.txtRastxu, "txtRastxu");
            this.txtRastxu.Name = "txtRastxu";
            // 
            // lbRastxu
            // 
            resources.ApplyResources(this.lbRastxu, "lbRastxu");
            this.lbRastxu.Name = "lbRastxu";
            // 
            // txtRastysz
            // 
            resources.ApplyResources(this.txtRastysz, "txtRastysz");
            this.txtRastysz.Name = "txtRastysz";
            // 
            // lbRastysz
            // 
            resources.ApplyResources(this.lbRastysz, "lbRastysz");
            this.lbRastysz.Name = "lbRastysz";
            // 
            // txtRastyu
            // 
            resources.ApplyResources(this.txtRastyu, "txtRastyu");
            this.txtRastyu.Name = "txtRastyu";
            // 
            // lbRastyu
            // 
            resources.ApplyResources(this.lbRastyu, "lbRastyu");
            this.lbRastyu.Name = "lbRastyu";
            // 
            // txtRastband
            // 
            resources.ApplyResources(this.txtRastband, "txtRastband");
            this.txtRastband.Name = "txtRastband";
            // 
            // lbcRastband
            // 
            resources.ApplyResources(this.lbcRastband, "lbcRastband");
            this.lbcRastband.Name = "lbcRastband";
            // 
            // txtRastityp
            // 
            resources.ApplyResources(this.txtRastityp, "txtRastityp");
            this.txtRastityp.Name = "txtRastityp";
            // 
            // lbRastityp
            // 
            resources.ApplyResources(this.lbRastityp, "lbRastityp");
            this.lbRastityp.Name = "lbRastityp";
            // 
            // txtRastifor
            // 
            resources.ApplyResources(this.txtRastifor, "txtRastifor");
            this.epErrors.SetIconAlignment(this.txtRastifor, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtRastifor.IconAlignment"))));
            this.txtRastifor.Name = "txtRastifor";
            this.txtRastifor.Validating += new System.ComponentModel.CancelEventHandler(this.CheckEmptyString);
            // 
            // lbRastifor
            // 
            resources.ApplyResources(this.lbRastifor, "lbRastifor");
            this.lbRastifor.Name = "lbRastifor";
            // 
            // txtRastplyr
            // 
            resources.ApplyResources(this.txtRastplyr, "txtRastplyr");
            this.txtRastplyr.Name = "txtRastplyr";
            this.txtRastplyr.ReadOnly = true;
            // 
            // lbRastplyr
            // 
            resources.ApplyResources(this.lbRastplyr, "lbRastplyr");
            this.lbRastplyr.Name = "lbRastplyr";
            // 
            // txtRastbpp
            // 
            resources.ApplyResources(this.txtRastbpp, "txtRastbpp");
            this.txtRastbpp.Name = "txtRastbpp";
            // 
            // lbRastbpp
            // 
            resources.ApplyResources(this.lbRastbpp, "lbRastbpp");
            this.lbRastbpp.Name = "lbRastbpp";
            // 
            // txtRastcomp
            // 
            resources.ApplyResources(this.txtRastcomp, "txtRastcomp");
            this.txtRastcomp.Name = "txtRastcomp";
            // 
            // lbRastcomp
            // 
            resources.ApplyResources(this.lbRastcomp, "lbRastcomp");
            this.lbRastcomp.Name = "lbRastcomp";
            // 
            // txtRastnodt
            // 
            resources.ApplyResources(this.txtRastnodt, "txtRastnodt");
            this.txtRastnodt.Name = "txtRastnodt";
            // 
            // lbRastnodt
            // 
            resources.ApplyResources(this.lbRastnodt, "lbRastnodt");
            this.lbRastnodt.Name = "lbRastnodt";
            // 
            // txtRastcmap
            // 
            resources.ApplyResources(this.txtRastcmap, "txtRastcmap");
            this.txtRastcmap.Name = "txtRastcmap";
            // 
            // lbRastcmap
            // 
            resources.ApplyResources(this.lbRastcmap, "lbRastcmap");
            this.lbRastcmap.Name = "lbRastcmap";
            // 
            // epErrors
            // 
            this.epErrors.ContainerControl = this;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtRastcomp);
            this.Controls.Add(this.lbRastcomp);
            this.Controls.Add(this.txtRastcmap);
            this.Controls.Add(this.lbRastcmap);
            this.Controls.Add(this.txtRastityp);
            this.Controls.Add(this.lbRastityp);
            this.Controls.Add(this.txtRastifor);
            this.Controls.Add(this.lbRastifor);
            this.Controls.Add(this.txtRastplyr);
            this.Controls.Add(this.lbRastplyr);
            this.Controls.Add(this.txtRastnodt);
            this.Controls.Add(this.lbRastnodt);
            this.Controls.Add(this.txtRastbpp);
            this.Controls.Add(this.lbRastbpp);
            this.Controls.Add(this.txtRastyu);
            this.Controls.Add(this.lbRastyu);
            this.Controls.Add(this.txtRastysz);
            this.Controls.Add(this.lbRastysz);
            this.Controls.Add(this.txtRastxu);
            this.Controls.Add(this.lbRastxu);
            this.Controls.Add(this.txtRastxsz);
            this.Controls.Add(this.lbRastxsz);
            this.Controls.Add(this.txtRastband);
            this.Controls.Add(this.lbcRastband);
            this.Controls.Add(this.txtRastorig);
            this.Controls.Add(this.lbRastorig);
            this.Controls.Add(this.txtVrtcount);
            this.Controls.Add(this.lbcVrtcount);
            this.Controls.Add(this.txtColcount);
            this.Controls.Add(this.lbcColcount);
            this.Controls.Add(this.txtRowcount);
            this.Controls.Add(this.lbcRowcount);
            this.Controls.Add(this.txtRastdtyp);
            this.Controls.Add(this.lbRastdtyp);
            this.Controls.Add(this.cboRasttype);
            this.Controls.Add(this.lblRasttype);
            this.Name = "RastinfoPanel";
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblRasttype;
    private System.Windows.Forms.ComboBox cboRasttype;
    private System.Windows.Forms.Label lbRastdtyp;
    private System.Windows.Forms.TextBox txtRastdtyp;
    private System.Windows.Forms.TextBox txtRowcount;
    private System.Windows.Forms.Label lbcRowcount;
    private System.Windows.Forms.TextBox txtColcount;
    private System.Windows.Forms.Label lbcColcount;
    private System.Windows.Forms.TextBox txtRastorig;
    private System.Windows.Forms.Label lbRastorig;
    private System.Windows.Forms.TextBox txtVrtcount;
    private System.Windows.Forms.Label lbcVrtcount;
    private System.Windows.Forms.TextBox txtRastxsz;
    private System.Windows.Forms.Label lbRastxsz;
    private System.Windows.Forms.TextBox txtRastxu;
    private System.Windows.Forms.Label lbRastxu;
    private System.Windows.Forms.TextBox txtRastysz;
    private System.Windows.Forms.Label lbRastysz;
    private System.Windows.Forms.TextBox txtRastyu;
    private System.Windows.Forms.Label lbRastyu;
    private System.Windows.Forms.TextBox txtRastband;
    private System.Windows.Forms.Label lbcRastband;
    private System.Windows.Forms.TextBox txtRastityp;
    private System.Windows.Forms.Label lbRastityp;
    private System.Windows.Forms.TextBox txtRastifor;
    private System.Windows.Forms.Label lbRastifor;
    private System.Windows.Forms.TextBox txtRastplyr;
    private System.Windows.Forms.Label lbRastplyr;
    private System.Windows.Forms.TextBox txtRastbpp;
    private System.Windows.Forms.Label lbRastbpp;
    private System.Windows.Forms.TextBox txtRastcomp;
    private System.Windows.Forms.Label lbRastcomp;
    private System.Windows.Forms.TextBox txtRastnodt;
    private System.Windows.Forms.Label lbRastnodt;
    private System.Windows.Forms.TextBox txtRastcmap;
    private System.Windows.Forms.Label lbRastcmap;
    private System.Windows.Forms.ErrorProvider epErrors;
  }
}
