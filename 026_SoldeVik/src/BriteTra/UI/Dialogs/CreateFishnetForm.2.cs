/*
 * A dialog collects fishnet-creation settings and exposes them as typed properties. These cover
 * extent source, cell shape and size, sheet layout and anchor corner, index styles, border layer,
 * output location and geometry type. The constructor fills the combo boxes, sets default names and
 * numeric ranges, and installs the layer filter. The Map setter passes the map on to the layer
 * selector, and OnLoad finishes set-up only outside the designer. Most getters read straight from
 * controls, with a fallback when a combo has no valid selection. Setters check ranges or enum
 * values before writing to the controls.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using BriteTra.Executors;
using BriteTra.Resources;
using BriteTra.UI.Controls;
using GeometryTypeComboItem = ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<ESRI.ArcGIS.Geometry.esriGeometryType>;
using CellTypeComboItem = ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<BriteTra.Executors.FishnetCellType>;
using IndexStyleComboItem = ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<BriteTra.Executors.FishnetIndexStyle>;

namespace BriteTra.UI.Dialogs {
	internal partial class CreateFishnetForm : CommandDialogBase {
		/// <summary>
		/// Starts as Table because the OutputType setter rejects the enum's default value, so the
		/// field must begin with a valid non-default member.
		/// </summary>
		private GxTableType _tableType = GxTableType.Table;

		public CreateFishnetForm() {
			this.buj();
			//
			// Prepare data bindings
			//
			((System.Windows.Forms.Control)this.bse).DataBindings.Add("Text", this.brw, "Checked");
			((System.Windows.Forms.Control)this.bsd).DataBindings.Add("Text", this.brv, "Checked");
			//
			this.bsa.DataBindings.Add("Text", this.bsc, "Checked");
			this.brx.DataBindings.Add("Text", this.bsc, "Checked");
			this.bsb.DataBindings.Add("Text", this.bsc, "Checked");
			// Default output name; OutputName returns this text trimmed.
			brx.Text = "Fishnet1";
			//
			this.bse.MinValue = 1;
			// The control accepts 1 up to int.MaxValue, which is wider than the 1 to 10000 range
			// the NumCells setter enforces, so a value typed into the control can exceed what the
			// setter would accept.
			this.bse.MaxValue = int.MaxValue;
			this.bse.Value = 10;
			//
			((System.Windows.Forms.Control)this.bsm).DataBindings.Add("Text", this.bso, "Checked");
			((System.Windows.Forms.Control)this.bsl).DataBindings.Add("Text", this.bsn, "Checked");
			this.bsi.DataBindings.Add("Text", this.bsk, "Checked");
			this.bsf.DataBindings.Add("Text", this.bsk, "Checked");
			this.bsj.DataBindings.Add("Text", this.bsk, "Checked");
			// Default name for the second output; OutputName2 returns it trimmed.
			bsf.Text = "Fishnet1";
			//
			this.bsm.MinValue = 1;
			// Same 1 to int.MaxValue range and default of 10 as bse, while
			// SheetMode_NumberOfCellStaples_NumCellsY only accepts 1 to 10000 when set in code.
			this.bsm.MaxValue = int.MaxValue;
			this.bsm.Value = 10;
			//
			((System.Windows.Forms.Control)this.btq).DataBindings.Add("Text", this.bty, "Checked");
			((System.Windows.Forms.Control)this.btt).DataBindings.Add("Text", this.btx, "Checked");
			((System.Windows.Forms.Control)this.btu).DataBindings.Add("Text", this.btw, "Checked");
			//
			// Cell shape combo box
			//
			this.buj(this.btm, new object[]{
				new CellTypeComboItem(FishnetCellType.Rectangular, Resource.CreateFishnet_ShapeType_Rectangular),
				new CellTypeComboItem(FishnetCellType.Hexagonal, Resource.CreateFishnet_ShapeType_Hexagonal)
			});

			// One array is passed to both bsa and bsi, so the two index-style combos are given the
			// same items in the same order; CellIndexStyle reads bsa and CellIndexStyle2 reads
			// bsi.
			IndexStyleComboItem[] indexStyleItems = new IndexStyleComboItem[] {
				new IndexStyleComboItem(FishnetIndexStyle.NumberStartingWithZero, Resource.CreateFishnet_NumberIndexStyle0),
				new IndexStyleComboItem(FishnetIndexStyle.NumberStartingWithOne, Resource.CreateFishnet_NumberIndexStyle1),
				new IndexStyleComboItem(FishnetIndexStyle.CapitalLetter, Resource.CreateFishnet_CapitalLetterIndexStyle),
			};

			this.buj(this.bsa, indexStyleItems);
			this.buj(this.bsi, indexStyleItems);

			// Only polygon and polyline are offered, which limits what the GeometryType setter
			// will accept.
			this.buj(this.bsz, new object[]{
				new GeometryTypeComboItem(esriGeometryType.esriGeometryPolygon, Resource.CreateFishnet_GeometryType_Polygon),
				new GeometryTypeComboItem(esriGeometryType.esriGeometryPolyline, Resource.CreateFishnet_GeometryType_Polyline),
			});

			// The delegate is built from buj only while buh is null, then set as btc's Filter;
			// BorderLayer later returns whatever btc holds as its selected object.
			if (buh == null) {
				buh = new ObjectSelector<IFeatureLayer>.FilterFunc(buj);
			}
			this.btc.Filter = buh;
		}

		#region Properties

		public override int HelpId { 
			get {
				return 15400; 
			} 
		}

		/// <summary>Gets or sets the map used by the layer selector.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IMap Map {
			get { return buc; }
			// The order is fixed: the field is stored, bvj runs, btc receives the new map, and
			// only then bvl runs, so bvl sees the selector already pointed at the new map.
			set {
				buc = value;
				bvj();
				btc.Map = buc;
				bvl();
			}
		}

		/// <summary>Gets or sets the source of the extent from which to create the fishnet.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FishnetExtentSource ExtentSource {
			// With no selected source in bue, the getter reports CurrentExtent instead of
			// throwing.
			get {
				if (bue == null) {
					return FishnetExtentSource.CurrentExtent;
				} else {
					return bue.dnc;
				}
			}
			set {
				// The first bth item whose dnc equals the value is selected; when none matches,
				// the current selection is left as it was without an error.
				fd item = this.bth.Items.OfType<fd>().FirstOrDefault(i => i.dnc == value);
				if (item != null) {
					this.bth.SelectedItem = item;
				}
			}
		}

		/// <summary>Gets a copy of the extent held by the selected extent source; otherwise, <c>null</c>.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEnvelope Extent {
			// Returns null when there is no source or the source holds no envelope; otherwise it
			// hands back the result of GeometryUtils.Clone, not the held envelope itself.
			get {
				IEnvelope extent = (bue != null) ? bue.dnf : null;
				if (extent == null) {
					return null;
				}
				return GeometryUtils.Clone<IEnvelope>(extent);
			}
		}

		/// <summary>Gets or sets the type of cell of the fishnet.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FishnetCellType CellType {
			// Falls back to Rectangular when nothing is selected or the item holds an undefined
			// value.
			get {
				CellTypeComboItem item = btm.SelectedItem as CellTypeComboItem;
				if(item != null && Enum.IsDefined(typeof(FishnetCellType), item.Value)) {
					return item.Value;
				}
				return FishnetCellType.Rectangular;
			}
			// An undefined value throws. A defined value missing from btm is ignored, and the
			// selection is reassigned only when it would change.
			set {
				if (!Enum.IsDefined(typeof(FishnetCellType), value)) {
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FishnetCellType));
				}
				CellTypeComboItem item = btm.Items.OfType<CellTypeComboItem>().FirstOrDefault(i => i.Value == value);
				if(item != null && !object.ReferenceEquals(btm.SelectedItem, item)) {
					btm.SelectedItem = item;
				}
			}
		}

		/// <summary>Gets or sets the type of the output table.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GxTableType OutputType {
			get {
				return _tableType;
			}
			// Both an undefined value and the enum's default value throw, so OutputType can never
			// return to the default once set.
			set {
				if (!Enum.IsDefined(typeof(GxTableType), value)) {
					throw new InvalidEnumArgumentException("value", (int)value, typeof(GxTableType));
				}
				if (value == default(GxTableType)) {
					throw new ArgumentException(null, "value");
				}
				_tableType = value;
			}
		}

		/// <summary>Gets the Workspace to save the output to.</summary>
		/// <remarks>
		/// <para>If not applicable, it will be <c>null</c>.</para>
		/// </remarks>
		/// <see cref="OutputFeatureDataset"/>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWorkspace OutputWorkspace {
			// bua may hold either a workspace or a feature dataset. For a dataset, its owning
			// workspace is returned, so OutputWorkspace and OutputFeatureDataset can both be
			// non-null at once. Anything else gives null.
			get {
				IWorkspace workspace = bua as IWorkspace;
				if (workspace != null) {
					return workspace;
				}
				IFeatureDataset belongTo = bua as IFeatureDataset;
				if (belongTo != null) {
					return belongTo.Workspace;
				}
				return null;
			}
		}

		/// <summary>Gets the IFeatureDataset to save the output to.</summary>
		/// <see cref="OutputWorkspace"/>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IFeatureDataset OutputFeatureDataset {
			get { return bua as IFeatureDataset; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string OutputFilter {
			get { return btz; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public esriGeometryType GeometryType {
			// Returns esriGeometryNull when nothing valid is selected.
			get {
				GeometryTypeComboItem item = this.bsz.SelectedItem as GeometryTypeComboItem;
				if (item != null && Enum.IsDefined(typeof(esriGeometryType), item.Value)) {
					return item.Value;
				}
				return esriGeometryType.esriGeometryNull;
			}
			// Unlike CellType, a defined value with no matching item throws. For example,
			// esriGeometryPoint is defined but is not one of the two items added in the
			// constructor, so it raises UnsupportedGeometryType.
			set {
				if (!Enum.IsDefined(typeof(esriGeometryType), value)) {
					throw new InvalidEnumArgumentException("value", (int)value, typeof(esriGeometryType));
				}
				GeometryTypeComboItem item = this.bsz.Items.OfType<GeometryTypeComboItem>().FirstOrDefault(i => i.Value == value);
				if(item == null) {
					throw new ArgumentException(Resource.UnsupportedGeometryType, "value");
				}
				if (!object.ReferenceEquals(this.bsz.SelectedItem, item)) {
					this.bsz.SelectedItem = item;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Border {
			get { return this.bte.Value; }
			set { this.bte.Value = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CreateFromFeatures {
			get { return this.bsu.Checked; }
			set { this.bsu.Checked = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CreateFromFeatures_LabelsAsPolyline {
			get { return this.bsw.Checked; }
			set { this.bsw.Checked = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CreateRotated {
			get { return this.bsc.Checked; }
			set { this.bsc.Checked = value; }
		}

		#region Sheet

		/// <summary>Gets or sets the name of the output.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string OutputName {
			// Trimmed only on read: setting "  A " stores the spaces, but the getter returns "A".
			get {
				return brx.Text.Trim();
			}
			set {
				brx.Text = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string OutputName2 {
			get {
				return bsf.Text.Trim();
			}
			set {
				bsf.Text = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AlwaysCreateNew {
			get { return this.bsb.Checked; }
			set { this.bsb.Checked = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseNumberOfCells {
			get {
				return this.brw.Checked;
			}
			// Setting false checks brv instead of clearing brw; the getter reads only brw.
			set {
				if (value) {
					brw.Checked = true;
					return;
				}
				brv.Checked = true;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int NumCells {
			// The setter accepts 1 to 10000 inclusive: 0 or 10001 throws with the formatted range
			// message, while 10000 is stored.
			get { return Convert.ToInt32(bse.Value); }
			set {
				if (value <= 0 || value > 10000) {
					throw new ArgumentOutOfRangeException("value", value, string.Format(Resource.CreateFishnetForm_ValueOutOfRange,1,10000));
				}
				this.bse.Value = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double CellSize {
			get { return this.bsd.Value; }
			set { this.bsd.Value = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SheetMode_NumberOfCellStaples {
			get { return this.bso.Checked; }
			// As with UseNumberOfCells, false is expressed by checking bsn, and the getter reads
			// only bso.
			set {
				if (value) {
					bso.Checked = true;
				}
				else {
					bsn.Checked = true;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SheetMode_NumberOfCellStaples_NumCellsY {
			get { return Convert.ToInt32(bsm.Value); }
			// Same 1 to 10000 bounds as NumCells, applied to bsm.
			set {
				if (value <= 0 || value > 10000) {
					throw new ArgumentOutOfRangeException("value", value, string.Format(Resource.CreateFishnetForm_ValueOutOfRange, 1, 10000));
				}
				this.bsm.Value = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double SheetMode_CellSize {
			get { return this.bsl.Value; }
			set { this.bsl.Value = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FishnetIndexStyle CellIndexStyle {
			// Falls back to NumberStartingWithZero when bsa has no valid selection.
			get {
				IndexStyleComboItem item = this.bsa.SelectedItem as IndexStyleComboItem;
				if (item != null && Enum.IsDefined(typeof(FishnetIndexStyle), item.Value)) {
					return item.Value;
				}
				return FishnetIndexStyle.NumberStartingWithZero;
			}
			// When no item matches a defined value, item is null, so the selection is cleared
			// unless already empty, and the getter then falls back to NumberStartingWithZero.
			set {
				if(!Enum.IsDefined(typeof(FishnetIndexStyle),value)) {
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FishnetIndexStyle));
				}
				IndexStyleComboItem item = this.bsa.Items.OfType<IndexStyleComboItem>().FirstOrDefault(i => i.Value == value);
				if(!object.ReferenceEquals(this.bsa.SelectedItem, item)) {
					this.bsa.SelectedItem = item;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FishnetIndexStyle CellIndexStyle2 {
			get {
				IndexStyleComboItem item = this.bsi.SelectedItem as IndexStyleComboItem;
				if (item != null && Enum.IsDefined(typeof(FishnetIndexStyle), item.Value)) {
					return item.Value;
				}
				return FishnetIndexStyle.NumberStartingWithZero;
			}
			// Same lookup as CellIndexStyle but on bsi, so the two styles are set independently
			// even though both combos were filled from one array.
			set {
				if (!Enum.IsDefined(typeof(FishnetIndexStyle), value)) {
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FishnetIndexStyle));
				}
				IndexStyleComboItem item = this.bsi.Items.OfType<IndexStyleComboItem>().FirstOrDefault(i => i.Value == value);
				if (!object.ReferenceEquals(this.bsi.SelectedItem, item)) {
					this.bsi.SelectedItem = item;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Overlap {
			get { return this.btu.Value; }
			// Zero is accepted and only negative values throw; SheetWidth, SheetHeight and
			// SheetCorner_UpperRight_Value apply the same rule.
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException("value");
				}
				this.btu.Value = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double SheetWidth {
			get { return this.bts.Value; }
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException("value");
				}
				this.bts.Value = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double SheetHeight {
			get { return this.btt.Value; }
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException("value");
				}
				this.btt.Value = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AlwaysCreateEmptyTable {
			get { return this.bsj.Checked; }
			set { this.bsj.Checked = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseFeaturesetIfAvailable {
			get { return this.bsk.Checked; }
			set { this.bsk.Checked = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SheetCorner_Center {
			get {
				return this.bty.Checked;
			}
			// True checks only bty. False clears bty and btw and checks btx, so setting Center to
			// false leaves UpperRight as the active corner.
			set {
				if (value) {
					bty.Checked = true;
					return;
				}
				bty.Checked = false;
				btw.Checked = false;
				btx.Checked = true;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SheetCorner_LowerLeft {
			get {
				return this.btw.Checked;
			}
			// False does not clear btw directly; it checks bty, making Center the fallback.
			set {
				if (value) {
					btw.Checked = true;
					return;
				}
				bty.Checked = true;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SheetCorner_UpperRight {
			get {
				return this.btx.Checked;
			}
			// As with LowerLeft, false falls back to checking bty rather than clearing btx.
			set {
				if (value) {
					btx.Checked = true;
					return;
				}
				bty.Checked = true;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double SheetCorner_UpperRight_Value {
			get { return this.btq.Value; }
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException("value");
				}
				this.btq.Value = value;
			}
		}

		#endregion Sheet

		/// <summary>Returns the layer selected in the layer selector.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IFeatureLayer BorderLayer {
			// May be null when btc has no selection; only layers passing the filter set in the
			// constructor can be selected.
			get { return this.btc.SelectedObject; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectedFeaturesOnly {
			get {
				return this.btd.Checked;
			}
			set {
				this.btd.Checked = value;
			}
		}
		#endregion Properties

		/// <summary>
		/// base.OnLoad runs first so Load handlers fire before bvi, and bvi is skipped whenever the
		/// form or its site reports design mode.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			if (this.DesignMode || (this.Site != null && this.Site.DesignMode)) {
				return;
			}
			bvi();
		}
	}
}
