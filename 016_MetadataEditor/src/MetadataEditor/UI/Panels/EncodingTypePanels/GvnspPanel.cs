/*
 * Shows five string properties of a GvnspData object in text boxes, including a Heightpt box, and
 * reads them back. SetMetadata fills each box, GetMetadata builds a new GvnspData from the box
 * texts, and SubscribeToChangeData hooks one handler to the TextChanged event of all five boxes.
 * InitializeComponent runs in the constructor and creates the boxes that every other method relies
 * on.
 */
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaVan;
using _path_to_resource = Metadata.Standards.FGDC.Properties.Resources;
namespace MetadataEditor.UI.Panels.EncodingTypePanels {
	public class GvnspPanel : EncodingPanelBase {
		private IContainer components;
		private Label lblHeightpt;
		private TextBox txtHeightpt;
		private TextBox txtLongpc;
		private Label lblLongpc;
		private TextBox txtLatprjc;
		private Label lblLatprjc;
		private TextBox txtFeast;
		private Label lblFeast;
		private TextBox txtFnorth;
		private Label lblFnorth;
		public GvnspPanel() {
			InitializeComponent();
		}
		public override void SetMetadata(object data) {
			SetMetadata(data as GvnspData);
		}
		public void SetMetadata(GvnspData data) {
			// A null argument, including one produced by a failed as cast in the object overload,
			// returns without touching any box.
			if (data == null) {
				return;
			}
			txtFeast.Text = data.Feast;
			txtFnorth.Text = data.Fnorth;
			txtHeightpt.Text = data.Heightpt;
			txtLatprjc.Text = data.LatitudeOfProjectionCenter;
			txtLongpc.Text = data.Longpc;
		}
		/// <summary>
		/// Texts are copied unchanged, with no parsing or validation, so malformed input passes
		/// straight through to the returned object.
		/// </summary>
		public override object GetMetadata() {
			GvnspData result = default(GvnspData);
			GvnspData gvnspData = result = new GvnspData();
			TextBox textBox = txtFeast;
			gvnspData.Feast = textBox.Text;
			TextBox textBox5 = txtFnorth;
			gvnspData.Fnorth = textBox5.Text;
			TextBox textBox2 = txtHeightpt;
			gvnspData.Heightpt = textBox2.Text;
			TextBox textBox4 = txtLatprjc;
			gvnspData.LatitudeOfProjectionCenter = textBox4.Text;
			TextBox textBox3 = txtLongpc;
			gvnspData.Longpc = textBox3.Text;
			return result;
		}
		public override void InitHelpProvider(HelpProvider helper) {
			// The helper is checked before any label and box pair is registered, so a null helper
			// fails without partial setup.
			if (helper == null) {
				throw new ArgumentNullException(StringLookup.bkk("", 59098));
			}
			Gui.InitHelpText(helper, lblHeightpt, (Control)txtHeightpt, _path_to_resource.LocalizedString41);
			Gui.InitHelpText(helper, lblLongpc, (Control)txtLongpc, _path_to_resource.LocalizedString42);
			Gui.InitHelpText(helper, lblLatprjc, (Control)txtLatprjc, _path_to_resource.LocalizedString43);
			Gui.InitHelpText(helper, lblFeast, (Control)txtFeast, _path_to_resource.LocalizedText51);
			Gui.InitHelpText(helper, lblFnorth, (Control)txtFnorth, _path_to_resource.LocalizedText52);
		}
		public override void SubscribeToChangeData(EventHandler handler) {
			TextBox textBox = txtFeast;
			textBox.TextChanged += handler;
			txtFnorth.TextChanged += handler;
			TextBox textBox3 = txtLatprjc;
			textBox3.TextChanged += handler;
			TextBox textBox2 = txtLongpc;
			textBox2.TextChanged += handler;
			txtHeightpt.TextChanged += handler;
		}
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// ApplyResources looks up each control's layout and text by the name string it is given,
		/// so renaming a control means renaming its resource keys too.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GvnspPanel));
			this.lblHeightpt = new System.Windows.Forms.Label();
			this.txtHeightpt = new System.Windows.Forms.TextBox();
			this.txtLongpc = new System.Windows.Forms.TextBox();
			this.lblLongpc = new System.Windows.Forms.Label();
			this.txtLatprjc = new System.Windows.Forms.TextBox();
			this.lblLatprjc = new System.Windows.Forms.Label();
			this.txtFeast = new System.Windows.Forms.TextBox();
			this.lblFeast = new System.Windows.Forms.Label();
			this.txtFnorth = new System.Windows.Forms.TextBox();
			this.lblFnorth = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblHeightpt
			// 
			resources.ApplyResources(this.lblHeightpt, "lblHeightpt");
			this.lblHeightpt.Name = "lblHeightpt";
			// 
			// txtHeightpt
			// 
			resources.ApplyResources(this.txtHeightpt, "txtHeightpt");
			this.txtHeightpt.Name = "txtHeightpt";
			// 
			// txtLongpc
			// 
			resources.ApplyResources(this.txtLongpc, "txtLongpc");
			this.txtLongpc.Name = "txtLongpc";
			// 
			// lblLongpc
			// 
			resources.ApplyResources(this.lblLongpc, "lblLongpc");
			this.lblLongpc.Name = "lblLongpc";
			// 
			// txtLatprjc
			// 
			resources.ApplyResources(this.txtLatprjc, "txtLatprjc");
			this.txtLatprjc.Name = "txtLatprjc";
			// 
			// lblLatprjc
			// 
			resources.ApplyResources(this.lblLatprjc, "lblLatprjc");
			this.lblLatprjc.Name = "lblLatprjc";
			// 
			// txtFeast
			// 
			resources.ApplyResources(this.txtFeast, "txtFeast");
			this.txtFeast.Name = "txtFeast";
			// 
			// lblFeast
			// 
			resources.ApplyResources(this.lblFeast, "lblFeast");
			this.lblFeast.Name = "lblFeast";
			// 
			// txtFnorth
			// 
			resources.ApplyResources(this.txtFnorth, "txtFnorth");
			this.txtFnorth.Name = "txtFnorth";
			// 
			// lblFnorth
			// 
			resources.ApplyResources(this.lblFnorth, "lblFnorth");
			this.lblFnorth.Name = "lblFnorth";
			// 
			// GvnspPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtFnorth);
			this.Controls.Add(this.lblFnorth);
			this.Controls.Add(this.txtFeast);
			this.Controls.Add(this.lblFeast);
			this.Controls.Add(this.txtLatprjc);
			this.Controls.Add(this.lblLatprjc);
			this.Controls.Add(this.txtLongpc);
			this.Controls.Add(this.lblLongpc);
			this.Controls.Add(this.txtHeightpt);
			this.Controls.Add(this.lblHeightpt);
			this.Name = "GvnspPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
