/*
 * Edits the zone text and the projection parameters of a state plane coordinate system metadata
 * record. Four radio buttons choose the projection, and each selects one of four sub-panels that
 * hold its parameters. SetMetadata copies a record's zone and flagged projection into the
 * controls, and GetMetadata builds a new record from the zone text and the checked button's
 * sub-panel only. OnCheckedChange keeps the shown sub-panel in step with the checked button. Help
 * text and change handlers are passed down to every sub-panel, hidden ones included.
 */
using System;
using System.Windows.Forms;

using ESRI.ArcGIS.Geometry;

using Metadata.Standards.FGDC.Properties;
using MetadataEditor.AL.Data;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.EncodingTypePanels {
	public class SpcsPanel : EncodingPanelBase {
		#region Constructor
		public SpcsPanel() {
			InitializeComponent();

			// Setting this after InitializeComponent raises CheckedChanged, so OnCheckedChange
			// shows lambert_p and hides the other sub-panels at start.
			lcc_rb.Checked = true;
		}
		#endregion
		#region EncodingPanelBase methods
		public override void SetMetadata(object data) {
			// The as cast gives null for any other type, and the typed overload then returns
			// without changing anything.
			SetMetadata(data as SpcsData);
		}

		public void SetMetadata(SpcsData data) {
			if (data == null)
				return;

			spcsZone_tb.Text = data.Spcszone;

			// The flags are tested in this order and the first true one wins. If none is set, the
			// zone text still changes but the radio choice and sub-panels keep their previous
			// state.
			if (data.IsLambertc) {
				lcc_rb.Checked = true;
				lambert_p.SetMetadata(data.Lambertc);
				return;
			}
			if (data.IsTransmer) {
				transverse_rb.Checked = true;
				transver_p.SetMetadata(data.Transmer);
				return;
			}
			if (data.IsObliqueMercator) {
				obliqueMercator_rb.Checked = true;
				obliqMerc_p.SetMetadata(data.ObliqueMercator);
				return;
			}
			if (data.IsPolycon) {
				polyconic_rb.Checked = true;
				polyconic_p.SetMetadata(data.Polycon);
			}
		}

		public override object GetMetadata() {
			SpcsData result = new SpcsData();

			result.Spcszone = spcsZone_tb.Text;

			if (lcc_rb.Checked) {
				result.IsLambertc = true;
				// Explicit casts raise InvalidCastException if a sub-panel returns another type.
				result.Lambertc = (AlbersData)lambert_p.GetMetadata();
			} else if (transverse_rb.Checked) {
				result.IsTransmer = true;
				result.Transmer = (TransmerData)transver_p.GetMetadata();
			} else if (obliqueMercator_rb.Checked) {
				result.IsObliqueMercator = true;
				result.ObliqueMercator = (ObqmercData)obliqMerc_p.GetMetadata();
			} else if (polyconic_rb.Checked) {
				result.IsPolycon = true;
				result.Polycon = (AzimequiData)polyconic_p.GetMetadata();
			}
			return result;
		}

		public override void InitHelpProvider(HelpProvider helper) {
			if (helper == null) {
				// The check comes first, so no help text is registered for a null helper.
				throw new ArgumentNullException(nameof(helper));
			}
			Gui.InitHelpText(helper, spcsZone_lbl, spcsZone_tb, Resources.LocalizedText512);

			lambert_p.InitHelpProvider(helper);
			transver_p.InitHelpProvider(helper);
			obliqMerc_p.InitHelpProvider(helper);
			polyconic_p.InitHelpProvider(helper);
		}

		public override void SubscribeToChangeData(EventHandler handler) {
			spcsZone_tb.TextChanged += handler;

			// Each call adds the handler again. Calling this twice makes every edit raise it
			// twice.
			lambert_p.SubscribeToChangeData(handler);
			transver_p.SubscribeToChangeData(handler);
			obliqMerc_p.SubscribeToChangeData(handler);
			polyconic_p.SubscribeToChangeData(handler);
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// Each button change raises this for the button losing its check and again for the one
		/// gaining it. Each call rebuilds visibility from the current checks, so one sub-panel ends
		/// up visible.
		/// </summary>
		private void OnCheckedChange(object sender, EventArgs e) {
			if (lcc_rb.Checked) {
				lambert_p.Visible = true;
				transver_p.Visible = false;
				obliqMerc_p.Visible = false;
				polyconic_p.Visible = false;
			} else if (transverse_rb.Checked) {
				lambert_p.Visible = false;
				transver_p.Visible = true;
				obliqMerc_p.Visible = false;
				polyconic_p.Visible = false;
			} else if (obliqueMercator_rb.Checked) {
				lambert_p.Visible = false;
				transver_p.Visible = false;
				obliqMerc_p.Visible = true;
				polyconic_p.Visible = false;
			} else if (polyconic_rb.Checked) {
				lambert_p.Visible = false;
				transver_p.Visible = false;
				obliqMerc_p.Visible = false;

				polyconic_p.Visible = true;
			}
		}
		#endregion
		protected override void Dispose(bool disposing) {
			// Only the designer's component container is disposed here. Child controls are left to
			// the base class.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpcsPanel));
			this.transverse_rb = new System.Windows.Forms.RadioButton();
			this.lcc_rb = new System.Windows.Forms.RadioButton();
			this.spcsZone_tb = new System.Windows.Forms.TextBox();
			this.spcsZone_lbl = new System.Windows.Forms.Label();
			this.obliqueMercator_rb = new System.Windows.Forms.RadioButton();
			this.polyconic_rb = new System.Windows.Forms.RadioButton();
			this.lambert_p = new MetadataEditor.UI.Panels.EncodingTypePanels.AlbersConicalEqualAreaPanel();
			this.transver_p = new MetadataEditor.UI.Panels.EncodingTypePanels.TransmerPanel();
			this.obliqMerc_p = new MetadataEditor.UI.Panels.EncodingTypePanels.ObqmercPanel();
			this.polyconic_p = new MetadataEditor.UI.Panels.EncodingTypePanels.AzimuthalEquidistantPanel();
			this.SuspendLayout();
			// 
			// transverse_rb
			// 
			resources.ApplyResources(this.transverse_rb, "spcs_rb");
			this.transverse_rb.Name = "spcs_rb";
			this.transverse_rb.UseVisualStyleBackColor = true;
			this.transverse_rb.CheckedChanged += new System.EventHandler(this.OnCheckedChange);
			// 
			// lcc_rb
			// 
			resources.ApplyResources(this.lcc_rb, "spcs_rs2");
			this.lcc_rb.Name = "spcs_rs2";
			this.lcc_rb.UseVisualStyleBackColor = true;
			this.lcc_rb.CheckedChanged += new System.EventHandler(this.OnCheckedChange);
			// 
			// spcsZone_tb
			// 
			resources.ApplyResources(this.spcsZone_tb, "spcsZone_tb");
			this.spcsZone_tb.Name = "spcsZone_tb";
			// 
			// spcsZone_lbl
			// 
			resources.ApplyResources(this.spcsZone_lbl, "spcsZone_lbl");
			this.spcsZone_lbl.Name = "spcsZone_lbl";
			// 
			// obliqueMercator_rb
			// 
			resources.ApplyResources(this.obliqueMercator_rb, "obliqueMercator_rb");
			this.obliqueMercator_rb.Name = "obliqueMercator_rb";
			this.obliqueMercator_rb.UseVisualStyleBackColor = true;
			this.obliqueMercator_rb.CheckedChanged += new System.EventHandler(this.OnCheckedChange);
			// 
			// polyconic_rb
			// 
			resources.ApplyResources(this.polyconic_rb, "polyconic_rb");
			this.polyconic_rb.Name = "polyconic_rb";
			this.polyconic_rb.UseVisualStyleBackColor = true;
			this.polyconic_rb.CheckedChanged += new System.EventHandler(this.OnCheckedChange);
			// 
			// lambert_p
			// 
			resources.ApplyResources(this.lambert_p, "lambert_p");
			this.lambert_p.Name = "lambert_p";
			// 
			// transver_p
			// 
			resources.ApplyResources(this.transver_p, "transver_p");
			this.transver_p.Name = "transver_p";
			// 
			// obliqMerc_p
			// 
			resources.ApplyResources(this.obliqMerc_p, "obliqMerc_p");
			this.obliqMerc_p.Name = "obliqMerc_p";
			// 
			// polyconic_p
			// 
			resources.ApplyResources(this.polyconic_p, "polyconic_p");
			this.polyconic_p.Name = "polyconic_p";
			// 
			// SpcsPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.polyconic_p);
			this.Controls.Add(this.obliqMerc_p);
			this.Controls.Add(this.polyconic_rb);
			this.Controls.Add(this.obliqueMercator_rb);
			this.Controls.Add(this.transverse_rb);
			this.Controls.Add(this.lcc_rb);
			this.Controls.Add(this.spcsZone_tb);
			this.Controls.Add(this.spcsZone_lbl);
			this.Controls.Add(this.lambert_p);
			this.Controls.Add(this.transver_p);
			this.Name = "SpcsPanel";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private RadioButton transverse_rb;
		private RadioButton lcc_rb;
		private TextBox spcsZone_tb;
		private Label spcsZone_lbl;
		private RadioButton obliqueMercator_rb;
		private RadioButton polyconic_rb;
		private AlbersConicalEqualAreaPanel lambert_p;
		private TransmerPanel transver_p;
		private ObqmercPanel obliqMerc_p;
		private AzimuthalEquidistantPanel polyconic_p;
	}
}
