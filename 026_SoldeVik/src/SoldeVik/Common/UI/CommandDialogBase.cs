/*
 * Base Windows Forms dialog that supplies Help, OK and Cancel buttons and records usage
 * statistics. Derived dialogs override OkClick or CancelClick to keep the dialog open through
 * CancelEventArgs. They override the virtual statistics properties to choose which counters are
 * kept under StatisticsName. When the dialog is first shown it stops the open-time tracking and
 * counts an open. A user close without OK is flagged, and the Help button shows the HelpId topic
 * and counts a help use. After a user close, a modeless dialog brings its owner window to the
 * foreground.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace SoldeVik.Common.UI
{
	public class CommandDialogBase : Form
	{
		#region Fields

		/// <summary>
		/// Index given to GetWindowLong to read the window's owner handle (GWL_HWNDPARENT in
		/// Win32).
		/// </summary>
		private const Int32 GwlHwndParent = -8;

		private readonly String statisticsName;
		private IContainer components;
		/// <summary>
		/// Each statistic defaults to a fixed property. Overriding the matching virtual property to
		/// return null turns that statistic off.
		/// </summary>
		private readonly StatisticsPropertyType? openTimeStatisticsProperty = StatisticsPropertyType.OpenTime;
		private readonly StatisticsPropertyType? openStatisticsProperty = StatisticsPropertyType.Open;
		private readonly StatisticsPropertyType? dialogClosedByUserStatisticsProperty = StatisticsPropertyType.DialogClosedByUser;
		private readonly StatisticsPropertyType? helpGeneralStatisticsProperty = StatisticsPropertyType.HelpGeneral;

		#endregion

		#region Controls

		protected SmartHelpProvider _helpProvider;
		protected Button _helpButton;
		protected Button _okButton;
		protected Button _cancelButton;

		#endregion

		#region Constructors

		public CommandDialogBase()
		{
			InitializeComponent();
		}

		#endregion

		#region Propriedades

		protected virtual String StatisticsName => statisticsName;

		protected virtual StatisticsPropertyType? OpenTimeStatisticsProperty => openTimeStatisticsProperty;

		protected virtual StatisticsPropertyType? OpenStatisticsProperty => openStatisticsProperty;

		protected virtual StatisticsPropertyType? DialogClosedByUserStatisticsProperty => dialogClosedByUserStatisticsProperty;

		protected virtual StatisticsPropertyType? HelpGeneralStatisticsProperty => helpGeneralStatisticsProperty;

		public SmartHelpProvider HelpProvider => _helpProvider;

		/// <summary>
		/// Identificador da página de ajuda no arquivo de ajuda associado a este elemento
		/// </summary>
		public virtual Int32 HelpId => 0;

		#endregion

		#region Métodos de Eventos do Controle

		protected override void OnLoad(EventArgs e)
		{
			// Only resizable border styles get a visible size grip. Other styles keep the form's
			// default grip setting.
			if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
				SizeGripStyle = SizeGripStyle.Show;

			base.OnLoad(e);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			var name = StatisticsName;
			// A blank name skips all statistics, so only dialogs that return a non-blank
			// StatisticsName record anything.
			if (String.IsNullOrWhiteSpace(name))
				return;

			var openTimeProperty = OpenTimeStatisticsProperty;
			if (openTimeProperty.HasValue)
				StatisticsRegistry.StopTracking(name, openTimeProperty.Value);

			var openProperty = OpenStatisticsProperty;
			if (openProperty.HasValue)
				StatisticsRegistry.IncrementValue(name, openProperty.Value, 1);
		}

		#endregion

		#region Métodos Heranças

		protected virtual void OnHelpExecuted()
		{
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// Closes with any other reason, such as an owner or application shutdown, record
			// nothing and skip activating the owner.
			if (e.CloseReason != CloseReason.UserClosing)
				return;

			// Any result other than OK, such as Cancel from the Cancel button or None from the
			// caption close box, is recorded as closed by the user.
			if (DialogResult != DialogResult.OK)
			{
				var name = StatisticsName;
				if (!String.IsNullOrWhiteSpace(name))
				{
					var closedProperty = DialogClosedByUserStatisticsProperty;
					if (closedProperty.HasValue)
						StatisticsRegistry.SetValue(name, closedProperty.Value, true);
				}
			}

			// Only modeless dialogs that still have a window handle go on to activate their owner.
			if (Modal || !IsHandleCreated)
				return;

			try
			{
				// Failures while reading or activating the owner are logged rather than thrown, so
				// closing the dialog never fails because of them.
				IntPtr ownerHandle = NativeMethods.GetWindowLong(Handle, GwlHwndParent);
				if (ownerHandle != IntPtr.Zero)
					NativeMethods.SetForegroundWindow(new HandleRef(null, ownerHandle));
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Failed to activate the owner window of '{0}'.", new Object[] { Text });
			}
		}

		#endregion

		#region Eventos a sobrecarregar no CommandDialodBase

		public virtual void OkClick(CancelEventArgs args)
		{
		}

		public virtual void CancelClick(CancelEventArgs args)
		{
		}

		#endregion

		#region Métodos dos Eventos

		private void _helpButton_Click(
			Object sender,
			EventArgs e)
		{
			// The help topic always opens; only the counter depends on StatisticsName and
			// HelpGeneralStatisticsProperty.
			HelpService.Instance.ShowHelpTopicById(this, HelpId);

			var name = StatisticsName;
			if (String.IsNullOrWhiteSpace(name))
				return;

			var helpProperty = HelpGeneralStatisticsProperty;
			if (helpProperty.HasValue)
				StatisticsRegistry.IncrementValue(name, helpProperty.Value, 1);
		}

		private void OkButtonClick(
			Object sender,
			EventArgs e)
		{
			// A derived OkClick can set Cancel to keep the dialog open. Otherwise the result
			// becomes OK and the form closes.
			var args = new CancelEventArgs();
			OkClick(args);
			if (args.Cancel)
				return;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void _cancelButton_Click(
			Object sender,
			EventArgs e)
		{
			var args = new CancelEventArgs();
			// This mirrors the OK path: if CancelClick sets Cancel, the dialog stays open with its
			// current result.
			CancelClick(args);
			if (args.Cancel)
				return;
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#endregion

		#region Dispose

		protected override void Dispose(
			Boolean disposing)
		{
			// The designer container is disposed only on an explicit dispose, not from a
			// finalizer.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		/// <summary>
		/// Layout and text for each button and for the form come from the form's resource file. The
		/// Cancel button also carries DialogResult.Cancel, and HelpButton shows the caption help
		/// button.
		/// </summary>
		private void InitializeComponent()
		{
			var componentResourceManager = new ComponentResourceManager(typeof(CommandDialogBase));
			_helpButton = new Button();
			_okButton = new Button();
			_cancelButton = new Button();
			_helpProvider = new SmartHelpProvider();
			SuspendLayout();
			componentResourceManager.ApplyResources(_helpButton, "_helpButton");
			_helpButton.Name = "_helpButton";
			_helpButton.UseVisualStyleBackColor = true;
			_helpButton.Click += _helpButton_Click;
			componentResourceManager.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += OkButtonClick;
			componentResourceManager.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.DialogResult = DialogResult.Cancel;
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			_cancelButton.Click += _cancelButton_Click;
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_helpButton);
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			HelpButton = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "$this";
			ShowIcon = false;
			ResumeLayout(false);
		}

		#endregion
	}
}
