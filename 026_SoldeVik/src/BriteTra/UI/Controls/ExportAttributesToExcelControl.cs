/*
 * Provides the output options panel for exporting attributes to Excel, where the user chooses
 * between creating a new workbook and writing to an existing file.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ObriNo.UI.Controls;

namespace BriteTra.UI.Controls
{
	internal class ExportAttributesToExcelControl : UserControl, IParamsProvider
	{
		private IContainer components;
		private RadioButton _rbtnToNewFile;
		private RadioButton _rbtnToExistingFile;
		internal SetFileName _newFileParam;
		protected SmartHelpProvider smartHelpProvider;

		public ExportAttributesToExcelControl()
		{
			_InitializeComponent();

			// Binds the file picker's Visible property to the existing-file radio button, so the
			// picker is shown only while that option is checked.
			_newFileParam.DataBindings.Add("Visible", _rbtnToExistingFile, "Checked");
		}


		[DefaultValue(true)]
		public bool NewFile
		{
			get { return _rbtnToNewFile.Checked; }
			set { _rbtnToNewFile.Checked = value; }
		}

		[DefaultValue(false)]
		public bool ExistingFile
		{
			get { return _rbtnToExistingFile.Checked; }
			set { _rbtnToExistingFile.Checked = value; }
		}


		public bool ValidateConditions()
		{
			// With the new-file option, validation always passes and the hidden file picker is
			// ignored.
			return !ExistingFile || _newFileParam.ValidateConditions();
		}

		public bool ValidateParams()
		{
			return !ExistingFile || _newFileParam.ValidateParams();
		}

		public object GetParams()
		{
			// Returns null when exporting to a new file. Otherwise it returns the file picker's
			// parameters.
			return ExistingFile ? _newFileParam.GetParams() : null;
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void _InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportAttributesToExcelControl));
			this._rbtnToNewFile = new System.Windows.Forms.RadioButton();
			this._rbtnToExistingFile = new System.Windows.Forms.RadioButton();
			this._newFileParam = new BriteTra.UI.Controls.SetFileName();
			this.smartHelpProvider = new ObriNo.UI.Controls.SmartHelpProvider();
			this.SuspendLayout();
			// 
			// _rbtnToNewFile
			// 
			resources.ApplyResources(this._rbtnToNewFile, "_rbtnToNewFile");
			this._rbtnToNewFile.AutoEllipsis = true;
			this._rbtnToNewFile.Checked = true;
			this.smartHelpProvider.SetHelpString(this._rbtnToNewFile, resources.GetString("_rbtnToNewFile.HelpString"));
			this._rbtnToNewFile.Name = "_rbtnToNewFile";
			this._rbtnToNewFile.TabStop = true;
			this._rbtnToNewFile.UseVisualStyleBackColor = true;
			// 
			// _rbtnToExistingFile
			// 
			resources.ApplyResources(this._rbtnToExistingFile, "_rbtnToExistingFile");
			this._rbtnToExistingFile.AutoEllipsis = true;
			this.smartHelpProvider.SetHelpString(this._rbtnToExistingFile, resources.GetString("_rbtnToExistingFile.HelpString"));
			this._rbtnToExistingFile.Name = "_rbtnToExistingFile";
			this._rbtnToExistingFile.UseVisualStyleBackColor = true;
			// 
			// _newFileParam
			// 
			resources.ApplyResources(this._newFileParam, "_newFileParam");
			this._newFileParam.FileName = "";
			this._newFileParam.Name = "_newFileParam";
			// 
			// ExportAttributesToExcelControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._newFileParam);
			this.Controls.Add(this._rbtnToExistingFile);
			this.Controls.Add(this._rbtnToNewFile);
			this.Name = "ExportAttributesToExcelControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}

		#endregion
	}
}
