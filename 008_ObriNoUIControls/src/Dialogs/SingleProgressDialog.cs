/*
 * A fixed-size progress dialog whose caption, description and progress-bar settings can be written
 * from any thread. Each setter runs its assignment directly when already on the UI thread, or
 * sends it there with Invoke, which waits until it is applied. Closing the form by any route other
 * than IProgessableViewer.Close raises CancelClick, including the Cancel button and the title-bar
 * close button. This is because only that explicit Close marks the operation complete before the
 * form closes. Displayed turns true once the form has loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace ObriNo.UI.Controls.Dialogs
{
	public class SingleProgressDialog : Form, IProgessableViewer
	{
		#region Components

		private System.ComponentModel.IContainer components;
		private Button _cancelButton;
		private Windows7ProgressBar _progressBar;
		private PictureBox _pictureBox;
		private Label _descriptionLabel;

		private bool _displayed;
		private bool _operationComplete;

		private delegate void SimpleAction();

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleProgressDialog));
            this._cancelButton = new System.Windows.Forms.Button();
            this._progressBar = new ObriNo.UI.Controls.Windows7ProgressBar();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._descriptionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.ContainerControl = this;
            this._progressBar.Name = "_progressBar";
            this._progressBar.ShowInTaskbar = true;
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.BackColor = System.Drawing.SystemColors.Control;
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _descriptionLabel
            // 
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // SingleProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._descriptionLabel);
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SingleProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion Components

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
				// All setters below share this pattern: the value is captured in a delegate so
				// that the same assignment can run inline or be marshalled to the UI thread.
				SimpleAction invokeAction = delegate()
				{
					this.Text = value;
				};

				if (InvokeRequired)
				{					
					this.Invoke(invokeAction);
				}
				else
				{
					invokeAction();
				}
			}
		}

		public string Description
		{
			get
			{
				return _descriptionLabel.Text;
			}
			set
			{
				SimpleAction invokeAction = delegate()
				{
					_descriptionLabel.Text = value;
				};

				if (InvokeRequired)
				{					
					this.Invoke(invokeAction);
				}
				else
				{
					invokeAction();
				}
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
				SimpleAction invokeAction = delegate()
				{
					_progressBar.Value = value;
				};

				if (InvokeRequired)
				{					
					this.Invoke(invokeAction);
				}
				else
				{
					invokeAction();
				}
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
				SimpleAction invokeAction = delegate()
				{
					_progressBar.Minimum = value;
				};

				if (InvokeRequired)
				{					
					this.Invoke(invokeAction);
				}
				else
				{
					invokeAction();
				}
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
				SimpleAction invokeAction = delegate()
				{
					_progressBar.Maximum = value;
				};

				if (InvokeRequired)
				{					
					this.Invoke(invokeAction);
				}
				else
				{
					invokeAction();
				}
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
				SimpleAction invokeAction = delegate()
				{
					_progressBar.Style = value;
				};

				if (InvokeRequired)
				{					
					this.Invoke(invokeAction);
				}
				else
				{
					invokeAction();
				}
			}
		}

		public event EventHandler CancelClick
		{
			add
			{
				// Every existing copy of the handler is removed before it is added, so a handler
				// subscribed twice is still called only once per cancel.
				_cancelClick = (EventHandler)Delegate.RemoveAll(_cancelClick, value);
				_cancelClick += value;
			}
			remove
			{
				_cancelClick = (EventHandler)Delegate.RemoveAll(_cancelClick, value);
			}
		}

		private event EventHandler _cancelClick;

		public SingleProgressDialog()
		{
			InitializeComponent();

			_displayed = false;
			_operationComplete = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_displayed = true;
		}

		protected void OnCancelClick(EventArgs e)
		{
			EventHandler temp = _cancelClick;
			if (temp != null)
			{
				temp(this, e);
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// _operationComplete separates a requested cancel from a completed operation. The
			// closing event args are passed through to CancelClick handlers.
			if (!_operationComplete)
			{
				OnCancelClick(e);
			}
			base.OnFormClosing(e);
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			// The button only closes the form; the cancel notification itself comes from
			// OnFormClosing.
			Close();
		}

		#region IProgessableViewer Members

		DialogResult IProgessableViewer.ShowDialog(IWin32Window c)
		{
			return base.ShowDialog(c);
		}

		void IProgessableViewer.Close()
		{
			// This is set on the calling thread before the close is marshalled, so OnFormClosing
			// sees it and does not raise CancelClick.
			_operationComplete = true;				

			SimpleAction invokeAction = delegate()
			{
				base.Close();
			};

			if (InvokeRequired)
			{
				this.Invoke(invokeAction);
			}
			else
			{
				invokeAction();
			}
		}

		#endregion
	}
}
