/*
 * A modal WinForms dialog that shows one operation's progress through the IProgessableViewer
 * interface, so a worker thread can drive it. Every setter uses a synchronous Invoke to move to
 * the UI thread when it is called from another thread. Closing the form by any path other than
 * IProgessableViewer.Close raises CancelClick, because _operationComplete is set only there.
 * Displayed turns true once the form has loaded, which lets a caller wait before closing it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObriNo.UI.Controls.Properties;
using Microsoft.WindowsAPI.CodePack;
using Windows7ProgressBar = ObriNo.UI.Controls.Windows7ProgressBar;

namespace SoldeVik.IxdaVan.UI.WinFormsControls.Dialogs
{
	/// <summary>
	/// Dialog that shows progress of a single operation.
	/// </summary>
	public class SingleProgressDialog : Form, IProgessableViewer
	{
		#region -----[ Private Members ]-----
		/// <summary>
		/// Set in OnLoad, so callers can poll it and avoid closing the form before ShowDialog has
		/// shown it.
		/// </summary>
		private bool _displayed;
		/// <summary>
		/// True once the operation itself asked to close; it suppresses CancelClick in
		/// OnFormClosing.
		/// </summary>
		private bool _operationComplete;
		#endregion

		#region -----[ Designer Members ]-----
		private IContainer components;
		private Button _cancelButton;
		private Windows7ProgressBar _progressBar;
		private PictureBox _pictureBox;
		private Label _descriptionLabel;
		#endregion

		#region -----[ Constructor ]-----
		public SingleProgressDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region -----[ Public properties ]-----
		public bool Displayed { get { return _displayed; } }

		public string Caption
		{
			get { return Text; }
			set
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(() => Text = value));
					return;
				}
				Text = value;
			}
		}

		public string Description
		{
			get { return _descriptionLabel.Text; }
			set
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(() => _descriptionLabel.Text = value));
					return;
				}
				_descriptionLabel.Text = value;
			}
		}

		public int ProgressValue
		{
			get { return _progressBar.Value; }
			set
			{
				if (InvokeRequired)
				{
					// Re-enters this setter on the UI thread, where InvokeRequired is false and
					// the bar is updated directly.
					Invoke(new MethodInvoker(() => ProgressValue = value));
					return;
				}
				_progressBar.Value = value;
			}
		}

		public int ProgressMinimum
		{
			get { return _progressBar.Minimum; }
			set
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(() => ProgressMinimum = value));
					return;
				}
				_progressBar.Minimum = value;
			}
		}

		public int ProgressMaximum
		{
			get { return _progressBar.Maximum; }
			set
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(() => ProgressMaximum = value));
					return;
				}
				_progressBar.Maximum = value;
			}
		}

		public ProgressBarStyle ProgressStyle
		{
			get { return _progressBar.Style; }
			set
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(() => ProgressStyle = value));
					return;
				}
				_progressBar.Style = value;
			}
		}
		#endregion

		#region -----[ Events ]-----
		private event EventHandler _cancelClick;

		public event EventHandler CancelClick
		{
			add
			{
				// Removing every copy of the handler before adding it means a handler is
				// registered at most once, however many times it subscribes.
				_cancelClick = (EventHandler)EventHandler.RemoveAll(_cancelClick, value);
				_cancelClick = (EventHandler)EventHandler.Combine(_cancelClick, value);
			}
			remove { _cancelClick = (EventHandler)EventHandler.RemoveAll(_cancelClick, value); }
		}
		#endregion

		#region -----[ Overrides to standard Form methods ]-----
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_displayed = true;
		}

		void IProgessableViewer.Close()
		{
			// Must be set before Close so that OnFormClosing treats this close as completion
			// rather than a cancel.
			_operationComplete = true;

			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(Close));
				return;
			}
			Close();
		}
		#endregion

		#region -----[ On events methods ]-----
		protected void OnCancelClick(EventArgs e)
		{
			if (_cancelClick != null) _cancelClick(this, e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The cancel button, the title-bar close button and any other close while the work
			// runs all pass here and report a cancel. The close still goes ahead, since e.Cancel
			// is not set.
			if (!_operationComplete)
				OnCancelClick(e);
			base.OnFormClosing(e);
		}
		#endregion

		#region -----[ Controls events ]-----
		private void CancelButton_Click(object sender, EventArgs e)
		{
			// Closes rather than raising CancelClick directly; OnFormClosing raises it.
			Close();
		}
		#endregion

		#region -----[ IProgessableViewer.ShowDialog Implementation ]-----
		DialogResult IProgessableViewer.ShowDialog(IWin32Window owner)
		{
			return ShowDialog(owner);
		}
		#endregion

		#region -----[ Clean-up methods ]-----
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region -----[ Designer generated code ]-----
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SingleProgressDialog));
			components = new Container();
			_cancelButton = new Button();
			_progressBar = new Windows7ProgressBar();
			_pictureBox = new PictureBox();
			_descriptionLabel = new Label();
			((ISupportInitialize)_pictureBox).BeginInit();
			SuspendLayout();
			//
			// _cancelButton
			//
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			_cancelButton.Click += CancelButton_Click;
			//
			// _progressBar
			//
			resources.ApplyResources(_progressBar, "_progressBar");
			_progressBar.ContainerControl = this;
			_progressBar.Name = "_progressBar";
			_progressBar.ShowInTaskbar = true;
			//
			// _pictureBox
			//
			resources.ApplyResources(_pictureBox, "_pictureBox");
			_pictureBox.BackColor = SystemColors.Control;
			_pictureBox.Name = "_pictureBox";
			_pictureBox.TabStop = false;
			//
			// _descriptionLabel
			//
			resources.ApplyResources(_descriptionLabel, "_descriptionLabel");
			_descriptionLabel.Name = "_descriptionLabel";
			//
			// SingleProgressDialog
			//
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_descriptionLabel);
			Controls.Add(_pictureBox);
			Controls.Add(_progressBar);
			Controls.Add(_cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SingleProgressDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			((ISupportInitialize)_pictureBox).EndInit();
			ResumeLayout(false);
		}
		#endregion
	}
}
