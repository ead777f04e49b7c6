/*
 * A dialog that collects settings for exporting a map layer to KML or KMZ and hands them back
 * through its public properties. Assigning Map fills the layer combo box with every leaf layer of
 * the map (group layers are walked recursively) and gives the map to the layer selector. Each
 * change of selected layer refreshes the selected-feature count, the option groups that depend on
 * the layer kind, and the field lists, in that order. Option values live in two binding sources
 * whose data sources the constructor replaces with fresh KmlCommonOptions and KmlExtrudeOptions
 * instances. The bound geometry is computed only when read: the map extent, the union of selected
 * graphic fill elements, or the union of selected features. OkClick blocks closing until the
 * Validating handlers succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using LayerUtils = SoldeVik.Utils.AL.LayerUtils;
using BriteTra.ExportToKml;
using BriteTra.Resources;
using BriteTra.UI.Controls;

namespace BriteTra.UI.Dialogs
{
	class ExportToKmlForm : SoldeVik.Common.UI.CommandDialogBase
	{
		public const string DialogName = "ExportToKmlForm";
		/// <summary>
		/// Wraps a layer for the combo box and copies its name once at construction, so ToString
		/// shows the name the layer had then, or an empty string if it was null.
		/// </summary>
		class LayerItem
		{
			public LayerItem(ILayer a)
			{
				this.Layer = a;
				this.LayerName = a.Name;
			}
			
			public ILayer Layer { get; private set; }
			
			string LayerName { get; set; }
			
			public override string ToString()
			{
				return this.LayerName ?? string.Empty;
			}
		}

		IMap map = null;

		/// <summary>
		/// Each pair holds a file pattern and its display text. The constructor builds the save
		/// dialog filter from it, and the output path check tests the typed extension against these
		/// patterns.
		/// </summary>
		readonly KeyValuePair<string, string>[] outputFilters = new[]{
			new KeyValuePair<string, string>("*.kml", Resource.Export2KmlOutputFilenameFilterKml),
			new KeyValuePair<string, string>("*.kmz", Resource.Export2KmlOutputFilenameFilterKmz) };

		
		/// <summary>
		/// The setter does nothing when the same map instance is assigned again, so the layer list
		/// is rebuilt only when the map really changes.
		/// </summary>
		public IMap Map
		{
			get { return this.map; }
			set
			{
				if (!object.ReferenceEquals(this.map, value))
				{
					this.map = value;
					this.layerSelector.Map = this.map;
					this.FillLayerComboBox();
				}
			}
		}

		
		/// <summary>
		/// Reads null when nothing is selected. Setting a layer selects every item whose layer
		/// equals it, so with duplicates the last match wins; setting null selects the first item.
		/// </summary>
		public ILayer SourceLayer
		{
			get
			{
				var a = this.layerComboBox.SelectedItem as SmartComboBox.ComboBoxItem<LayerItem>;
				return a != null ? a.Value.Layer : null;
			}
			set
			{
				if (value != null)
				{
					foreach (SmartComboBox.ComboBoxItem<LayerItem> a in this.layerComboBox.Items)
					{
						if (a.Value.Layer.Equals(value))
							this.layerComboBox.SelectedItem = a;
					}
				}
				else
					this.layerComboBox.SelectedIndex = 0;
			}
		}

		
		/// <summary>
		/// Each radio button in the bound group stores an integer in its Tag, and the bound value
		/// is matched against it by integer. If no radio is checked, the getter first sets Extent
		/// and then reads it back. The setter falls back to Extent when the chosen radio is checked
		/// but disabled; for example, setting Graphics while the graphics radio is disabled checks
		/// it, then re-enters the setter with Extent.
		/// </summary>
		internal KmlExportBound ExportBound
		{
			get
			{
				var a = boundGroupBox.Controls.OfType<RadioButton>().FirstOrDefault(rb => rb.Checked);
				if (a != null)
					return (KmlExportBound)Convert.ToInt32(a.Tag);
				this.ExportBound = KmlExportBound.Extent;
				return this.ExportBound;
			}
			set
			{
				var a = this.boundGroupBox.Controls.OfType<RadioButton>().FirstOrDefault(rb => Convert.ToInt32(rb.Tag) == Convert.ToInt32(value));
				if (a != null)
					a.Checked = true;
				if (!this.baseOnGraphicsRadioButton.Enabled && this.baseOnGraphicsRadioButton.Checked)
					this.ExportBound = KmlExportBound.Extent;
				if (!this.baseOnLayerRadioButton.Enabled && this.baseOnLayerRadioButton.Checked)
					this.ExportBound = KmlExportBound.Extent;
			}
		}

		
		/// <summary>
		/// Null for any bound other than Features, even when the layer selector has an item
		/// selected.
		/// </summary>
		public ILayer BoundLayer
		{
			get { return this.ExportBound == KmlExportBound.Features ? this.layerSelector.SelectedObject : null; }
		}

		
		/// <summary>
		/// Computed on each read. With the Features bound and no layer chosen in the selector,
		/// GetBoundGeometry throws ArgumentNullException.
		/// </summary>
		public IGeometry BoundGeometry
		{
			get { return this.GetBoundGeometry(this.ExportBound, this.BoundLayer); }
		}

		
		/// <summary>
		/// InitializeComponent sets this data source to a Type; the constructor then replaces it
		/// with an instance, which is what makes this cast succeed.
		/// </summary>
		public KmlCommonOptions CommonOptions
		{
			get { return (KmlCommonOptions)this.commonOptionsBindingSource.DataSource; }
		}

		
		public KmlExtrudeOptions ExtrudeOptions
		{
			get { return (KmlExtrudeOptions)this.extrudeOptionsBindingSource.DataSource; }
		}

		
		/// <summary>
		/// The getter trims surrounding whitespace, but the setter stores the text as given.
		/// </summary>
		public string OutputPath
		{
			get { return this.outputPathTextBox.Text.Trim(); }
			set { this.outputPathTextBox.Text = value; }
		}

		public override int HelpId
		{
			get { return 16632; }
		}

		/// <summary>
		/// InitializeComponent must run first, because every line below uses the controls and
		/// binding sources it creates.
		/// </summary>
		public ExportToKmlForm()
		{
			this.InitializeComponent();

			this.commonOptionsBindingSource.DataSource = new KmlCommonOptions();
			this.extrudeOptionsBindingSource.DataSource = new KmlExtrudeOptions();
			var altUnits = new[]{
				new KeyValuePair<KmlExtrudeAltUnits, string>(KmlExtrudeAltUnits.Meters, Resource.Export2KmlAltUnitsMeters),
				new KeyValuePair<KmlExtrudeAltUnits, string>(KmlExtrudeAltUnits.Feet, Resource.Export2KmlAltUnitsFeet)
			};
			// DisplayMember and ValueMember are set before DataSource. This lets the SelectedValue
			// binding to ExtrudeAltUnits receive the enum key rather than the display text.
			this.altitudeUnitComboBox.DisplayMember = "Value";
			this.altitudeUnitComboBox.ValueMember = "Key";
			this.altitudeUnitComboBox.DataSource = altUnits;
			var altModes = new[]{
				new KeyValuePair<KmlExtrudeAltMode, string>(KmlExtrudeAltMode.Clamped, Resource.Export2KmlAltModeClamped),
				new KeyValuePair<KmlExtrudeAltMode, string>(KmlExtrudeAltMode.Relative, Resource.Export2KmlAltModeRelative),
				new KeyValuePair<KmlExtrudeAltMode, string>(KmlExtrudeAltMode.Absolute, Resource.Export2KmlAltModeAbsolute)
			};
			this.altitudeModeComboBox.DisplayMember = "Value";
			this.altitudeModeComboBox.ValueMember = "Key";
			this.altitudeModeComboBox.DataSource = altModes;
			
			// With the two filters this builds "kml text (*.kml)|*.kml|kmz text (*.kmz)|*.kmz|".
			// The trailing pipe is then removed, because a SaveFileDialog filter must not end with
			// one.
			var a = new StringBuilder();
			foreach (var entry in this.outputFilters)
				a.AppendFormat("{0} ({1})|{1}|", entry.Value, entry.Key);
			a.Remove(a.Length - 1, 1);
			this.saveFileDialog.Filter = a.ToString();
			this.layerSelector.Filter = HasSelectedPolygons;
			// Selecting index 0 here raises SelectedIndexChanged before the handle exists, so
			// UpdateFieldLists returns early at this point. OnLoad runs the handler again.
			this.FillLayerComboBox();
		}

		/// <summary>
		/// Re-runs the selection handler once the handle exists, so the field lists are filled for
		/// the layer that was already selected.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			this.layerComboBox_SelectedIndexChanged(this, EventArgs.Empty);
			base.OnLoad(e);
		}

		/// <summary>
		/// The order matters. UpdateLayerDependentControls may enable the label and classify
		/// groups, and UpdateFieldLists, running after it, disables either group again if it has no
		/// usable fields.
		/// </summary>
		private void layerComboBox_SelectedIndexChanged(object a, EventArgs b)
		{
			this.UpdateSelectedFeatureCount();
			this.UpdateLayerDependentControls();
			this.UpdateFieldLists();
		}

		/// <summary>
		/// An existing file passes without further checks. Any other path must parse as an absolute
		/// file URI with valid directory and file-name characters. A missing or unknown extension
		/// gets "." plus the dialog's DefaultExt appended: "C:\out\roads" becomes
		/// "C:\out\roads.kml", and "C:\out\roads.txt" becomes "C:\out\roads.txt.kml". Any error is
		/// shown in a message box and cancels validation.
		/// </summary>
		private void outputPathTextBox_Validating(object a, CancelEventArgs b)
		{
			try
			{
				string c = this.OutputPath;
				if (string.IsNullOrEmpty(c))
					throw new Exception(Resource.Export2KmlNoFileName);

				if (File.Exists(c))
					return;
				
				Uri d;
				bool e = Uri.TryCreate(c, UriKind.Absolute, out d);
				if (!e || !d.IsFile)
					throw new Exception(Resource.InvalidFilePath_Msg);

				// GetDirectoryName returns null for a root path such as "C:\", and this rejects
				// that case.
				string g = Path.GetDirectoryName(d.LocalPath);
				if (g == null || g.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
					throw new Exception(Resource.InvalidFilePath_Msg);

				string h = Path.GetFileName(d.LocalPath);
				if (h == null || h.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
					throw new Exception(Resource.InvalidFilePath_Msg);

				var i = Path.GetExtension(h);
				if (string.IsNullOrEmpty(i) || !this.outputFilters.Any(j => string.Equals(Path.GetExtension(j.Key), i, StringComparison.OrdinalIgnoreCase)))
					this.outputPathTextBox.Text = Path.Combine(g, h + "." + this.saveFileDialog.DefaultExt);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				b.Cancel = true;
			}
		}

		/// <summary>
		/// An empty box is reset to "1". Any other text must parse as an int, so " 5.5" or a lone
		/// space is rejected with a message box and cancels validation.
		/// </summary>
		private void extrudeValueTextBox_Validating(object a, CancelEventArgs e)
		{
			try
			{
				if (string.IsNullOrEmpty(this.extrudeValueTextBox.Text))
					this.extrudeValueTextBox.Text = "1";
				
				else
				{
					int b;
					if (!int.TryParse(this.extrudeValueTextBox.Text, out b))
						throw new ApplicationException(Resource.Export2Kml_IncorrectExtrudeValue);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				e.Cancel = true;
			}
		}

		private void showLabelsCheckBox_CheckedChanged(object a, EventArgs b)
		{
			this.selectLabelFieldComboBox.Enabled = this.showLabelsCheckBox.Checked;
		}

		private void createFoldersCheckBox_CheckedChanged(object a, EventArgs b)
		{
			this.classifyByFieldComboBox.Enabled = this.createFoldersCheckBox.Checked;
		}

		private void useBoundCheckBox_CheckedChanged(object a, EventArgs b)
		{
			this.UpdateBoundControls();
		}

		private void extrudeCheckBox_CheckedChanged(object a, EventArgs b)
		{
			this.UpdateExtrudeControls();
		}

		private void baseOnLayerRadioButton_CheckedChanged(object a, EventArgs b)
		{
			this.layerSelector.Enabled = this.baseOnLayerRadioButton.Checked;
		}

		private void extrudeAttributeFieldRadioButton_CheckedChanged(object a, EventArgs b)
		{
			this.UpdateExtrudeValueControls();
		}

		private void useConstantValueRadioButton_CheckedChanged(object a, EventArgs b)
		{
			this.UpdateExtrudeValueControls();
		}

		/// <summary>
		/// Opens the save dialog at the current path and copies the chosen file back only when the
		/// user confirms.
		/// </summary>
		private void browseButton_Click(object a, EventArgs b)
		{
			this.saveFileDialog.FileName = this.OutputPath;
			if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
				this.outputPathTextBox.Text = this.saveFileDialog.FileName;
		}

		/// <summary>
		/// The graphics radio is enabled only when the map has selected graphic polygons. The layer
		/// radio is enabled only when the source is a feature layer and the selector lists at least
		/// one layer. Both also require the bound check box to be checked. A radio that ends up
		/// checked but disabled falls back to Extent.
		/// </summary>
		void UpdateBoundControls()
		{
			this.baseOnMapExtentRadioButton.Enabled = this.useBoundCheckBox.Checked;
			this.baseOnGraphicsRadioButton.Enabled = this.useBoundCheckBox.Checked ? HasSelectedGraphicPolygons(this.Map) : false;
			this.baseOnLayerRadioButton.Enabled = this.useBoundCheckBox.Checked && this.SourceLayer is IFeatureLayer ? this.layerSelector.Count > 0 : false;
			this.layerSelector.Enabled = this.baseOnLayerRadioButton.Checked;
			if (!this.baseOnGraphicsRadioButton.Enabled && this.baseOnGraphicsRadioButton.Checked)
				this.ExportBound = KmlExportBound.Extent;
			if (!this.baseOnLayerRadioButton.Enabled && this.baseOnLayerRadioButton.Checked)
				this.ExportBound = KmlExportBound.Extent;
		}

		void UpdateExtrudeControls()
		{
			if (!this.extrudeCheckBox.Checked)
			{
				this.use3DViewCheckBox.Enabled = false;
				this.altitudeModeComboBox.Enabled = false;
				this.altitudeUnitComboBox.Enabled = false;
			}
			else
			{
				this.use3DViewCheckBox.Enabled = true;
				this.altitudeModeComboBox.Enabled = true;
				this.altitudeUnitComboBox.Enabled = true;
			}
			// Runs last so the value controls follow the new checkbox state.
			this.UpdateExtrudeValueControls();
		}

		/// <summary>
		/// The attribute option needs at least one numeric field in the attribute combo box. If it
		/// is checked but that combo box is empty, the constant-value option is checked instead.
		/// </summary>
		void UpdateExtrudeValueControls()
		{
			var a = extrudeAttributeFieldComboBox.Items.Count;
			if (!this.extrudeCheckBox.Checked)
			{
				this.extrudeAttributeFieldRadioButton.Enabled = false;
				this.extrudeAttributeFieldComboBox.Enabled = false;
				this.useConstantValueRadioButton.Enabled = false;
				this.extrudeValueTextBox.Enabled = false;
			}
			else
			{
				this.extrudeAttributeFieldRadioButton.Enabled = a > 0;
				this.extrudeAttributeFieldComboBox.Enabled = this.extrudeAttributeFieldRadioButton.Checked && a > 0;
				this.useConstantValueRadioButton.Enabled = true;
				this.extrudeValueTextBox.Enabled = this.useConstantValueRadioButton.Checked;

				if (!this.extrudeAttributeFieldRadioButton.Enabled && this.extrudeAttributeFieldRadioButton.Checked)
					this.useConstantValueRadioButton.Checked = true;
			}
		}

		/// <summary>
		/// Shows both counts from LayerUtils.CountLayerFeatures in the label. The "process
		/// selected" box is enabled and checked only when the first count is positive; otherwise it
		/// is unchecked and disabled.
		/// </summary>
		void UpdateSelectedFeatureCount()
		{
			var a = this.SourceLayer;
			int b, c;
			LayerUtils.CountLayerFeatures(a, out b, out c);
			this.selectedFeatureCountLabel.Text = string.Format(Resource.Export2KmlSelectedFeatureCountTemplate, b, c);
			if (b > 0)
			{
				this.CommonOptions.BySelection = true;
				this.processSelectedFeaturesCheckBox.Checked = true;
			}
			// This chained assignment sets Checked and Enabled to the same value, and Checked
			// flows to BySelection through its binding.
			this.processSelectedFeaturesCheckBox.Checked = this.processSelectedFeaturesCheckBox.Enabled = b > 0;
		}

		/// <summary>
		/// Does nothing before the handle exists. Label and classify lists take fields convertible
		/// to text, and the extrude list takes numeric fields. UpdateExtrudeValueControls runs
		/// after the extrude list is filled because it reads that list's item count.
		/// </summary>
		private void UpdateFieldLists()
		{
			if (!this.IsHandleCreated)
				return;

			var b = GetFields(this.SourceLayer);
			var c = b.Where(f => KmlFieldUtils.IsConvertibleToString(f.Type)).Select(f => new ComboBoxItem<IField>(f, f.Name)).ToList();
			var d = b.Where(f => KmlFieldUtils.IsNumeric(f.Type)).Select(f => new ComboBoxItem<IField>(f, f.Name)).ToList();
			this.FillFieldComboBox(this.selectLabelFieldComboBox, c);
			this.labelGroupBox.Enabled = this.selectLabelFieldComboBox.Items.Count > 0;
			this.FillFieldComboBox(this.classifyByFieldComboBox, c);
			this.classifyGroupBox.Enabled = this.classifyByFieldComboBox.Items.Count > 0;
			this.FillFieldComboBox(this.extrudeAttributeFieldComboBox, d);
			this.UpdateExtrudeValueControls();
		}

		/// <summary>
		/// Selecting the first item pushes its text into the bound option property immediately. A
		/// null or empty list leaves the combo box empty with nothing selected.
		/// </summary>
		void FillFieldComboBox(ComboBox a, List<ComboBoxItem<IField>> b)
		{
			a.Items.Clear();
			if (b != null)
			{
				a.Items.AddRange(b.ToArray());
				if (a.Items.Count > 0)
				{
					a.SelectedItem = b[0];
					a.AdjustDropDownWidthByItems();
				}
			}
		}

		/// <summary>
		/// Feature layers enable the three option groups, and raster or composite layers disable
		/// them. Any other layer kind leaves them as they were before the bound controls are
		/// refreshed.
		/// </summary>
		void UpdateLayerDependentControls()
		{
			var a = this.SourceLayer as IFeatureLayer;
			if (a != null)
			{
				this.labelGroupBox.Enabled = true;
				this.classifyGroupBox.Enabled = true;
				this.extrudeGroupBox.Enabled = true;
			}
			if ((this.SourceLayer is IRasterLayer) || (this.SourceLayer is ICompositeLayer))
			{
				this.labelGroupBox.Enabled = false;
				this.classifyGroupBox.Enabled = false;
				this.extrudeGroupBox.Enabled = false;
			}
			this.UpdateBoundControls();
		}

		/// <summary>
		/// AutoValidate is disabled on this form and the cancel button does not cause validation.
		/// The Validating handlers therefore run here, and a failure keeps the dialog open.
		/// </summary>
		public override void OkClick(CancelEventArgs e)
		{
			e.Cancel = !this.Validate() || !this.ValidateChildren();
		}

		/// <summary>
		/// EndUpdate sits in finally so the early return for a null map still ends the update,
		/// leaving an empty list.
		/// </summary>
		void FillLayerComboBox()
		{
			try
			{
				this.layerComboBox.BeginUpdate();
				this.layerComboBox.Items.Clear();
				if (this.map == null)
					return;
				this.layerComboBox.Items.AddRange(GetLayerItems(this.map, layer => true, 0).ToArray());
				((ComboBox)this.layerComboBox).AdjustDropDownWidthByItems();
				if (this.layerComboBox.Items.Count > 0)
					this.layerComboBox.SelectedIndex = 0;
			}
			finally
			{
				this.layerComboBox.EndUpdate();
			}
		}

		/// <summary>
		/// Walks the map's top-level layers in order, skips those the predicate rejects, and
		/// expands each one through the layer overload.
		/// </summary>
		static IEnumerable<SmartComboBox.ComboBoxItem<LayerItem>> GetLayerItems(IMap a, Func<ILayer, bool> b, int c)
		{
			for (var i = 0; i < a.LayerCount; i++)
			{
				var d = a.get_Layer(i);
				if (!b(d))
					continue;
				foreach (var e in GetLayerItems(d, b, c))
					yield return e;
			}
		}

		/// <summary>
		/// Only non-composite layers become items. Composite layers contribute their children
		/// recursively, and every item keeps the level c that was passed in, which is 0 from
		/// FillLayerComboBox.
		/// </summary>
		static IEnumerable<SmartComboBox.ComboBoxItem<LayerItem>> GetLayerItems(ILayer a, Func<ILayer, bool> b, int c)
		{
			var d = a as ICompositeLayer;
			if (d == null)
				yield return new SmartComboBox.ComboBoxItem<LayerItem>(new LayerItem(a), a.Name, (System.Drawing.Image)ImageUtils.GetSmallImage(a), c);
			else
			{
				for (var i = 0; i < d.Count; i++)
				{
					var e = d.get_Layer(i);
					if (!b(e))
						continue;
					foreach (var f in GetLayerItems(e, b, c))
						yield return f;
				}
			}
		}

		/// <summary>
		/// True only for a valid feature layer whose feature class has polygon geometry and a
		/// non-empty selection set.
		/// </summary>
		static bool HasSelectedPolygons(ILayer a)
		{
			if (a == null || !a.Valid)
				return false;
			var c = a as IFeatureLayer;
			if (c == null)
				return false;
			var d = c.FeatureClass;
			if (d == null || d.ShapeType != esriGeometryType.esriGeometryPolygon)
				return false;
			var e = c as IFeatureSelection;
			if (e == null)
				return false;
			var f = e.SelectionSet;
			if (f == null || f.Count == 0)
				return false;
			return true;
		}

		/// <summary>
		/// The for loop runs its body at most once, because c becomes null after the first pass. It
		/// returns every field of a valid feature layer's feature class, or an empty list
		/// otherwise.
		/// </summary>
		static List<IField> GetFields(ILayer a)
		{
			var b = new List<IField>();
			for (var c = a as IFeatureLayer; c != null; c = null)
			{
				if (!c.Valid)
					return b;
				if (c.FeatureClass != null && c.FeatureClass.Fields != null)
				{
					var d = c.FeatureClass.Fields;
					for (var i = 0; i < d.FieldCount; i++)
					{
						var e = d.get_Field(i);
						b.Add(e);
					}
					return b;
				}
			}
			return b;
		}

		static bool HasSelectedGraphicPolygons(IMap a)
		{
			// A null map or one that is not a graphics container gives false.
			var b = a as IGraphicsContainer;
			if (b == null)
				return false;
			return GeometryUtils.SelectShapes(b, true).OfType<IPolygon>().Any();
		}

		/// <summary>
		/// The Features case needs a layer, so it is checked before the switch. The Extent case
		/// returns null when the map is not an active view.
		/// </summary>
		IGeometry GetBoundGeometry(KmlExportBound a, ILayer layer = null)
		{
			if (a == KmlExportBound.Features && layer == null)
				throw new ArgumentNullException("layer");
			switch (a)
			{
				case KmlExportBound.Extent:
					var c = this.Map as IActiveView;
					return c != null ? c.Extent : null;
				case KmlExportBound.Graphics:
					return this.GetSelectedGraphicsGeometry();
				case KmlExportBound.Features:
					return GetSelectedFeaturesGeometry(layer);
				default:
					return null;
			}
		}

		/// <summary>
		/// Reads every selected row with an empty query filter and a recycling cursor, so ShapeCopy
		/// is taken for each feature. Empty shapes are skipped, each shape is simplified, and the
		/// shapes are unioned. A union that throws a COMException drops that shape and keeps the
		/// geometry gathered so far. The result is null when there is no selection or no non-empty
		/// shape. The cursor is released in finally.
		/// </summary>
		static IGeometry GetSelectedFeaturesGeometry(ILayer layer)
		{
			if (layer == null)
				throw new ArgumentNullException("layer");

			var b = layer as IFeatureSelection;
			if (b == null)
				return null;
			var c = b.SelectionSet;
			if (c == null)
				return null;

			ICursor d = null;
			try
			{
				IQueryFilter e = new QueryFilterClass();
				c.Search(e, true, out d);
				var f = d as IFeatureCursor;
				if (f == null)
					return null;

				IGeometry g = null;
				while (true)
				{
					var h = f.NextFeature();
					if (h == null)
						break;
					var i = h.ShapeCopy;
					if (GeometryUtils.IsNullOrEmpty(i))
						continue;
					GeometryUtils.Simplify<IGeometry>(i);
					if (g == null)
						g = i;
					else
					{
						try
						{
							g = ((ITopologicalOperator)g).Union(i);
						}
						catch (COMException)
						{
						}
					}
				}
				return g;
			}
			finally
			{
				if (d != null)
					Marshal.ReleaseComObject(d);
			}
		}

		/// <summary>
		/// Only fill-shape elements that have a geometry count. Each geometry is cloned before it
		/// is densified and simplified, so the graphic element itself is not changed. The union is
		/// cloned once more before return, and the result is null if no element qualified.
		/// </summary>
		IGeometry GetSelectedGraphicsGeometry()
		{
			var a = this.Map as IGraphicsContainerSelect;
			if (a == null)
				return null;

			var b = a.SelectedElements;
			if (b == null)
				return null;

			IGeometry c = null;
			b.Reset();
			IElement d;
			while ((d = b.Next()) != null)
			{
				if (!(d is IFillShapeElement) || d.Geometry == null)
					continue;
				var e = GeometryUtils.Clone<IGeometry>(d.Geometry);
				var f = e as IPolycurve;
				if (f != null)
					f.Densify(-1, -1);
				GeometryUtils.Simplify<IGeometry>(e);
				c = c != null ? ((ITopologicalOperator)c).Union(e) : e;
			}
			if (c != null)
				return GeometryUtils.Clone<IGeometry>(c);
			return null;
		}

		/// <summary>
		/// Resizing before the handle exists is ignored.
		/// </summary>
		private void comboBox_SizeChanged(object a, EventArgs e)
		{
			if (this.IsHandleCreated)
				((ComboBox)a).AdjustDropDownWidthByItems();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null) this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout code. Option controls bind with OnPropertyChanged, so the option objects
		/// update as soon as a control changes. The bound radio Tags "0", "1" and "2" are what
		/// ExportBound reads.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportToKmlForm));
			this.labelGroupBox = new System.Windows.Forms.GroupBox();
			this.selectLabelFieldComboBox = new System.Windows.Forms.ComboBox();
			this.commonOptionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.showLabelsCheckBox = new System.Windows.Forms.CheckBox();
			this.classifyGroupBox = new System.Windows.Forms.GroupBox();
			this.classifyLabel = new System.Windows.Forms.Label();
			this.classifyByFieldComboBox = new System.Windows.Forms.ComboBox();
			this.createFoldersCheckBox = new System.Windows.Forms.CheckBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.outputPathTextBox = new System.Windows.Forms.TextBox();
			this.outputPathLabel = new System.Windows.Forms.Label();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.boundGroupBox = new System.Windows.Forms.GroupBox();
			this.layerSelector = new BriteTra.UI.Controls.LayerSelector();
			this.baseOnLayerRadioButton = new System.Windows.Forms.RadioButton();
			this.baseOnGraphicsRadioButton = new System.Windows.Forms.RadioButton();
			this.baseOnMapExtentRadioButton = new System.Windows.Forms.RadioButton();
			this.useBoundCheckBox = new System.Windows.Forms.CheckBox();
			this.extrudeGroupBox = new System.Windows.Forms.GroupBox();
			this.use3DViewCheckBox = new System.Windows.Forms.CheckBox();
			this.extrudeOptionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.extrudeOptionsGroupBox = new System.Windows.Forms.GroupBox();
			this.extrudeValueTextBox = new System.Windows.Forms.TextBox();
			this.useConstantValueRadioButton = new System.Windows.Forms.RadioButton();
			this.extrudeAttributeFieldRadioButton = new System.Windows.Forms.RadioButton();
			this.extrudeAttributeFieldComboBox = new System.Windows.Forms.ComboBox();
			this.extrudeCheckBox = new System.Windows.Forms.CheckBox();
			this.altitudeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.altitudeModePanel = new System.Windows.Forms.Panel();
			this.altitudeModeComboBox = new System.Windows.Forms.ComboBox();
			this.altitudeModeLabel = new System.Windows.Forms.Label();
			this.altitudeUnitsPanel = new System.Windows.Forms.Panel();
			this.altitudeUnitComboBox = new System.Windows.Forms.ComboBox();
			this.altitudeUnitLabel = new System.Windows.Forms.Label();
			this.processSelectedFeaturesCheckBox = new System.Windows.Forms.CheckBox();
			this.layerLabel = new System.Windows.Forms.Label();
			this.selectedFeatureCountLabel = new System.Windows.Forms.Label();
			this.layerComboBox = new ObriNo.UI.Controls.SmartComboBox();
			this.labelGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.commonOptionsBindingSource)).BeginInit();
			this.classifyGroupBox.SuspendLayout();
			this.boundGroupBox.SuspendLayout();
			this.extrudeGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.extrudeOptionsBindingSource)).BeginInit();
			this.extrudeOptionsGroupBox.SuspendLayout();
			this.altitudeTableLayoutPanel.SuspendLayout();
			this.altitudeModePanel.SuspendLayout();
			this.altitudeUnitsPanel.SuspendLayout();
			this.SuspendLayout();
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
			resources.ApplyResources(_cancelButton, "_cancelButton");
			this._cancelButton.CausesValidation = false;
			// 
			// labelGroupBox
			// 
			resources.ApplyResources(this.labelGroupBox, "groupBox3");
			this.labelGroupBox.Controls.Add(this.selectLabelFieldComboBox);
			this.labelGroupBox.Controls.Add(this.showLabelsCheckBox);
			this.labelGroupBox.Name = "groupBox3";
			this.labelGroupBox.TabStop = false;
			// 
			// selectLabelFieldComboBox
			// 
			resources.ApplyResources(this.selectLabelFieldComboBox, "selectLabelFieldComboBox");
			this.selectLabelFieldComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonOptionsBindingSource, "LabelField", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.selectLabelFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selectLabelFieldComboBox.FormattingEnabled = true;
			this._helpProvider.SetHelpString(this.selectLabelFieldComboBox, resources.GetString("selectLabelFieldComboBox.HelpString"));
			this.selectLabelFieldComboBox.Name = "selectLabelFieldComboBox";
			this.selectLabelFieldComboBox.SizeChanged += new System.EventHandler(this.comboBox_SizeChanged);
			// 
			// commonOptionsBindingSource
			// 
			this.commonOptionsBindingSource.DataSource = typeof(BriteTra.ExportToKml.KmlCommonOptions);
			// 
			// showLabelsCheckBox
			// 
			resources.ApplyResources(this.showLabelsCheckBox, "checkBoxLabel");
			this.showLabelsCheckBox.Checked = true;
			this.showLabelsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.showLabelsCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonOptionsBindingSource, "ShowLabels", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.showLabelsCheckBox, resources.GetString("checkBoxLabel.HelpString"));
			this.showLabelsCheckBox.Name = "checkBoxLabel";
			this.showLabelsCheckBox.UseVisualStyleBackColor = true;
			this.showLabelsCheckBox.CheckedChanged += new System.EventHandler(this.showLabelsCheckBox_CheckedChanged);
			// 
			// classifyGroupBox
			// 
			resources.ApplyResources(this.classifyGroupBox, "groupBoxClassifyFeatures");
			this.classifyGroupBox.Controls.Add(this.classifyLabel);
			this.classifyGroupBox.Controls.Add(this.classifyByFieldComboBox);
			this.classifyGroupBox.Controls.Add(this.createFoldersCheckBox);
			this.classifyGroupBox.Name = "groupBoxClassifyFeatures";
			this.classifyGroupBox.TabStop = false;
			// 
			// classifyLabel
			// 
			resources.ApplyResources(this.classifyLabel, "cas");
			this.classifyLabel.Name = "cas";
			// 
			// classifyByFieldComboBox
			// 
			resources.ApplyResources(this.classifyByFieldComboBox, "classifyByFieldComboBox");
			this.classifyByFieldComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonOptionsBindingSource, "ClassField", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.classifyByFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.classifyByFieldComboBox.FormattingEnabled = true;
			this._helpProvider.SetHelpString(this.classifyByFieldComboBox, resources.GetString("classifyByFieldComboBox.HelpString"));
			this.classifyByFieldComboBox.Name = "classifyByFieldComboBox";
			this.classifyByFieldComboBox.SizeChanged += new System.EventHandler(this.comboBox_SizeChanged);
			// 
			// createFoldersCheckBox
			// 
			resources.ApplyResources(this.createFoldersCheckBox, "checkBoxCreateFolders");
			this.createFoldersCheckBox.Checked = true;
			this.createFoldersCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.createFoldersCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonOptionsBindingSource, "CreateFolders", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.createFoldersCheckBox, resources.GetString("checkBoxCreateFolders.HelpString"));
			this.createFoldersCheckBox.Name = "checkBoxCreateFolders";
			this.createFoldersCheckBox.UseVisualStyleBackColor = true;
			this.createFoldersCheckBox.CheckedChanged += new System.EventHandler(this.createFoldersCheckBox_CheckedChanged);
			// 
			// browseButton
			// 
			resources.ApplyResources(this.browseButton, "buttonBrowse");
			this.browseButton.BackgroundImage = global::BriteTra.Properties.Resources.dcm;
			this.browseButton.Cursor = System.Windows.Forms.Cursors.Default;
			this._helpProvider.SetHelpString(this.browseButton, resources.GetString("buttonBrowse.HelpString"));
			this.browseButton.Name = "buttonBrowse";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// outputPathTextBox
			// 
			resources.ApplyResources(this.outputPathTextBox, "outputPathTextBox");
			this.outputPathTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.outputPathTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this._helpProvider.SetHelpString(this.outputPathTextBox, resources.GetString("outputPathTextBox.HelpString"));
			this.outputPathTextBox.Name = "outputPathTextBox";
			this.outputPathTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.outputPathTextBox_Validating);
			// 
			// outputPathLabel
			// 
			resources.ApplyResources(this.outputPathLabel, "label4");
			this.outputPathLabel.Name = "label4";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "kml";
			resources.ApplyResources(this.saveFileDialog, "cbe");
			// 
			// boundGroupBox
			// 
			resources.ApplyResources(this.boundGroupBox, "groupBoxBoundExtent");
			this.boundGroupBox.Controls.Add(this.layerSelector);
			this.boundGroupBox.Controls.Add(this.baseOnLayerRadioButton);
			this.boundGroupBox.Controls.Add(this.baseOnGraphicsRadioButton);
			this.boundGroupBox.Controls.Add(this.baseOnMapExtentRadioButton);
			this.boundGroupBox.Controls.Add(this.useBoundCheckBox);
			this.boundGroupBox.Name = "groupBoxBoundExtent";
			this.boundGroupBox.TabStop = false;
			// 
			// layerSelector
			// 
			resources.ApplyResources(this.layerSelector, "layerSelector");
			this._helpProvider.SetHelpString(this.layerSelector, resources.GetString("layerSelector.HelpString"));
			this.layerSelector.Name = "layerSelector";
			// 
			// baseOnLayerRadioButton
			// 
			resources.ApplyResources(this.baseOnLayerRadioButton, "radioButtonBaseOnLayer");
			this._helpProvider.SetHelpString(this.baseOnLayerRadioButton, resources.GetString("radioButtonBaseOnLayer.HelpString"));
			this.baseOnLayerRadioButton.Name = "radioButtonBaseOnLayer";
			this.baseOnLayerRadioButton.Tag = "2";
			this.baseOnLayerRadioButton.UseVisualStyleBackColor = true;
			this.baseOnLayerRadioButton.CheckedChanged += new System.EventHandler(this.baseOnLayerRadioButton_CheckedChanged);
			// 
			// baseOnGraphicsRadioButton
			// 
			resources.ApplyResources(this.baseOnGraphicsRadioButton, "radioButtonBaseOnGraphics");
			this._helpProvider.SetHelpString(this.baseOnGraphicsRadioButton, resources.GetString("radioButtonBaseOnGraphics.HelpString"));
			this.baseOnGraphicsRadioButton.Name = "radioButtonBaseOnGraphics";
			this.baseOnGraphicsRadioButton.Tag = "1";
			this.baseOnGraphicsRadioButton.UseVisualStyleBackColor = true;
			// 
			// baseOnMapExtentRadioButton
			// 
			resources.ApplyResources(this.baseOnMapExtentRadioButton, "radioButtonBaseOnMapExtent");
			this.baseOnMapExtentRadioButton.Checked = true;
			this._helpProvider.SetHelpString(this.baseOnMapExtentRadioButton, resources.GetString("radioButtonBaseOnMapExtent.HelpString"));
			this.baseOnMapExtentRadioButton.Name = "radioButtonBaseOnMapExtent";
			this.baseOnMapExtentRadioButton.TabStop = true;
			this.baseOnMapExtentRadioButton.Tag = "0";
			this.baseOnMapExtentRadioButton.UseVisualStyleBackColor = true;
			// 
			// useBoundCheckBox
			// 
			resources.ApplyResources(this.useBoundCheckBox, "checkBoxBoundReproject");
			this.useBoundCheckBox.Checked = true;
			this.useBoundCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.useBoundCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonOptionsBindingSource, "UseBound", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.useBoundCheckBox, resources.GetString("checkBoxBoundReproject.HelpString"));
			this.useBoundCheckBox.Name = "checkBoxBoundReproject";
			this.useBoundCheckBox.UseVisualStyleBackColor = true;
			this.useBoundCheckBox.CheckedChanged += new System.EventHandler(this.useBoundCheckBox_CheckedChanged);
			// 
			// extrudeGroupBox
			// 
			resources.ApplyResources(this.extrudeGroupBox, "groupBox1");
			this.extrudeGroupBox.Controls.Add(this.use3DViewCheckBox);
			this.extrudeGroupBox.Controls.Add(this.extrudeOptionsGroupBox);
			this.extrudeGroupBox.Controls.Add(this.extrudeCheckBox);
			this.extrudeGroupBox.Controls.Add(this.altitudeTableLayoutPanel);
			this.extrudeGroupBox.Name = "groupBox1";
			this.extrudeGroupBox.TabStop = false;
			// 
			// use3DViewCheckBox
			// 
			resources.ApplyResources(this.use3DViewCheckBox, "use3DViewCheckBox");
			this.use3DViewCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.extrudeOptionsBindingSource, "Use3DView", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.use3DViewCheckBox, resources.GetString("use3DViewCheckBox.HelpString"));
			this.use3DViewCheckBox.Name = "use3DViewCheckBox";
			this.use3DViewCheckBox.UseVisualStyleBackColor = true;
			// 
			// extrudeOptionsBindingSource
			// 
			this.extrudeOptionsBindingSource.DataSource = typeof(BriteTra.ExportToKml.KmlExtrudeOptions);
			// 
			// extrudeOptionsGroupBox
			// 
			resources.ApplyResources(this.extrudeOptionsGroupBox, "extrudeOptionsGroupBox");
			this.extrudeOptionsGroupBox.Controls.Add(this.extrudeValueTextBox);
			this.extrudeOptionsGroupBox.Controls.Add(this.useConstantValueRadioButton);
			this.extrudeOptionsGroupBox.Controls.Add(this.extrudeAttributeFieldRadioButton);
			this.extrudeOptionsGroupBox.Controls.Add(this.extrudeAttributeFieldComboBox);
			this.extrudeOptionsGroupBox.Name = "extrudeOptionsGroupBox";
			this.extrudeOptionsGroupBox.TabStop = false;
			// 
			// extrudeValueTextBox
			// 
			resources.ApplyResources(this.extrudeValueTextBox, "extrudeValueTextBox");
			this.extrudeValueTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.extrudeOptionsBindingSource, "ExtrudeValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.extrudeValueTextBox, resources.GetString("extrudeValueTextBox.HelpString"));
			this.extrudeValueTextBox.Name = "extrudeValueTextBox";
			this.extrudeValueTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.extrudeValueTextBox_Validating);
			// 
			// useConstantValueRadioButton
			// 
			resources.ApplyResources(this.useConstantValueRadioButton, "useConstantValueRadioButton");
			this.useConstantValueRadioButton.Checked = true;
			this._helpProvider.SetHelpString(this.useConstantValueRadioButton, resources.GetString("useConstantValueRadioButton.HelpString"));
			this.useConstantValueRadioButton.Name = "useConstantValueRadioButton";
			this.useConstantValueRadioButton.TabStop = true;
			this.useConstantValueRadioButton.UseVisualStyleBackColor = true;
			this.useConstantValueRadioButton.CheckedChanged += new System.EventHandler(this.useConstantValueRadioButton_CheckedChanged);
			// 
			// extrudeAttributeFieldRadioButton
			// 
			resources.ApplyResources(this.extrudeAttributeFieldRadioButton, "fieldRadioButton");
			this.extrudeAttributeFieldRadioButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.extrudeOptionsBindingSource, "ExtrudeByField", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.extrudeAttributeFieldRadioButton, resources.GetString("extrudeAttributeFieldRadioButton.HelpString"));
			this.extrudeAttributeFieldRadioButton.Name = "fieldRadioButton";
			this.extrudeAttributeFieldRadioButton.UseVisualStyleBackColor = true;
			this.extrudeAttributeFieldRadioButton.CheckedChanged += new System.EventHandler(this.extrudeAttributeFieldRadioButton_CheckedChanged);
			// 
			// extrudeAttributeFieldComboBox
			// 
			resources.ApplyResources(this.extrudeAttributeFieldComboBox, "extrudeAttributeFieldComboBox");
			this.extrudeAttributeFieldComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.extrudeOptionsBindingSource, "FieldName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.extrudeAttributeFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.extrudeAttributeFieldComboBox.FormattingEnabled = true;
			this._helpProvider.SetHelpString(this.extrudeAttributeFieldComboBox, resources.GetString("extrudeAttributeFieldComboBox.HelpString"));
			this.extrudeAttributeFieldComboBox.Name = "extrudeAttributeFieldComboBox";
			this.extrudeAttributeFieldComboBox.SizeChanged += new System.EventHandler(this.comboBox_SizeChanged);
			// 
			// extrudeCheckBox
			// 
			resources.ApplyResources(this.extrudeCheckBox, "checkBoxExtrude");
			this.extrudeCheckBox.Checked = true;
			this.extrudeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.extrudeCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonOptionsBindingSource, "Extrude", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.extrudeCheckBox, resources.GetString("checkBoxExtrude.HelpString"));
			this.extrudeCheckBox.Name = "checkBoxExtrude";
			this.extrudeCheckBox.UseVisualStyleBackColor = true;
			this.extrudeCheckBox.CheckedChanged += new System.EventHandler(this.extrudeCheckBox_CheckedChanged);
			// 
			// altitudeTableLayoutPanel
			// 
			resources.ApplyResources(this.altitudeTableLayoutPanel, "tableLayoutPanel1");
			this.altitudeTableLayoutPanel.Controls.Add(this.altitudeModePanel, 0, 0);
			this.altitudeTableLayoutPanel.Controls.Add(this.altitudeUnitsPanel, 1, 0);
			this.altitudeTableLayoutPanel.Name = "tableLayoutPanel1";
			// 
			// altitudeModePanel
			// 
			this.altitudeModePanel.Controls.Add(this.altitudeModeComboBox);
			this.altitudeModePanel.Controls.Add(this.altitudeModeLabel);
			resources.ApplyResources(this.altitudeModePanel, "panelAltitudeMode");
			this.altitudeModePanel.Name = "panelAltitudeMode";
			// 
			// altitudeModeComboBox
			// 
			resources.ApplyResources(this.altitudeModeComboBox, "altitudeModeComboBox");
			this.altitudeModeComboBox.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.extrudeOptionsBindingSource, "ExtrudeAltMode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.altitudeModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.altitudeModeComboBox.FormattingEnabled = true;
			this._helpProvider.SetHelpString(this.altitudeModeComboBox, resources.GetString("altitudeModeComboBox.HelpString"));
			this.altitudeModeComboBox.Name = "altitudeModeComboBox";
			this.altitudeModeComboBox.SizeChanged += new System.EventHandler(this.comboBox_SizeChanged);
			// 
			// altitudeModeLabel
			// 
			resources.ApplyResources(this.altitudeModeLabel, "altitudeModeLabel");
			this.altitudeModeLabel.Name = "altitudeModeLabel";
			// 
			// altitudeUnitsPanel
			// 
			this.altitudeUnitsPanel.Controls.Add(this.altitudeUnitComboBox);
			this.altitudeUnitsPanel.Controls.Add(this.altitudeUnitLabel);
			resources.ApplyResources(this.altitudeUnitsPanel, "panelAltitudeUnits");
			this.altitudeUnitsPanel.Name = "panelAltitudeUnits";
			// 
			// altitudeUnitComboBox
			// 
			resources.ApplyResources(this.altitudeUnitComboBox, "altitudeUnitComboBox");
			this.altitudeUnitComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.altitudeUnitComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.altitudeUnitComboBox.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.extrudeOptionsBindingSource, "ExtrudeAltUnits", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.altitudeUnitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.altitudeUnitComboBox.FormattingEnabled = true;
			this._helpProvider.SetHelpString(this.altitudeUnitComboBox, resources.GetString("altitudeUnitComboBox.HelpString"));
			this.altitudeUnitComboBox.Name = "altitudeUnitComboBox";
			this.altitudeUnitComboBox.SizeChanged += new System.EventHandler(this.comboBox_SizeChanged);
			// 
			// altitudeUnitLabel
			// 
			resources.ApplyResources(this.altitudeUnitLabel, "altitudeUnitLabel");
			this.altitudeUnitLabel.Name = "altitudeUnitLabel";
			// 
			// processSelectedFeaturesCheckBox
			// 
			resources.ApplyResources(this.processSelectedFeaturesCheckBox, "processSelectedFeaturesCheckBox");
			this.processSelectedFeaturesCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonOptionsBindingSource, "BySelection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this._helpProvider.SetHelpString(this.processSelectedFeaturesCheckBox, resources.GetString("processSelectedFeaturesCheckBox.HelpString"));
			this.processSelectedFeaturesCheckBox.Name = "processSelectedFeaturesCheckBox";
			this.processSelectedFeaturesCheckBox.UseVisualStyleBackColor = true;
			// 
			// layerLabel
			// 
			resources.ApplyResources(this.layerLabel, "label1");
			this.layerLabel.Name = "label1";
			// 
			// selectedFeatureCountLabel
			// 
			resources.ApplyResources(this.selectedFeatureCountLabel, "selectedFeatureCountLabel");
			this.selectedFeatureCountLabel.Name = "selectedFeatureCountLabel";
			// 
			// layerComboBox
			// 
			resources.ApplyResources(this.layerComboBox, "layerComboBox");
			this.layerComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.layerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.layerComboBox.FormattingEnabled = true;
			this._helpProvider.SetHelpString(this.layerComboBox, resources.GetString("layerComboBox.HelpString"));
			this.layerComboBox.Name = "layerComboBox";
			this.layerComboBox.UseLevel = true;
			this.layerComboBox.SelectedIndexChanged += new System.EventHandler(this.layerComboBox_SelectedIndexChanged);
			// 
			// ExportToKmlForm
			// 
			this.AcceptButton = this._okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
			this.CancelButton = this._cancelButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.layerComboBox);
			this.Controls.Add(this.extrudeGroupBox);
			this.Controls.Add(this.boundGroupBox);
			this.Controls.Add(this.outputPathTextBox);
			this.Controls.Add(this.selectedFeatureCountLabel);
			this.Controls.Add(this.classifyGroupBox);
			this.Controls.Add(this.layerLabel);
			this.Controls.Add(this.processSelectedFeaturesCheckBox);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.outputPathLabel);
			this.Controls.Add(this.labelGroupBox);
			this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.Name = "ExportToKmlForm";
			this.ShowInTaskbar = false;
			this.Controls.SetChildIndex(this.labelGroupBox, 0);
			this.Controls.SetChildIndex(this.outputPathLabel, 0);
			this.Controls.SetChildIndex(this.browseButton, 0);
			this.Controls.SetChildIndex(this.processSelectedFeaturesCheckBox, 0);
			this.Controls.SetChildIndex(this.layerLabel, 0);
			this.Controls.SetChildIndex(this.classifyGroupBox, 0);
			this.Controls.SetChildIndex(this.selectedFeatureCountLabel, 0);
			this.Controls.SetChildIndex(this.outputPathTextBox, 0);
			this.Controls.SetChildIndex(this.boundGroupBox, 0);
			this.Controls.SetChildIndex(this.extrudeGroupBox, 0);
			this.Controls.SetChildIndex(this._cancelButton, 0);
			this.Controls.SetChildIndex(this._okButton, 0);
			this.Controls.SetChildIndex(this._helpButton, 0);
			this.Controls.SetChildIndex(this.layerComboBox, 0);
			this.labelGroupBox.ResumeLayout(false);
			this.labelGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.commonOptionsBindingSource)).EndInit();
			this.classifyGroupBox.ResumeLayout(false);
			this.classifyGroupBox.PerformLayout();
			this.boundGroupBox.ResumeLayout(false);
			this.boundGroupBox.PerformLayout();
			this.extrudeGroupBox.ResumeLayout(false);
			this.extrudeGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.extrudeOptionsBindingSource)).EndInit();
			this.extrudeOptionsGroupBox.ResumeLayout(false);
			this.extrudeOptionsGroupBox.PerformLayout();
			this.altitudeTableLayoutPanel.ResumeLayout(false);
			this.altitudeModePanel.ResumeLayout(false);
			this.altitudeModePanel.PerformLayout();
			this.altitudeUnitsPanel.ResumeLayout(false);
			this.altitudeUnitsPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox labelGroupBox;
		private System.Windows.Forms.CheckBox showLabelsCheckBox;
		private System.Windows.Forms.ComboBox selectLabelFieldComboBox;
		private System.Windows.Forms.GroupBox classifyGroupBox;
		private System.Windows.Forms.Label classifyLabel;
		private System.Windows.Forms.ComboBox classifyByFieldComboBox;
		private System.Windows.Forms.CheckBox createFoldersCheckBox;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.TextBox outputPathTextBox;
		private System.Windows.Forms.Label outputPathLabel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.GroupBox boundGroupBox;
		private System.Windows.Forms.CheckBox useBoundCheckBox;
		private System.Windows.Forms.RadioButton baseOnLayerRadioButton;
		private System.Windows.Forms.RadioButton baseOnGraphicsRadioButton;
		private System.Windows.Forms.RadioButton baseOnMapExtentRadioButton;
		private BriteTra.UI.Controls.LayerSelector layerSelector;
		private System.Windows.Forms.GroupBox extrudeGroupBox;
		private System.Windows.Forms.CheckBox extrudeCheckBox;
		private System.Windows.Forms.GroupBox extrudeOptionsGroupBox;
		private System.Windows.Forms.ComboBox extrudeAttributeFieldComboBox;
		private System.Windows.Forms.TextBox extrudeValueTextBox;
		private System.Windows.Forms.RadioButton useConstantValueRadioButton;
		private System.Windows.Forms.RadioButton extrudeAttributeFieldRadioButton;
		private System.Windows.Forms.Label altitudeUnitLabel;
		private System.Windows.Forms.Label altitudeModeLabel;
		private System.Windows.Forms.ComboBox altitudeUnitComboBox;
		private System.Windows.Forms.ComboBox altitudeModeComboBox;
		private System.Windows.Forms.CheckBox use3DViewCheckBox;
		private System.Windows.Forms.CheckBox processSelectedFeaturesCheckBox;
		private System.Windows.Forms.Label layerLabel;
		private System.Windows.Forms.Label selectedFeatureCountLabel;
		private System.Windows.Forms.TableLayoutPanel altitudeTableLayoutPanel;
		private System.Windows.Forms.Panel altitudeModePanel;
		private System.Windows.Forms.Panel altitudeUnitsPanel;
		/// <summary>
		/// These hold the KmlCommonOptions and KmlExtrudeOptions instances exposed by CommonOptions
		/// and ExtrudeOptions.
		/// </summary>
		private System.Windows.Forms.BindingSource commonOptionsBindingSource;
		private System.Windows.Forms.BindingSource extrudeOptionsBindingSource;
		private ObriNo.UI.Controls.SmartComboBox layerComboBox;
	}
}
