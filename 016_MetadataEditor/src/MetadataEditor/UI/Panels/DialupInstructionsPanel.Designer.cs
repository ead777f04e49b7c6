namespace MetadataEditor.UI.Panels
{
  partial class DialupInstructionsPanel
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialupInstructionsPanel));
      this.lblHighbps = new System.Windows.Forms.Label();
      this.txtHighbps = new System.Windows.Forms.TextBox();
      this.lblLowbps = new System.Windows.Forms.Label();
      this.txtLowbps = new System.Windows.Forms.TextBox();
      this.lblNumdata = new System.Windows.Forms.Label();
      this.comboNumdata = new System.Windows.Forms.ComboBox();
      this.lblNumstop = new System.Windows.Forms.Label();
      this.comboNumstop = new System.Windows.Forms.ComboBox();
      this.lblParity = new System.Windows.Forms.Label();
      this.comboParity = new System.Windows.Forms.ComboBox();
      this.lblCompress = new System.Windows.Forms.Label();
      this.comboCompress = new System.Windows.Forms.ComboBox();
      this.gridTel = new System.Windows.Forms.DataGridView();
      this.colTel = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lblNegotiation = new System.Windows.Forms.Label();
      this.gridFile = new System.Windows.Forms.DataGridView();
      this.colFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lblError = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.gridTel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridFile)).BeginInit();
      this.SuspendLayout();
      // 
      // lblHighbps
      // 
      resources.ApplyResources(this.lblHighbps, "lblHighbps");
      this.lblHighbps.Name = "lblHighbps";
      // 
      // txtHighbps
      // 
      resources.ApplyResources(this.txtHighbps, "txtHighbps");
      this.txtHighbps.AcceptsReturn = true;
      this.txtHighbps.Name = "txtHighbps";
      // 
      // lblLowbps
      // 
      resources.ApplyResources(this.lblLowbps, "lblLowbps");
      this.lblLowbps.Name = "lblLowbps";
      // 
      // txtLowbps
      // 
      resources.ApplyResources(this.txtLowbps, "txtLowbps");
      this.txtLowbps.AcceptsReturn = true;
      this.txtLowbps.Name = "txtLowbps";
      // 
      // lblNumdata
      // 
      resources.ApplyResources(this.lblNumdata, "lblNumdata");
      this.lblNumdata.Name = "lblNumdata";
      // 
      // comboNumdata
      // 
      resources.ApplyResources(this.comboNumdata, "comboNumdata");
      this.comboNumdata.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboNumdata.Items.AddRange(new object[] {
            resources.GetString("comboNumdata.Items"),
            resources.GetString("comboNumdata.Items1")});
      this.comboNumdata.Name = "comboNumdata";
      // 
      // lblNumstop
      // 
      resources.ApplyResources(this.lblNumstop, "lblNumstop");
      this.lblNumstop.Name = "lblNumstop";
      // 
      // comboNumstop
      // 
      resources.ApplyResources(this.comboNumstop, "comboNumstop");
      this.comboNumstop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboNumstop.Items.AddRange(new object[] {
            resources.GetString("comboNumstop.Items"),
            resources.GetString("comboNumstop.Items1")});
      this.comboNumstop.Name = "comboNumstop";
      // 
      // lblParity
      // 
      resources.ApplyResources(this.lblParity, "lblParity");
      this.lblParity.Name = "lblParity";
      // 
      // comboParity
      // 
      resources.ApplyResources(this.comboParity, "comboParity");
      this.comboParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboParity.Items.AddRange(new object[] {
            resources.GetString("comboParity.Items"),
            resources.GetString("comboParity.Items1"),
            resources.GetString("comboParity.Items2"),
            resources.GetString("comboParity.Items3"),
            resources.GetString("comboParity.Items4")});
      this.comboParity.Name = "comboParity";
      // 
      // lblCompress
      // 
      resources.ApplyResources(this.lblCompress, "lblCompress");
      this.lblCompress.Name = "lblCompress";
      // 
      // comboCompress
      // 
      resources.ApplyResources(this.comboCompress, "comboCompress");
      this.comboCompress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboCompress.Items.AddRange(new object[] {
            resources.GetString("comboCompress.Items"),
            resources.GetString("comboCompress.Items1"),
            resources.GetString("comboCompress.Items2"),
            resources.GetString("comboCompress.Items3")});
      this.comboCompress.Name = "comboCompress";
      // 
      // gridTel
      // 
      resources.ApplyResources(this.gridTel, "gridTel");
      this.gridTel.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTel});
      this.gridTel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.gridTel.Name = "gridTel";
      // 
      // colTel
      // 
      this.colTel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.colTel, "colTel");
      this.colTel.Name = "colTel";
      // 
      // lblNegotiation
      // 
      resources.ApplyResources(this.lblNegotiation, "lblNegotiation");
      this.lblNegotiation.Name = "lblNegotiation";
      // 
      // gridFile
      // 
      resources.ApplyResources(this.gridFile, "gridFile");
      this.gridFile.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.gridFile.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFile});
      this.gridFile.Name = "gridFile";
      // 
      // colFile
      // 
      this.colFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.colFile, "colFile");
      this.colFile.Name = "colFile";
      // 
      // lblError
      // 
      resources.ApplyResources(this.lblError, "lblError");
      this.lblError.Name = "lblError";
      // 
      // DialupInstructionsPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblError);
      this.Controls.Add(this.gridFile);
      this.Controls.Add(this.lblNegotiation);
      this.Controls.Add(this.gridTel);
      this.Controls.Add(this.lblCompress);
      this.Controls.Add(this.comboCompress);
      this.Controls.Add(this.lblParity);
      this.Controls.Add(this.comboParity);
      this.Controls.Add(this.lblNumstop);
      this.Controls.Add(this.comboNumstop);
      this.Controls.Add(this.lblNumdata);
      this.Controls.Add(this.comboNumdata);
      this.Controls.Add(this.lblLowbps);
      this.Controls.Add(this.txtLowbps);
      this.Controls.Add(this.lblHighbps);
      this.Controls.Add(this.txtHighbps);
      this.Name = "DialupInstructionsPanel";
      ((System.ComponentModel.ISupportInitialize)(this.gridTel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridFile)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblHighbps;
    private System.Windows.Forms.TextBox txtHighbps;
    private System.Windows.Forms.Label lblLowbps;
    private System.Windows.Forms.TextBox txtLowbps;
    private System.Windows.Forms.Label lblNumdata;
    private System.Windows.Forms.ComboBox comboNumdata;
    private System.Windows.Forms.Label lblNumstop;
    private System.Windows.Forms.ComboBox comboNumstop;
    private System.Windows.Forms.Label lblParity;
    private System.Windows.Forms.ComboBox comboParity;
    private System.Windows.Forms.Label lblCompress;
    private System.Windows.Forms.ComboBox comboCompress;
    private System.Windows.Forms.DataGridView gridTel;
    private System.Windows.Forms.Label lblNegotiation;
    private System.Windows.Forms.DataGridViewTextBoxColumn colTel;
    private System.Windows.Forms.Label lblError;
    private System.Windows.Forms.DataGridView gridFile;
    private System.Windows.Forms.DataGridViewTextBoxColumn colFile;
  }
}
