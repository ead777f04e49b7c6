namespace MetadataEditor.UI.Panels
{
	public partial class DescriptPanel
	{
		private global::System.ComponentModel.IContainer components;

		private global::System.Windows.Forms.Label label_Abstract;

		private global::System.Windows.Forms.TextBox textBox_Abstract;

		private global::System.Windows.Forms.TextBox textBox_Purpose;

		private global::System.Windows.Forms.Label label2;

		private global::System.Windows.Forms.Label label3;

		private global::System.Windows.Forms.Label label4;

		private global::System.Windows.Forms.ComboBox comboBox_Language;

		private global::System.Windows.Forms.TextBox textBox_Supinf;

		private global::System.Windows.Forms.ErrorProvider errorProvider;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(DescriptPanel));
			this.label_Abstract = new global::System.Windows.Forms.Label();
			this.textBox_Abstract = new global::System.Windows.Forms.TextBox();
			this.textBox_Purpose = new global::System.Windows.Forms.TextBox();
			this.label2 = new global::System.Windows.Forms.Label();
			this.label3 = new global::System.Windows.Forms.Label();
			this.label4 = new global::System.Windows.Forms.Label();
			this.comboBox_Language = new global::System.Windows.Forms.ComboBox();
			this.textBox_Supinf = new global::System.Windows.Forms.TextBox();
			this.errorProvider = new global::System.Windows.Forms.ErrorProvider(this.components);
			((global::System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// label_Abstract
			// 
			resources.ApplyResources(this.label_Abstract, "label_Abstract");
			this.label_Abstract.Name = "label_Abstract";
			// 
			// textBox_Abstract
			// 
			resources.ApplyResources(this.textBox_Abstract, "textBox_Abstract");
			this.errorProvider.SetIconAlignment(this.textBox_Abstract, ((global::System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_Abstract.IconAlignment"))));
			this.textBox_Abstract.Name = "textBox_Abstract";
			this.textBox_Abstract.Validating += new global::System.ComponentModel.CancelEventHandler(this.ValidatingEmptyString);
			// 
			// textBox_Purpose
			// 
			resources.ApplyResources(this.textBox_Purpose, "textBox_Purpose");
			this.errorProvider.SetIconAlignment(this.textBox_Purpose, ((global::System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox_Purpose.IconAlignment"))));
			this.textBox_Purpose.Name = "textBox_Purpose";
			this.textBox_Purpose.Validating += new global::System.ComponentModel.CancelEventHandler(this.ValidatingEmptyString);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// comboBox_Language
			// 
			resources.ApplyResources(this.comboBox_Language, "comboBox_Language");
			this.comboBox_Language.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_Language.FormattingEnabled = true;
			this.errorProvider.SetIconAlignment(this.comboBox_Language, ((global::System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBox_Language.IconAlignment"))));
			this.comboBox_Language.Name = "comboBox_Language";
			this.comboBox_Language.Sorted = true;
			this.comboBox_Language.Validating += new global::System.ComponentModel.CancelEventHandler(this.ValidatingEmptyString);
			// 
			// textBox_Supinf
			// 
			resources.ApplyResources(this.textBox_Supinf, "textBox_Supinf");
			this.textBox_Supinf.Name = "textBox_Supinf";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// DescriptPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBox_Supinf);
			this.Controls.Add(this.comboBox_Language);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBox_Purpose);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox_Abstract);
			this.Controls.Add(this.label_Abstract);
			this.Name = "DescriptPanel";
			((global::System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
