/*
 * A borderless, topmost progress window implementing IProgessableViewer. Its properties write
 * straight to the label and progress bar on the calling thread; only the interface's Close is
 * marshalled to the UI thread. CancelClick handlers are attached directly to the Cancel button's
 * Click event. They therefore receive the button as sender and run only for button clicks, not for
 * other ways of closing. Displayed becomes true once OnLoad has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace ObriNo.UI.Controls
{
	public class ProgressForm : Form, IProgessableViewer
	{
		private bool _displayed;
		private System.ComponentModel.IContainer components;
		private Panel panel1;
		private ProgressBar _progressBar;
		private Label _progressLabel;
		private Button _cancelButton;

		#region GetSet

		public string Description
		{
			get
			{
				return _progressLabel.Text;
			}
			set
			{
				_progressLabel.Text = value;
			}
		}

		public bool Displayed
		{
			get
			{
				return _displayed;
			}
		}

		public string Caption
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}

		public int ProgressValue 
		{ 
			get
			{
				return _progressBar.Value; 
			}
			set 
			{
				_progressBar.Value = value;
			}
		}

		public int ProgressMinimum 
		{
			get
			{
				return _progressBar.Minimum;
			}
			set 
			{ 
				_progressBar.Minimum = value;
			}
		}

		public int ProgressMaximum 
		{
			get
			{
				return _progressBar.Maximum;
			}
			set 
			{
				_progressBar.Maximum = value;
			}
		}

		public ProgressBarStyle ProgressStyle 
		{
			get
			{
				return _progressBar.Style;
			}
			set
			{
				_progressBar.Style = value;
			}
		}

		#endregion GetSet

		public ProgressForm()
		{
			InitializeComponent();			
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			_displayed = true;
		}

		public event EventHandler CancelClick
		{
			add
			{
				_cancelButton.Click += value;
			}
			remove
			{
				_cancelButton.Click -= value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this._cancelButton = new System.Windows.Forms.Button();
			this._progressBar = new System.Windows.Forms.ProgressBar();
			this._progressLabel = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this._cancelButton);
			this.panel1.Controls.Add(this._progressBar);
			this.panel1.Controls.Add(this._progressLabel);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _progressBar
			// 
			resources.ApplyResources(this._progressBar, "_progressBar");
			this._progressBar.Cursor = System.Windows.Forms.Cursors.Default;
			this._progressBar.Name = "_progressBar";
			// 
			// _progressLabel
			// 
			resources.ApplyResources(this._progressLabel, "_progressLabel");
			this._progressLabel.Name = "_progressLabel";
			// 
			// ProgressForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region IProgessableViewer Members

		DialogResult IProgessableViewer.ShowDialog(IWin32Window c)
		{
			// The explicit implementation forwards to Form.ShowDialog with the given owner, so the
			// call blocks until the form closes.
			return base.ShowDialog(c);
		}

		void IProgessableViewer.Close()
		{
			// ProgessableWorker closes its viewer from the work thread.
			if (InvokeRequired)
			{
				// Invoke waits for the UI thread to finish closing before returning.
				Invoke(new MethodInvoker(base.Close));
				return;
			}
			base.Close();
		}

		#endregion
	}
}
