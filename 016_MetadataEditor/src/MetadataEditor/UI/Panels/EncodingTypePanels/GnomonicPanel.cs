/*
 * Shows four string properties of a GnomonicData object in text boxes and reads them back.
 * SetMetadata copies each property into its box, GetMetadata builds a fresh GnomonicData from the
 * box texts, and SubscribeToChangeData attaches one handler to every box's TextChanged event so a
 * caller learns of edits. The InitializeComponent call in the constructor has to come first,
 * because every other method uses the boxes it creates.
 */
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaVan;
using _path_to_resource = Metadata.Standards.FGDC.Properties.Resources;
namespace MetadataEditor.UI.Panels.EncodingTypePanels {
	public class GnomonicPanel : EncodingPanelBase {
		private IContainer components;
		private TextBox txtLongpc;
		private Label lblLongpc;
		private TextBox txtLatprjc;
		private Label lblLatprjc;
		private TextBox txtFeast;
		private Label lblFeast;
		private TextBox txtFnorth;
		private Label lblFnorth;
		public GnomonicPanel() {
			InitializeComponent();
		}
		/// <summary>
		/// The as cast turns an object of any other type into null, which the typed overload then
		/// ignores.
		/// </summary>
		public override void SetMetadata(object data) {
			SetMetadata(data as GnomonicData);
		}
		public void SetMetadata(GnomonicData data) {
			// A null argument leaves the boxes holding their previous text instead of clearing
			// them.
			if (data == null) {
				return;
			}
			txtFeast.Text = data.Feast;
			txtFnorth.Text = data.Fnorth;
			txtLatprjc.Text = data.LatitudeOfProjectionCenter;
			txtLongpc.Text = data.Longpc;
		}
		/// <summary>
		/// Each call returns a new object, and an empty box yields an empty string rather than
		/// null.
		/// </summary>
		public override object GetMetadata() {
			GnomonicData result = default(GnomonicData);
			GnomonicData gnomonicData = result = new GnomonicData();
			TextBox textBox = txtFeast;
			gnomonicData.Feast = textBox.Text;
			TextBox textBox3 = txtFnorth;
			gnomonicData.Fnorth = textBox3.Text;
			TextBox textBox2 = txtLatprjc;
			gnomonicData.LatitudeOfProjectionCenter = textBox2.Text;
			TextBox textBox4 = txtLongpc;
			gnomonicData.Longpc = textBox4.Text;
			return result;
		}
		public override void InitHelpProvider(HelpProvider helper) {
			if (helper == null) {
				throw new ArgumentNullException(StringLookup.bkk("", 59098));
			}
			Gui.InitHelpText(helper, lblLongpc, (Control)txtLongpc, _path_to_resource.LocalizedString42);
			Gui.InitHelpText(helper, lblLatprjc, (Control)txtLatprjc, _path_to_resource.LocalizedString43);
			Gui.InitHelpText(helper, lblFeast, (Control)txtFeast, _path_to_resource.LocalizedText51);
			Gui.InitHelpText(helper, lblFnorth, (Control)txtFnorth, _path_to_resource.LocalizedText52);
		}
		/// <summary>
		/// Subscribing the same handler twice makes it fire twice for each edit.
		/// </summary>
		public override void SubscribeToChangeData(EventHandler handler) {
			TextBox textBox = txtFeast;
			textBox.TextChanged += handler;
			TextBox textBox3 = txtFnorth;
			textBox3.TextChanged += handler;
			TextBox textBox2 = txtLatprjc;
			textBox2.TextChanged += handler;
			TextBox textBox4 = txtLongpc;
			textBox4.TextChanged += handler;
		}
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GnomonicPanel));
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
			// GnomonicPanel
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
			this.Name = "GnomonicPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
