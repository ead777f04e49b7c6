/*
 * A dialog for choosing the attributes to export: a feature layer or a standalone table from a
 * map, its fields, whether to export only selected rows, and an optional "full" export mode, plus
 * any extra parameter controls supplied by the caller. The Map setter fills both source selectors.
 * OnLoad applies the current source through SetTableProvider and then calls ReloadSourceTable.
 * Afterwards, any change of radio button or selected item calls ReloadSourceTable again, which
 * recounts rows and refreshes the field list and the full-export availability. OkClick checks the
 * source, the fields and the extra controls, and cancels the close if any of them fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using BriteTra.Executors;
using BriteTra.UI.Controls;

namespace BriteTra.UI.Dialogs
{
	/// <summary>Represents the dialog form for the UI of the Export Attributes To File tool</summary>
	internal class ExportAttributesForm : SoldeVik.Common.UI.CommandDialogBase
	{
		/// <summary>
		/// Kept only so that the getter can return it; the setter also passes it to both selectors.
		/// </summary>
		private IMap _map;

		private int _helpId;

		/// <summary>
		/// Stays null when the parameterless constructor is used, and both validation methods treat
		/// null as nothing to check.
		/// </summary>
		private readonly List<Control> _paramControls;

		private IContainer components;

		#region .ctor
		/// <summary>Initializes new instance of the class</summary>
		public ExportAttributesForm()
		{
			InitializeComponent();
			// Create data bindings
			_featureLayerSelector.DataBindings.Add(nameof(Control.Visible), _layersRadioButton, nameof(RadioButton.Checked));
			// Only the selector that matches the checked radio button is shown.
			_tableSelector.DataBindings.Add(nameof(Control.Visible), _tableRadioButton, nameof(RadioButton.Checked));

			// The field list and both source lists are limited by the executor's field-support
			// rule, so a layer or table is offered only if it has at least one exportable field.
			_fieldsSelector.FilterField = ExportAttributesToFileExecutor.IsFieldSupported;
			_featureLayerSelector.Filter = l => l.IsLayerValid() && ((IAttributeTable)l).GetFields().Any(f => ExportAttributesToFileExecutor.IsFieldSupported(f));
			_tableSelector.Filter = t => t != null && t.Valid && ((IAttributeTable)t).GetFields().Any(f => ExportAttributesToFileExecutor.IsFieldSupported(f));
		}

		/// <summary>Initializes instance of the class showing the additional dialog sections</summary>
		public ExportAttributesForm(IParamsProvider[] paramProviders) : this()
		{
			if (paramProviders == null) throw new ArgumentNullException(nameof(paramProviders));
			// An empty array is rejected as well, so _paramControls is never an empty list once it
			// is set.
			if (paramProviders.Length == 0) throw new ArgumentNullException(nameof(paramProviders));

			// Every provider must also be a Control, otherwise the cast fails here.
			_paramControls = new List<Control>(paramProviders.Cast<Control>());

			SuspendLayout();
			try
			{
				// Move the Dialog buttons and resize the window making it larger
				Height -= _controlsPanel.Height;
				// The buttons move up by the panel's designer height now and down by its grown
				// height later. For example, a 20 px panel that grows by two controls, each 30 px
				// with 6 px vertical margin, ends at 92 px, so the buttons and the form end up 72
				// px lower.
				_helpButton.Top -= _controlsPanel.Height;
				_okButton.Top -= _controlsPanel.Height;
				_cancelButton.Top -= _controlsPanel.Height;

				// Move controls on their own panel
				if (paramProviders.Any())
				{
					int width = _controlsPanel.ClientSize.Width - _controlsPanel.Padding.Horizontal;
					// Controls start 12 px plus the top padding below the panel's top and are
					// stacked downward, each one beginning below the previous control's bottom
					// margin.
					int top = 12 + _controlsPanel.Padding.Top;
					foreach (var control in paramProviders.Cast<Control>())
					{
						_controlsPanel.Controls.Add(control);
						control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
						control.Width = width - control.Margin.Horizontal;
						control.Location = new System.Drawing.Point(_controlsPanel.Padding.Left + control.Margin.Left, top + control.Margin.Top);
						top = control.Bottom + control.Margin.Bottom;
						_controlsPanel.Height += (control.Height + control.Margin.Vertical);
					}
				}

				Height += _controlsPanel.Height;
				_controlsPanel.Visible = true;
				_helpButton.Top += _controlsPanel.Height;
				_okButton.Top += _controlsPanel.Height;
				_cancelButton.Top += _controlsPanel.Height;
			}
			finally
			{
				ResumeLayout(false);
				// Layout is suspended while the panel is built, so it runs once here.
				PerformLayout();
			}
		}
		#endregion


		#region params

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IMap Map
		{
			get { return _map; }
			set
			{
				_map = value;
				// The selectors can only list layers and tables after the map has been set.
				_featureLayerSelector.Map = _map;
				_tableSelector.Map = _map;
			}
		}

		public override int HelpId => _helpId;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public IAttributeTable AttributeTable
		{
			get
			{
				// The result comes from whichever radio button is checked. It is null when neither
				// is checked, nothing is selected, or the selection is not an IAttributeTable.
				if (_layersRadioButton.Checked && _featureLayerSelector != null)
					return _featureLayerSelector.SelectedObject as IAttributeTable;

				var standaloneTable = _tableRadioButton.Checked && _tableSelector != null ? _tableSelector.SelectedObject : null;
				return standaloneTable as IAttributeTable;
			}
			set
			{
				var oldValue = AttributeTable;
				// An unchanged value skips the selector update and the row recount.
				if (oldValue == value) return;
				SetTableProvider(value);
				ReloadSourceTable();
			}
		}

		public string FeatureClassName
		{
			get
			{
				var table = AttributeTable;
				// Returns the layer or table name, or an empty string when nothing usable is
				// selected.
				if (table is IFeatureLayer l) return l.Name;
				if (table is IStandaloneTable t) return t.Name;
				return string.Empty;
			}
		}

		public bool SelectedOnly => _selectedCheckBox.Checked;

		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList<string> FieldNames => _fieldsSelector.Fields.Select(f => f.Name).ToList().AsReadOnly();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(null)]
		public IList<string> SelectedFields => _fieldsSelector.SelectedFields.Select(f => f.Name).ToList().AsReadOnly();

		[DefaultValue(false)]
		public bool FullExport
		{
			// Reads true only while the option is enabled, and the setter has no effect while it
			// is disabled, so it must be set after a source has been loaded.
			get { return _fullExportCheckbox.Enabled && _fullExportCheckbox.Checked; }
			set
			{
				if (_fullExportCheckbox.Enabled)
				{
					_fullExportCheckbox.Checked = value;
				}
			}
		}
		#endregion

		public void SetHelpId(int id)
		{
			_helpId = id;
		}

		public bool ValidateParams()
		{
			// This uses ValidateConditions on each provider, while OkClick calls each provider's
			// ValidateParams.
			return _paramControls == null || _paramControls.Cast<IParamsProvider>().All(control => control.ValidateConditions());
		}

		public override void OkClick(CancelEventArgs args)
		{
			var table = AttributeTable;
			if (table == null)
			{
				MessageBox.Show(this, Resources.Resource.ExportAttributesForm_NoSelectedAttributeTable, Resources.Resource.IxdaVanName,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				args.Cancel = true;
			}
			else
			{
				// A selected wrapper can still lack an underlying table, and that case gets the
				// same error as having no selection.
				var attributeTable = table.AttributeTable;
				if (attributeTable == null)
				{
					MessageBox.Show(this, Resources.Resource.ExportAttributesForm_NoSelectedAttributeTable, Resources.Resource.IxdaVanName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					args.Cancel = true;
				}
				else
				{
					var fieldNames = _fieldsSelector.SelectedFields;
					// The check uses the checked fields, not all listed fields.
					if (!fieldNames.Any())
					{
						MessageBox.Show(this, Resources.Resource.EmptyFieldsList_Msg, Resources.Resource.IxdaVanName,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						args.Cancel = true;
					}
					else if (_paramControls != null && _paramControls.Cast<IParamsProvider>().Any(control => !control.ValidateParams()))
						args.Cancel = true;
				}
			}
		}

		/// <summary>Does additional initialization</summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// The size grip is shown only for resizable border styles.
			if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
				SizeGripStyle = SizeGripStyle.Show;
			try
			{
				// The source passed in before the form was shown is applied now. base.OnLoad runs
				// even if this throws, so the Load event is still raised.
				SetTableProvider(AttributeTable);
				ReloadSourceTable();
			}
			finally
			{
				base.OnLoad(e);
			}
		}

		private void SetTableProvider(IAttributeTable provider)
		{
			// The handlers are detached so that setting Checked below does not call
			// ReloadSourceTable partway through; callers reload once afterwards.
			_layersRadioButton.CheckedChanged -= _selectedTableTypeCheckedChanged;
			_tableRadioButton.CheckedChanged -= _selectedTableTypeCheckedChanged;
			try
			{
				var featureRelatedTable = provider as IFeatureLayer;
				bool hasFeatrueTables = _featureLayerSelector.Count > 0;
				_featureLayerSelector.Enabled = hasFeatrueTables;
				_featureLayerSelector.Visible = hasFeatrueTables;
				if (hasFeatrueTables && featureRelatedTable != null)
				{
					_featureLayerSelector.SelectedObject = featureRelatedTable;
					_layersRadioButton.Checked = true;
					_featureLayerSelector.Enabled = true;
					_tableSelector.Enabled = false;
				}
				var standaloneTable = provider as IStandaloneTable;
				bool hasStandaloneTables = _tableSelector.Count > 0;
				_tableSelector.Visible = hasStandaloneTables;
				// Only the table radio button is disabled when the list is empty; the layer radio
				// button stays enabled.
				_tableRadioButton.Enabled = hasStandaloneTables;
				if (hasStandaloneTables && standaloneTable != null)
				{
					_tableSelector.SelectedObject = standaloneTable;
					_tableRadioButton.Checked = true;
					_featureLayerSelector.Enabled = false;
					_tableSelector.Enabled = true;
				}
				// prefer featureRelatedTable
				if (featureRelatedTable == null && standaloneTable == null)
				{
					// With no layer or table given, layer mode is chosen if any layers exist,
					// otherwise table mode.
					if (hasFeatrueTables)
						_layersRadioButton.Checked = true;
					else 
						_tableRadioButton.Checked = true;
				}
			}
			finally
			{
				_layersRadioButton.CheckedChanged += _selectedTableTypeCheckedChanged;
				_tableRadioButton.CheckedChanged += _selectedTableTypeCheckedChanged;
			}
		}

		private void UpdateTotalAndSelected(int selected, int total)
		{
			// The label wording depends on the mode: features for layers, records for tables.
			_remarksLabel.Text = _layersRadioButton.Checked ? 
				string.Format(Resources.Resource.SetSrcDataForm_FeaturesSelected, selected, total) : 
				string.Format(Resources.Resource.SetSrcDataForm_RecordsSelected, selected, total);
		}

		private void ReloadSourceTable()
		{
			var currentTable = AttributeTable;
			int selected, total;
			TableUtils.GetRowsCount(currentTable, out selected, out total);
			UpdateTotalAndSelected(selected, total);
			// The selected-only box is enabled and checked only when rows are selected; with
			// selected = 0 it is cleared and disabled.
			_selectedCheckBox.Checked = _selectedCheckBox.Enabled = selected > 0;
			_fieldsSelector.AttributeTable = currentTable;
			_fullExportCheckbox.Enabled = CheckFullExportPossiblity(currentTable);
			if (!_fullExportCheckbox.Enabled)
			{
				// Clearing it here keeps a stale checked state from surviving a switch to a table
				// that has no subtypes or domains.
				_fullExportCheckbox.Checked = false;
			}
		}

		/// <summary>
		/// Check the table for subtypes/domains and enable/disable the "full" export option accordingly
		/// </summary>
		/// <param name="provider">The attribute table to check</param>
		/// <returns> True if a subtype present or a coded value domain with codes exists; otherwise, False</returns>
		private static bool CheckFullExportPossiblity(IAttributeTable provider)
		{
			try
			{
				if (provider == null)
					return false;

				var featureClass = provider.AttributeTable;
				if (featureClass == null)
					return false;

				if (featureClass is ISubtypes subtypeTable && subtypeTable.HasSubtype)
					return true;

				// OfType skips fields with no domain and domains that are not coded-value domains;
				// a coded-value domain must have at least one code to count.
				return provider.GetFields().Select(f => f.Domain).OfType<ICodedValueDomain>().Any(d => d.CodeCount > 0);
			}
			catch (COMException e)
			{
				Logger.Error(e);
				return false;
			}
		}

		/// <summary>
		/// Raised by either selector when its selected item changes.
		/// </summary>
		private void _layerChanged(object sender, EventArgs e)
		{
			ReloadSourceTable();
		}

		private void _selectedTableTypeCheckedChanged(object sender, EventArgs e)
		{
			ReloadSourceTable();
		}

		#region IDisposable

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing); // Dialog form
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Configures the inherited help provider and buttons, plus this form's own controls, from
		/// the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportAttributesForm));
			_tableSelectorGroupBox = new System.Windows.Forms.GroupBox();
			_tableSelector = new BriteTra.UI.Controls.StandaloneTableSelector();
			_featureLayerSelector = new BriteTra.UI.Controls.FeatureLayerSelector();
			_selectedCheckBox = new System.Windows.Forms.CheckBox();
			_remarksLabel = new System.Windows.Forms.Label();
			_tableRadioButton = new System.Windows.Forms.RadioButton();
			_layersRadioButton = new System.Windows.Forms.RadioButton();
			_fieldsSelectorGroupBox = new System.Windows.Forms.GroupBox();
			_fullExportCheckbox = new System.Windows.Forms.CheckBox();
			_fieldsSelector = new SoldeVik.Common.UI.FieldsSelectorControl();
			_controlsPanel = new System.Windows.Forms.GroupBox();
			_tableSelectorGroupBox.SuspendLayout();
			_fieldsSelectorGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// _helpProvider
			// 
			resources.ApplyResources(_helpProvider, "_helpProvider");
			// 
			// _helpButton
			// 
			resources.ApplyResources(_helpButton, "_helpButton");
			_helpProvider.SetHelpKeyword(_helpButton, resources.GetString("_helpButton.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_helpButton, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator")));
			_helpProvider.SetHelpString(_helpButton, resources.GetString("_helpButton.HelpString"));
			// 
			// _okButton
			// 
			resources.ApplyResources(_okButton, "_okButton");
			_helpProvider.SetHelpKeyword(_okButton, resources.GetString("_okButton.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_okButton, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_okButton.HelpNavigator")));
			_helpProvider.SetHelpString(_okButton, resources.GetString("_okButton.HelpString"));
			// 
			// _cancelButton
			// 
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.CausesValidation = false;
			_helpProvider.SetHelpKeyword(_cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_cancelButton, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_cancelButton.HelpNavigator")));
			_helpProvider.SetHelpString(_cancelButton, resources.GetString("_cancelButton.HelpString"));
			// 
			// _tableSelectorGroupBox
			// 
			resources.ApplyResources(_tableSelectorGroupBox, "_tableSelectorGroupBox");
			_tableSelectorGroupBox.Controls.Add(_tableSelector);
			_tableSelectorGroupBox.Controls.Add(_featureLayerSelector);
			_tableSelectorGroupBox.Controls.Add(_selectedCheckBox);
			_tableSelectorGroupBox.Controls.Add(_remarksLabel);
			_tableSelectorGroupBox.Controls.Add(_tableRadioButton);
			_tableSelectorGroupBox.Controls.Add(_layersRadioButton);
			_helpProvider.SetHelpKeyword(_tableSelectorGroupBox, resources.GetString("_tableSelectorGroupBox.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_tableSelectorGroupBox, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_tableSelectorGroupBox.HelpNavigator")));
			_helpProvider.SetHelpString(_tableSelectorGroupBox, resources.GetString("_tableSelectorGroupBox.HelpString"));
			_tableSelectorGroupBox.Name = "_tableSelectorGroupBox";
			_tableSelectorGroupBox.TabStop = false;
			// 
			// _tableSelector
			// 
			resources.ApplyResources(_tableSelector, "_tableSelector");
			_helpProvider.SetHelpKeyword(_tableSelector, resources.GetString("_tableSelector.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_tableSelector, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_tableSelector.HelpNavigator")));
			_helpProvider.SetHelpString(_tableSelector, resources.GetString("_tableSelector.HelpString"));
			_tableSelector.Name = "_tableSelector";
			_tableSelector.SelectedItemChanged += _layerChanged;
			// 
			// _featureLayerSelector
			// 
			resources.ApplyResources(_featureLayerSelector, "_featureLayerSelector");
			_helpProvider.SetHelpKeyword(_featureLayerSelector, resources.GetString("_featureLayerSelector.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_featureLayerSelector, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_featureLayerSelector.HelpNavigator")));
			_helpProvider.SetHelpString(_featureLayerSelector, resources.GetString("_featureLayerSelector.HelpString"));
			_featureLayerSelector.Name = "_featureLayerSelector";
			_featureLayerSelector.SelectedItemChanged += _layerChanged;
			// 
			// _selectedCheckBox
			// 
			resources.ApplyResources(_selectedCheckBox, "_selectedCheckBox");
			_selectedCheckBox.AutoEllipsis = true;
			_helpProvider.SetHelpKeyword(_selectedCheckBox, resources.GetString("_selectedCheckBox.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_selectedCheckBox, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_selectedCheckBox.HelpNavigator")));
			_helpProvider.SetHelpString(_selectedCheckBox, resources.GetString("_selectedCheckBox.HelpString"));
			_selectedCheckBox.Name = "_selectedCheckBox";
			_selectedCheckBox.UseVisualStyleBackColor = true;
			// 
			// _remarksLabel
			// 
			resources.ApplyResources(_remarksLabel, "_remarksLabel");
			_remarksLabel.AutoEllipsis = true;
			_helpProvider.SetHelpKeyword(_remarksLabel, resources.GetString("_remarksLabel.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_remarksLabel, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_remarksLabel.HelpNavigator")));
			_helpProvider.SetHelpString(_remarksLabel, resources.GetString("_remarksLabel.HelpString"));
			_remarksLabel.Name = "_remarksLabel";
			// 
			// _tableRadioButton
			// 
			resources.ApplyResources(_tableRadioButton, "_tableRadioButton");
			_helpProvider.SetHelpKeyword(_tableRadioButton, resources.GetString("_tableRadioButton.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_tableRadioButton, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_tableRadioButton.HelpNavigator")));
			_helpProvider.SetHelpString(_tableRadioButton, resources.GetString("_tableRadioButton.HelpString"));
			_tableRadioButton.Name = "_tableRadioButton";
			_tableRadioButton.TabStop = true;
			_tableRadioButton.UseVisualStyleBackColor = true;
			_tableRadioButton.CheckedChanged += new System.EventHandler(_selectedTableTypeCheckedChanged);
			// 
			// _layersRadioButton
			// 
			resources.ApplyResources(_layersRadioButton, "_layersRadioButton");
			_helpProvider.SetHelpKeyword(_layersRadioButton, resources.GetString("_layersRadioButton.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_layersRadioButton, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_layersRadioButton.HelpNavigator")));
			_helpProvider.SetHelpString(_layersRadioButton, resources.GetString("_layersRadioButton.HelpString"));
			_layersRadioButton.Name = "_layersRadioButton";
			_layersRadioButton.TabStop = true;
			_layersRadioButton.UseVisualStyleBackColor = true;
			_layersRadioButton.CheckedChanged += new System.EventHandler(_selectedTableTypeCheckedChanged);
			// 
			// _fieldsSelectorGroupBox
			// 
			resources.ApplyResources(_fieldsSelectorGroupBox, "_fieldsSelectorGroupBox");
			_fieldsSelectorGroupBox.Controls.Add(_fullExportCheckbox);
			_fieldsSelectorGroupBox.Controls.Add(_fieldsSelector);
			_helpProvider.SetHelpKeyword(_fieldsSelectorGroupBox, resources.GetString("_fieldsSelectorGroupBox.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_fieldsSelectorGroupBox, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_fieldsSelectorGroupBox.HelpNavigator")));
			_helpProvider.SetHelpString(_fieldsSelectorGroupBox, resources.GetString("_fieldsSelectorGroupBox.HelpString"));
			_fieldsSelectorGroupBox.Name = "_fieldsSelectorGroupBox";
			_fieldsSelectorGroupBox.TabStop = false;
			// 
			// _fullExportCheckbox
			// 
			resources.ApplyResources(_fullExportCheckbox, "_fullExportCheckbox");
			_fullExportCheckbox.AutoEllipsis = true;
			_helpProvider.SetHelpKeyword(_fullExportCheckbox, resources.GetString("_fullExportCheckbox.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_fullExportCheckbox, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_fullExportCheckbox.HelpNavigator")));
			_helpProvider.SetHelpString(_fullExportCheckbox, resources.GetString("_fullExportCheckbox.HelpString"));
			_fullExportCheckbox.Name = "_fullExportCheckbox";
			_fullExportCheckbox.UseVisualStyleBackColor = true;
			// 
			// _fieldsSelector
			// 
			resources.ApplyResources(_fieldsSelector, "_fieldsSelector");
			_helpProvider.SetHelpKeyword(_fieldsSelector, resources.GetString("_fieldsSelector.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_fieldsSelector, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_fieldsSelector.HelpNavigator")));
			_helpProvider.SetHelpString(_fieldsSelector, resources.GetString("_fieldsSelector.HelpString"));
			_fieldsSelector.Name = "_fieldsSelector";
			// 
			// _controlsPanel
			// 
			resources.ApplyResources(_controlsPanel, "_controlsPanel");
			_helpProvider.SetHelpKeyword(_controlsPanel, resources.GetString("_controlsPanel.HelpKeyword"));
			_helpProvider.SetHelpNavigator(_controlsPanel, (System.Windows.Forms.HelpNavigator)(resources.GetObject("_controlsPanel.HelpNavigator")));
			_helpProvider.SetHelpString(_controlsPanel, resources.GetString("_controlsPanel.HelpString"));
			_controlsPanel.Name = "_controlsPanel";
			_controlsPanel.TabStop = false;
			// 
			// ExportAttributesForm
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			CancelButton = _cancelButton;
			Controls.Add(_controlsPanel);
			Controls.Add(_fieldsSelectorGroupBox);
			Controls.Add(_tableSelectorGroupBox);
			_helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			_helpProvider.SetHelpNavigator(this, (System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator")));
			_helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
			Name = "ExportAttributesForm";
			ShowInTaskbar = false;
			Controls.SetChildIndex(_cancelButton, 0);
			Controls.SetChildIndex(_okButton, 0);
			Controls.SetChildIndex(_helpButton, 0);
			Controls.SetChildIndex(_tableSelectorGroupBox, 0);
			Controls.SetChildIndex(_fieldsSelectorGroupBox, 0);
			Controls.SetChildIndex(_controlsPanel, 0);
			_tableSelectorGroupBox.ResumeLayout(false);
			_tableSelectorGroupBox.PerformLayout();
			_fieldsSelectorGroupBox.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Designer-created child controls; the two selectors and the radio buttons are read by
		/// AttributeTable and SetTableProvider.
		/// </summary>
		private GroupBox _tableSelectorGroupBox;
		private FeatureLayerSelector _featureLayerSelector;
		private CheckBox _selectedCheckBox;
		private Label _remarksLabel;
		private RadioButton _layersRadioButton;
		private RadioButton _tableRadioButton;
		private SoldeVik.Common.UI.FieldsSelectorControl _fieldsSelector;
		private GroupBox _fieldsSelectorGroupBox;
		private CheckBox _fullExportCheckbox;
		private StandaloneTableSelector _tableSelector;
		private GroupBox _controlsPanel;
	}
}
