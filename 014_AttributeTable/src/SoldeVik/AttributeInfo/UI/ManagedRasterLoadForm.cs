using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using AttributeTable;
using SoldeVik.Common.UI;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;

namespace SoldeVik.AttributeInfo.UI
{
	/// <summary>
	/// Defines a form for loading a managed raster.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "All disposable fields are disposed.")]
	internal class ManagedRasterLoadForm : CommandDialogBase
	{
		/// <summary>
		/// The name that identifies this form.
		/// </summary>
		public const string FormIdentifier = "ManagedRasterLoadForm";

		/// <summary>
		/// Gets or sets the raster dataset that the resulting managed raster dataset will be based on.
		/// </summary>
		/// <value>
		/// The raster dataset that the resulting managed raster dataset will be based on.
		/// </value>
		[DefaultValue(null)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRasterDataset SelectedDataset { get; private set; }

		/// <summary>
		/// Gets or sets the type of compression desired for the resulting managed raster dataset.
		/// </summary>
		/// <value>The type of compression desired for the resulting managed raster dataset.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(esriRasterCompressionType.esriRasterCompressionUncompressed)]
		public esriRasterCompressionType Compression
		{
			get
			{
				// Reports uncompressed whenever the combo has no selection, matching the
				// DefaultValue attribute.
				return (SelectedCompressionType != null) ? SelectedCompressionType.Type : esriRasterCompressionType.esriRasterCompressionUncompressed;
			}
			set
			{
				if (!Enum.IsDefined(typeof(esriRasterCompressionType), value)) {
					throw new InvalidEnumArgumentException("value", (int) value, typeof(esriRasterCompressionType));
				}
				// Besides being a defined member, the value must lie between 0 and 4 as an
				// integer. Both checks run before the list lookup.
				if (value < 0 || (int) value > 4) {
					throw new ArgumentOutOfRangeException("value", value, Properties.Resources.ErrorArgumentOutOfRangeEnum);
				}

				// Find returns null when no option has this type, and the SelectedCompressionType
				// setter then falls back to the uncompressed option. So a defined value outside
				// the list selects uncompressed rather than clearing the combo.
				SelectedCompressionType = _types.Find(t => t.Type == value);
			}
		}
		
		/// <summary>
		/// Gets or sets the image quality for the resulting managed raster dataset.
		/// </summary>
		/// <value>
		/// The image quality for the resulting managed raster dataset.
		/// </value>
		[DefaultValue(typeof(decimal), "75")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Quality
		{
			get
			{
				// The cast drops any fraction. The value is returned even while the control is
				// disabled for the chosen compression.
				return (int) qualityUpDown.Value;
			}
			set
			{
				// These are the same 5 to 95 bounds as the up-down's Minimum and Maximum, so an
				// invalid value is rejected here before it reaches the control.
				if (value < 5 || value > 95) {
					throw new ArgumentOutOfRangeException("value", value, Properties.Resources.ErrorArgumentOutOfRangeMastertableMetricStatsUnits);
				}

				qualityUpDown.Value = value;
			}
		}

		/// <summary>
		/// Gets the id to use for the Html help for this form.
		/// </summary>
		/// <value>The id to use for the Html help for this form.</value>
		public override int HelpId
		{
			get
			{
				return 0;
			}
		}

		private CompressionOption SelectedCompressionType {
			get
			{
				return (CompressionOption) compressionCombo.SelectedItem;
			}
			set
			{
				// A null assignment selects the option found by FindPreferredDefault, so the combo
				// still shows an item as long as the uncompressed option stays in the list.
				compressionCombo.SelectedItem = value ?? _types.Find(FindPreferredDefault);
			}
		}

		/// <summary>
		/// Not implemented in this class.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
		}

		/// <summary>
		/// Not implemented in this class.
		/// </summary>
		public override void CancelClick(CancelEventArgs args)
		{
		}

		private void browseClick(object sender, EventArgs e)
		{
			IGxDataset gxDataset;
			// When PickDataset returns false, the earlier dataset, path text and OK button state
			// are left unchanged.
			if (GxDatasetPicker.PickDataset(Handle.ToInt32(), out gxDataset)) {
				// This cast throws InvalidCastException if the picked dataset does not implement
				// IRasterDataset.
				SelectedDataset = (IRasterDataset) gxDataset.Dataset;
				inputRasterBox.Text = ((IGxObject) gxDataset).FullName;
				// OK is enabled once a dataset has been picked, and nothing in this class disables
				// it again.
				_okButton.Enabled = true;
			}
		}

		private void compressionCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			CompressionOption m = SelectedCompressionType;
			// Quality is editable only for options flagged IsQualitySupported, and it is disabled
			// when nothing is selected.
			qualityUpDown.Enabled = (m != null) && m.IsQualitySupported;
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Explicitly state 'false' for readability.")]
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (_components != null) {
					_components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region UI Designer code

		/// <summary>
		/// Required method for Designer support -- do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Not practical to reduce coupling when we need to construct all GUI widgets.")]
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagedRasterLoadForm));
			inputRasterLabel = new Label();
			compressionLabel = new Label();
			qualityLabel = new Label();
			inputRasterBox = new TextBox();
			browseButton = new Button();
			compressionCombo = new ComboBox();
			qualityUpDown = new NumericUpDown();
			((ISupportInitialize) (qualityUpDown)).BeginInit();
			SuspendLayout();
			// 
			// _helpButton
			// 
			resources.ApplyResources(_helpButton, "_helpButton");
			// 
			// _okButton
			// 
			resources.ApplyResources(_okButton, "_okButton");
			// 
			// _cancelButton
			// 
			_cancelButton.CausesValidation = false;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			// 
			// inputRasterLabel
			// 
			resources.ApplyResources(inputRasterLabel, "inputRasterLabel");
			inputRasterLabel.Name = "inputRasterLabel";
			// 
			// compressionLabel
			// 
			resources.ApplyResources(compressionLabel, "compressionLabel");
			compressionLabel.Name = "compressionLabel";
			// 
			// qualityLabel
			// 
			resources.ApplyResources(qualityLabel, "qualityLabel");
			qualityLabel.Name = "qualityLabel";
			// 
			// inputRasterBox
			// 
			resources.ApplyResources(inputRasterBox, "inputRasterBox");
			inputRasterBox.Name = "inputRasterBox";
			inputRasterBox.ReadOnly = true;
			// 
			// browseButton
			// 
			resources.ApplyResources(browseButton, "browseButton");
			browseButton.Name = "browseButton";
			browseButton.UseVisualStyleBackColor = true;
			browseButton.Click += browseClick;
			// 
			// compressionCombo
			// 
			compressionCombo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			compressionCombo.AutoCompleteSource = AutoCompleteSource.ListItems;
			compressionCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			compressionCombo.FormattingEnabled = true;
			resources.ApplyResources(compressionCombo, "compressionCombo");
			compressionCombo.Name = "compressionCombo";
			compressionCombo.SelectedIndexChanged += this.compressionCombo_SelectedIndexChanged;
			// 
			// qualityUpDown
			// 
			resources.ApplyResources(qualityUpDown, "qualityUpDown");
			qualityUpDown.Maximum = new decimal(new int[] { 95, 0, 0, 0});
			qualityUpDown.Minimum = new decimal(new int[] { 5, 0, 0, 0});
			qualityUpDown.Name = "qualityUpDown";
			qualityUpDown.Value = new decimal(new int[] { 75, 0, 0, 0});
			// 
			// ManagedRasterLoadForm
			// 
			AutoScaleMode = AutoScaleMode.Inherit;
			CancelButton = _cancelButton;
			resources.ApplyResources(this, "$this");
			Controls.Add(qualityUpDown);
			Controls.Add(compressionCombo);
			Controls.Add(browseButton);
			Controls.Add(inputRasterBox);
			Controls.Add(qualityLabel);
			Controls.Add(compressionLabel);
			Controls.Add(inputRasterLabel);
			Name = "ManagedRasterLoadForm";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			Controls.SetChildIndex(_cancelButton, 0);
			Controls.SetChildIndex(_okButton, 0);
			Controls.SetChildIndex(_helpButton, 0);
			Controls.SetChildIndex(inputRasterLabel, 0);
			Controls.SetChildIndex(compressionLabel, 0);
			Controls.SetChildIndex(qualityLabel, 0);
			Controls.SetChildIndex(inputRasterBox, 0);
			Controls.SetChildIndex(browseButton, 0);
			Controls.SetChildIndex(compressionCombo, 0);
			Controls.SetChildIndex(qualityUpDown, 0);
			((ISupportInitialize) (qualityUpDown)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#region Private Members
		/// <summary>
		/// This predicate picks the fallback combo item when null is assigned to
		/// SelectedCompressionType.
		/// </summary>
		private static bool FindPreferredDefault(CompressionOption info)
		{
			return info.Type == esriRasterCompressionType.esriRasterCompressionUncompressed;
		}

		#region UI elements

		private IContainer _components;
		private Label inputRasterLabel;
		private Label compressionLabel;
		private Label qualityLabel;
		private TextBox inputRasterBox;
		private Button browseButton;
		private ComboBox compressionCombo;
		private NumericUpDown qualityUpDown;
		#endregion

		/// <summary>
		/// Defines internal class to wrap up the attributes for the selected compression under an item that
		/// can be handled with WinForms.
		/// </summary>
		private class CompressionOption
		{
			private esriRasterCompressionType _type;
			private bool _supportsQuality;
			private string _name;

			public CompressionOption()
			{
				// A fresh option starts with a type outside the enum, so an option whose Type is
				// never set matches no real compression in Find.
				Type = (esriRasterCompressionType) (-1);
			}

			/// <summary>
			/// Gets or sets the compression type.
			/// </summary>
			/// <value>The compression type.</value>
			public esriRasterCompressionType Type
			{
				get
				{
					return _type;
				}
				set
				{
					_type = value;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether [this compression type supports quality settings].
			/// </summary>
			/// <value>
			/// <c>true</c> if [this compression type supports quality settings]; otherwise, <c>false</c>.
			/// </value>
			public bool IsQualitySupported
			{
				get
				{
					return _supportsQuality;
				}
				set
				{
					_supportsQuality = value;
				}
			}

			/// <summary>
			/// Gets or sets the name of this compression type.
			/// </summary>
			/// <value>The name.</value>
			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					_name = value;
				}
			}

			/// <summary>
			/// Returns a <see cref="System.String" /> that represents this instance.
			/// </summary>
			/// <returns>
			/// A <see cref="System.String" /> that represents this instance.
			/// </returns>
			public override string ToString()
			{
				return Name;
			}
		}
		#endregion

		private List<CompressionOption> _types;

		/// <summary>
		/// Creates a new <see cref="ManagedRasterLoadForm"/> instance.
		/// </summary>
		public ManagedRasterLoadForm()
		{
			// This must run first, because it creates compressionCombo and qualityUpDown, which
			// the lines below bind.
			InitializeComponent();

			// Build a list of our wrapper class that captures the attributes for each item.
			var supportedTypes = new List<CompressionOption>();
			supportedTypes.Add(new CompressionOption{Name=Properties.Resources.CommonNone, IsQualitySupported = false, Type = esriRasterCompressionType.esriRasterCompressionUncompressed});
			supportedTypes.Add(new CompressionOption{Name=Properties.Resources.CommonRaw, IsQualitySupported = false, Type = esriRasterCompressionType.esriRasterCompressionLZ77});
			supportedTypes.Add(new CompressionOption{Name=Properties.Resources.CommonLZW, IsQualitySupported = true, Type = esriRasterCompressionType.esriRasterCompressionJPEG});
			supportedTypes.Add(new CompressionOption{Name=Properties.Resources.CommonJPEG, IsQualitySupported = true, Type = esriRasterCompressionType.esriRasterCompressionPackBits});
			_types = supportedTypes;

			// Build the combo box items
			compressionCombo.DisplayMember = "Name";
			compressionCombo.ValueMember = "Type";
			// Binding happens after InitializeComponent, so the SelectedIndexChanged handler is
			// already attached when the list makes its first selection.
			compressionCombo.DataSource = _types;
		}
	}
}
