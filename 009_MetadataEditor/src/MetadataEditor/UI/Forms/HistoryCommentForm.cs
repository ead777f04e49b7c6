/*
 * Dialog that prefills the current Windows user and time, asks for a non-blank comment, and on OK
 * leaves a HistoryData.Entry holding the user, a fresh timestamp and the trimmed comment for the
 * caller to read through Entry. Entry is built only when the form loads, so it stays null until
 * the form is shown.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;
using SoldeVik.Utils.AL;
using MetadataEditor.UI.Properties;
using MetadataEditor.AL.Data;

namespace MetadataEditor.UI.Forms
{
	public class HistoryCommentForm : Form
	{
		#region Constants
		public const string _NAME = "HistoryCommentForm";
		#endregion

		#region Fields
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.TextBox txtDate;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;

		private HistoryData.Entry _entry;
		#endregion

		#region Constructors
		public HistoryCommentForm( )
		{
			InitializeComponent( );

			// Buttons
			btnOk.Enabled = false;
		}
		#endregion

		#region Properties
		public string Caption
		{
			get { return this.Text; }
			set
			{
				// A null or empty caption leaves the title unchanged; otherwise the value is
				// formatted into a resource string using the current UI culture.
				if( !string.IsNullOrEmpty( value ) )
					this.Text = string.Format( ConfigurationManager.CurrentUICulture,
						Resources.ResourceText221, value );
				return;
			}
		}

		public HistoryData.Entry Entry
		{
			get { return _entry; }
		}
		#endregion

		#region Events
		protected override void OnLoad( EventArgs e )
		{
			// Base class load
			base.OnLoad( e );
			
			// Fill user, date & entry
			UpdateActiveOkButton( );
			
			// Set Initial focus
			txtComment.Select( );
		}
		#endregion

		#region Members
		private void UpdateActiveOkButton( )
		{
			// Get User & Date
			txtDate.Text = DateTime.Now.ToString( );
			// Clearing the comment fires TextChanged, which disables OK again.
			txtComment.Text = string.Empty;

			// Falls back to the anonymous identity; the identity object is disposed once its name
			// is copied.
			using( WindowsIdentity user = WindowsIdentity.GetCurrent( ) ?? WindowsIdentity.GetAnonymous( ) )
			{
				txtUser.Text = user.Name;				
			}

			_entry = new HistoryData.Entry( );
			_entry.User = txtUser.Text;
			_entry.Date = DateTime.Now.ToString( );
			_entry.Comment = string.Empty;
		}

		private void btnOk_Click( object sender, System.EventArgs e )
		{
			// The timestamp is taken again so it reflects when OK was pressed, not when the dialog
			// opened.
			_entry.Date = DateTime.Now.ToString( );
			_entry.Comment = txtComment.Text.Trim( );
			DialogResult = DialogResult.OK;
			this.Close( );
		}

		private void txtName_TextChanged( object sender, System.EventArgs e )
		{
			// Whitespace-only comments keep OK disabled.
			btnOk.Enabled = ( txtComment.Text.Trim( ).Length > 0 );
		}

		private void btnCancel_Click( object sender, System.EventArgs e )
		{
			// Escape reaches this handler too, through CancelButton.
			DialogResult = DialogResult.Cancel;
			this.Close( );
		}
		#endregion

		#region Framework

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose( );
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent( )
		{
			var resources = new System.ComponentModel.ComponentResourceManager( typeof( HistoryCommentForm ) );
			this.btnOk = new System.Windows.Forms.Button( );
			this.txtComment = new System.Windows.Forms.TextBox( );
			this.txtDate = new System.Windows.Forms.TextBox( );
			this.txtUser = new System.Windows.Forms.TextBox( );
			this.lblUser = new System.Windows.Forms.Label( );
			this.lblDate = new System.Windows.Forms.Label( );
			this.lblComment = new System.Windows.Forms.Label( );
			this.btnCancel = new System.Windows.Forms.Button( );
			this.label1 = new System.Windows.Forms.Label( );
			this.SuspendLayout( );
			// 
			// btnOk
			// 
			resources.ApplyResources( this.btnOk, "btnOk" );
			this.btnOk.ImageKey = Resources.ResourceText175;
			this.btnOk.MaximumSize = new System.Drawing.Size( 75, 23 );
			this.btnOk.MinimumSize = new System.Drawing.Size( 75, 23 );
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// txtComment
			// 
			resources.ApplyResources( this.txtComment, "txtComment" );
			this.txtComment.Name = "txtComment";
			this.txtComment.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			// 
			// txtDate
			// 
			resources.ApplyResources( this.txtDate, "txtDate" );
			this.txtDate.Name = "txtDate";
			this.txtDate.ReadOnly = true;
			// 
			// txtUser
			// 
			resources.ApplyResources( this.txtUser, "txtUser" );
			this.txtUser.Name = "txtUser";
			this.txtUser.ReadOnly = true;
			// 
			// lblUser
			// 
			resources.ApplyResources( this.lblUser, "lblUser" );
			this.lblUser.ImageKey = Resources.ResourceText175;
			this.lblUser.Name = "lblUser";
			// 
			// lblDate
			// 
			resources.ApplyResources( this.lblDate, "lblDate" );
			this.lblDate.ImageKey = Resources.ResourceText175;
			this.lblDate.Name = "lblDate";
			// 
			// lblComment
			// 
			resources.ApplyResources( this.lblComment, "lblComment" );
			this.lblComment.ImageKey = Resources.ResourceText175;
			this.lblComment.Name = "lblComment";
			// 
			// btnCancel
			// 
			resources.ApplyResources( this.btnCancel, "btnCancel" );
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImageKey = Resources.ResourceText175;
			this.btnCancel.MaximumSize = new System.Drawing.Size( 75, 23 );
			this.btnCancel.MinimumSize = new System.Drawing.Size( 75, 23 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// label1
			// 
			resources.ApplyResources( this.label1, "label1" );
			this.label1.ImageKey = Resources.ResourceText175;
			this.label1.Name = "label1";
			// 
			// HistoryCommentForm
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOk );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.txtComment );
			this.Controls.Add( this.txtDate );
			this.Controls.Add( this.txtUser );
			this.Controls.Add( this.lblUser );
			this.Controls.Add( this.lblDate );
			this.Controls.Add( this.lblComment );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HistoryCommentForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout( false );
			this.PerformLayout( );
		}
		#endregion
	}
}
