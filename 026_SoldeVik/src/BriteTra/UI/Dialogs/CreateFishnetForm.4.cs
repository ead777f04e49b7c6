/*
 * Supplies the extent sources a fishnet dialog can switch between, plus the shared logic that
 * pushes the chosen source's envelope, spatial reference and grid sizes into the dialog's
 * controls. The abstract fd holds that logic. fe reads the envelope and spatial reference of the
 * dialog's current map view, while ff lists the map's layers in the bri combo box and uses the
 * selected layer's bound. A source is activated with HandleCreated, which loads and restores the
 * combo selection, subscribes to its changes and refreshes every dependent box. It is deactivated
 * with HandleDereated, which unsubscribes and keeps the selection in dmz for the next activation.
 * Each refresh recomputes row and column counts or cell sizes from the envelope and reports
 * out-of-range values through the btl error provider.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Resources;
using static ObriNo.UI.Controls.SmartComboBox;

namespace BriteTra.UI.Dialogs
{
    partial class CreateFishnetForm : CommandDialogBase
    {
        /// <summary>
        /// Extent source tied to the view of the map in dmy.dll; dnf casts that map to IActiveView,
        /// so it reports whatever area is on screen at the moment it is read, not a stored
        /// envelope.
        /// </summary>
        private class fe : fd
        {
            public fe(CreateFishnetForm i_Dialog) : base(i_Dialog) { }

            public override FishnetExtentSource dnc { get { return FishnetExtentSource.CurrentExtent; } }
            public override IEnvelope dnf { get { return ((IActiveView)dmy.dll).Extent; } }
            public override ISpatialReference dng { get { return dmy.dll.SpatialReference; } }
            /// <summary>
            /// Available only while the dialog holds a map.
            /// </summary>
            public override bool dne { get { return dmy.dll != null; } }
            public override string ToString() { return Resource.CreateFishnet_CurrentMapExtent; }
        }
        private partial class ff : fd
        {
            public ff(CreateFishnetForm i_Dialog) : base(i_Dialog) { }

            /// <summary>
            /// Subclasses override this to show btj when the source becomes active; here it stays
            /// hidden.
            /// </summary>
            protected virtual bool DefaultLabelVisible { get { return false; } }

            public override FishnetExtentSource dnc { get { return FishnetExtentSource.LayerExtent; } }
            /// <summary>
            /// Builds the combo items from the map's layers; with no map the list comes back empty.
            /// </summary>
            protected override List<ComboBoxItem<fb>> ComponentBoxItem_GetItems()
            {
                List<ComboBoxItem<fb>> _items = new List<ComboBoxItem<fb>>();

                IMap _map = dmy.dll;
                if (_map != null)
                    _items.AddRange(this.GetLayerItems(_map, this.OnLayerFilter, 0));

                return _items;
            }
            /// <summary>
            /// Envelope and spatial reference come from the fb stored in the selected item, so both
            /// follow dmz rather than the live layer.
            /// </summary>
            public override IEnvelope dnf { get { return dmz.Value.dmv; } }
            public override ISpatialReference dng { get { return dmz.Value.dmw; } }
            public override string ToString() { return Resource.CreateFishnet_LayerExtent; }
            /// <summary>
            /// Enables the combo box and sets btj visibility before the base loads items and
            /// refreshes, so the controls are already in their active state when the first refresh
            /// runs.
            /// </summary>
            public override void HandleCreated()
            {
                dmy.bri.Enabled = true;
                dmy.btj.Visible = this.DefaultLabelVisible;
                base.HandleCreated();
            }
            /// <summary>
            /// Reverse of HandleCreated: hides btj and disables the combo, then the base
            /// unsubscribes and saves the selection.
            /// </summary>
            public override void HandleDereated()
            {
                dmy.btj.Visible = false;
                dmy.bri.Enabled = false;
                base.HandleDereated();
            }
            /// <summary>
            /// Walks only the map's top-level layers by index, passing each with the filter and the
            /// next depth level to bvz; its results are streamed lazily, so layers are read only
            /// when the sequence is enumerated.
            /// </summary>
            protected virtual IEnumerable<ComboBoxItem<fb>> GetLayerItems(IMap i_Map, Func<ILayer, bool> i_Filter, int i_Level)
            {
                for (int i = 0, c = i_Map.LayerCount; i < c; i++)
                {
                    ILayer _layer = i_Map.get_Layer(i);
                    foreach (ComboBoxItem<fb> _subItem in this.bvz(_layer, i_Filter, i_Level + 1))
                        yield return _subItem;
                }
            }
            /// <summary>
            /// The layer's bound is computed once here, so later extent reads use this snapshot
            /// rather than the layer's current extent.
            /// </summary>
            protected ComboBoxItem<fb> LayerItem(ILayer i_Layer)
            {
                return new ComboBoxItem<fb>(
                    new fb() { dmu = i_Layer, dmv = this.GetGeometryBound(i_Layer) },
                    i_Layer.Name,
                    ImageUtils.GetSmallImage(i_Layer)
                );
            }
            /// <summary>
            /// Prefers the dataset extent and falls back to AreaOfInterest; either getter may throw
            /// NotImplementedException, which is swallowed so the next option, or null, is used. A
            /// null or invalid layer gives null.
            /// </summary>
            protected virtual IEnvelope GetGeometryBound(ILayer i_Layer)
            {
                ILayer _layer = i_Layer;
                IEnvelope _bound = null;
                if (_layer != null && _layer.Valid)
                {
                    if (_layer is IGeoDataset)
                    {
                        try { _bound = ((IGeoDataset)_layer).Extent; }
                        catch (NotImplementedException) { }
                    }
                    if (_bound == null)
                    {
                        try { _bound = _layer.AreaOfInterest; }
                        catch (NotImplementedException) { }
                    }
                }
                return _bound;
            }
            /// <summary>
            /// Keeps a layer only if LayerChecker accepts it and its bound is non-empty, so every
            /// listed item carries a usable extent.
            /// </summary>
            protected virtual bool OnLayerFilter(ILayer i_Sender)
            {
                return LayerChecker.IsLayerValid(i_Sender) && !GeometryUtils.IsNullOrEmpty(this.GetGeometryBound(i_Sender));
            }
            /// <summary>
            /// After the shared refresh, hands the selected layer and btj to dmy.buj.
            /// </summary>
            protected override void ComponentBoxItem_Changed()
            {
                base.ComponentBoxItem_Changed();
                dmy.buj(dmz.Value.dmu, dmy.btj, null);
            }
        }
        private abstract partial class fd
        {
            /// <summary>
            /// Fills bri from dnd, reselects the saved item or the first one (null when there are
            /// none), and only then subscribes, so setting SelectedItem here does not fire the
            /// handler; the explicit call afterwards runs the one initial refresh.
            /// </summary>
            public virtual void HandleCreated()
            {
                CreateFishnetForm.buj(dmy.bri, dnd.ToArray());
                if (dmz == null)
                    dmz = dnd.FirstOrDefault();
                dmy.bri.SelectedItem = dmz;
                dmy.bri.SelectedIndexChanged += this.ComponentBoxItem_SelectedChanged;
                this.ComponentBoxItem_Changed();
            }
            /// <summary>
            /// Unsubscribing first keeps later changes to bri made by another source from reaching
            /// this one; the saved item is restored on the next HandleCreated.
            /// </summary>
            public virtual void HandleDereated()
            {
                dmy.bri.SelectedIndexChanged -= this.ComponentBoxItem_SelectedChanged;

                dmz = (ComboBoxItem<fb>)dmy.bri.SelectedItem;
            }
            /// <summary>
            /// Uses as, so a selection that is not a ComboBoxItem&lt;fb&gt; stores null.
            /// </summary>
            void ComponentBoxItem_SelectedChanged(object sender, EventArgs e)
            {
                dmz = dmy.bri.SelectedItem as ComboBoxItem<fb>;
                this.ComponentBoxItem_Changed();
            }
            /// <summary>
            /// dna enables bsr and dnb makes the four extent boxes editable; then the coordinate
            /// system text, extent boxes and grid sizes are refreshed from dnf and dng in that
            /// order.
            /// </summary>
            protected virtual void ComponentBoxItem_Changed()
            {
                dmy.bsr.Enabled = dna;
                dmy.brl.ReadOnly = dmy.brk.ReadOnly = dmy.brm.ReadOnly = dmy.brn.ReadOnly = !dnb;
                this.GeographicCoordinateSystemBox_Set();
                this.ExtentTypeBox_ExtentChanged();
                this.RowSizeBoxes_Set();
                this.ColumnSizeBoxes_Set();
            }
            protected void GeographicCoordinateSystemBox_Set() { ISpatialReference _spatialReference = dng; dmy.bss.Text = _spatialReference != null ? _spatialReference.Name : null; }
            /// <summary>
            /// A null or empty envelope is replaced by a zero envelope in the spatial reference
            /// from duu, so the boxes show zeros instead of stale values; the substitute is local
            /// only and dnf is unchanged. brl gets the left, brk the top, brm the right and brn the
            /// bottom.
            /// </summary>
            protected virtual void ExtentTypeBox_ExtentChanged()
            {
                IEnvelope _ext = dnf;
                if (GeometryUtils.IsNullOrEmpty(_ext))
                {
                    _ext = new EnvelopeClass();
                    _ext.PutCoords(0, 0, 0, 0);
                    _ext.SpatialReference = CreateFishnetForm.duu();
                }
                _ext.QueryCoords(out double _xmin, out double _ymin, out double _xmax, out double _ymax);
                dmy.brl.Value = _xmin;
                dmy.brk.Value = _ymax;
                dmy.brm.Value = _xmax;
                dmy.brn.Value = _ymin;
                this.ExtentBox_Changed(_xmin, _ymin, _xmax, _ymax);
            }
            protected virtual List<ComboBoxItem<fb>> ComponentBoxItem_GetItems() { return new List<ComboBoxItem<fb>>(); }
            /// <summary>
            /// Builds one message per box, starting empty on each call. Example: left 10 and right
            /// 5 put LeftExceedsRight on both x boxes; if buj also rejects 10 against the x domain,
            /// the left box gets a second line with the domain bounds.
            /// </summary>
            protected void ExtentBox_Changed(double i_Left, double i_Bottom, double i_Right, double i_Top)
            {
                string _xMinBoxErrMsg = string.Empty;
                string _xMaxBoxErrMsg = string.Empty;
                string _yMaxBoxErrMsg = string.Empty;
                string _yMinBoxErrMsg = string.Empty;
                if (i_Left > i_Right) _xMaxBoxErrMsg = _xMinBoxErrMsg = Resource.CreateFishnetForm_LeftExceedsRight;
                if (i_Bottom > i_Top) _yMaxBoxErrMsg = _yMinBoxErrMsg = Resource.CreateFishnetForm_BottomExceedsTop;
                // Domain checks run only when the source has a spatial reference; x values are
                // tested against the x domain and y values against the y domain.
                if (dng != null)
                {
                    dng.GetDomain(out double _xDomainMin, out double _xDomainMax, out double _yDomainMin, out double _yDomainMax);
                    if (!CreateFishnetForm.buj(i_Left, _xDomainMin, _xDomainMax))
                        _xMinBoxErrMsg += (_xMinBoxErrMsg.Length > 0 ? Environment.NewLine : string.Empty) + string.Format(Resource.CreateFishnetForm_ExtentOutOfSpatialReferenceDomain, _xDomainMin, _xDomainMax);
                    if (!CreateFishnetForm.buj(i_Right, _xDomainMin, _xDomainMax))
                        _xMaxBoxErrMsg += (_xMaxBoxErrMsg.Length > 0 ? Environment.NewLine : string.Empty) + string.Format(Resource.CreateFishnetForm_ExtentOutOfSpatialReferenceDomain, _xDomainMin, _xDomainMax);
                    if (!CreateFishnetForm.buj(i_Bottom, _yDomainMin, _yDomainMax))
                        _yMinBoxErrMsg += (_yMinBoxErrMsg.Length > 0 ? Environment.NewLine : string.Empty) + string.Format(Resource.CreateFishnetForm_ExtentOutOfSpatialReferenceDomain, _yDomainMin, _yDomainMax);
                    if (!CreateFishnetForm.buj(i_Top, _yDomainMin, _yDomainMax))
                        _yMaxBoxErrMsg += (_yMaxBoxErrMsg.Length > 0 ? Environment.NewLine : string.Empty) + string.Format(Resource.CreateFishnetForm_ExtentOutOfSpatialReferenceDomain, _yDomainMin, _yDomainMax);
                }
                // An empty message clears the box's error; the negative padding of one icon width
                // draws the icon inside the box's right edge.
                dmy.btl.SetError(dmy.brl, _xMinBoxErrMsg);
                dmy.btl.SetIconPadding(dmy.brl, -dmy.btl.Icon.Width);
                dmy.btl.SetError(dmy.brm, _xMaxBoxErrMsg);
                dmy.btl.SetIconPadding(dmy.brm, -dmy.btl.Icon.Width);
                dmy.btl.SetError(dmy.brk, _yMaxBoxErrMsg);
                dmy.btl.SetIconPadding(dmy.brk, -dmy.btl.Icon.Width);
                dmy.btl.SetError(dmy.brn, _yMinBoxErrMsg);
                dmy.btl.SetIconPadding(dmy.brn, -dmy.btl.Icon.Width);
            }
            #region Size
            /// <summary>
            /// dmb chooses which value drives the other. In count mode the height is split: YMin 0,
            /// YMax 1000 and 4 rows give a cell height of 250; zero rows or an empty extent give 0.
            /// The count box bse is flagged when buj rejects the count for 1 to 10000.
            /// </summary>
            public virtual void RowSizeBoxes_Set()
            {
                IEnvelope _ext = dnf;
                if (dmy.dmb)
                {
                    double _rowCount = dmy.dmc;
                    double _cellHeight = _rowCount > 0 && !_ext.IsEmpty ? (_ext.YMax - _ext.YMin) / _rowCount : 0;
                    dmy.dmi = Clamp(_cellHeight, 0, double.MaxValue);
                    string _rowCountBoxErrMsg = string.Empty;
                    if (!CreateFishnetForm.buj(_rowCount, 1, 10000)) _rowCountBoxErrMsg = string.Format(Resource.CreateFishnetForm_ValueOutOfRange, 1, 10000);
                    dmy.btl.SetIconPadding(dmy.bse, -dmy.btl.Icon.Width);
                    dmy.btl.SetError(dmy.bse, _rowCountBoxErrMsg);
                }
                else
                {
                    // Size mode: the row count is the floor of height over cell height, so 1000
                    // over 300 gives 3. An empty extent gives 0, which is raised to 1, and counts
                    // above 10000 are capped. The cell height is checked against the y domain of
                    // the envelope's own spatial reference, with errors going to bsd.
                    double _cellHeight = dmy.dmi;
                    int _rowCount = _ext.IsEmpty ? 0 : (int)Math.Floor((_ext.YMax - _ext.YMin) / _cellHeight);
                    dmy.dmc = (int)Clamp(_rowCount, 1, 10000);
                    string _cellSizeBoxErrMsg = string.Empty;
                    ISpatialReference _spatialReference = _ext.SpatialReference;
                    if (_spatialReference != null)
                    {
                        _spatialReference.GetDomain(out double _xDomainMin, out double _xDomainMax, out double _yDomainMin, out double _yDomainMax);
                        if (!CreateFishnetForm.buj(_cellHeight, _yDomainMin, _yDomainMax)) _cellSizeBoxErrMsg = string.Format(Resource.CreateFishnetForm_ValueOutOfRange, _yDomainMin, _yDomainMax);
                    }
                    dmy.btl.SetIconPadding(dmy.bsd, -dmy.btl.Icon.Width);
                    dmy.btl.SetError(dmy.bsd, _cellSizeBoxErrMsg);
                }
            }
            /// <summary>
            /// Mirrors the row logic along x: dmd selects count mode, where dme columns split the
            /// width into dmh; otherwise dmh yields dme by floor division, clamped to 1 to 10000,
            /// with errors on bsm or bsl.
            /// </summary>
            public virtual void ColumnSizeBoxes_Set()
            {
                IEnvelope _ext = dnf;
                if (dmy.dmd)
                {
                    double _columnCount = dmy.dme;
                    double _cellWidth = _columnCount > 0 && !_ext.IsEmpty ? (_ext.XMax - _ext.XMin) / _columnCount : 0;
                    dmy.dmh = Clamp(_cellWidth, 0, double.MaxValue);
                    string _columnCountBoxErrMsg = string.Empty;
                    if (!CreateFishnetForm.buj(_columnCount, 1, 10000)) _columnCountBoxErrMsg = string.Format(Resource.CreateFishnetForm_ValueOutOfRange, 1, 10000);
                    dmy.btl.SetIconPadding(dmy.bsm, -dmy.btl.Icon.Width);
                    dmy.btl.SetError(dmy.bsm, _columnCountBoxErrMsg);
                }
                else
                {
                    double _cellWidth = dmy.dmh;
                    int _columnCount = _ext.IsEmpty ? 0 : (int)Math.Floor((_ext.XMax - _ext.XMin) / _cellWidth);
                    dmy.dme = (int)Clamp(_columnCount, 1, 10000);
                    string _cellSizeBoxErrMsg = string.Empty;
                    ISpatialReference _spatialReference = _ext.SpatialReference;
                    if (_spatialReference != null)
                    {
                        _spatialReference.GetDomain(out double _xDomainMin, out double _xDomainMax, out double _yDomainMin, out double _yDomainMax);
                        if (!CreateFishnetForm.buj(_cellWidth, _xDomainMin, _xDomainMax)) _cellSizeBoxErrMsg = string.Format(Resource.CreateFishnetForm_ValueOutOfRange, _xDomainMin, _xDomainMax);
                    }
                    dmy.btl.SetIconPadding(dmy.bsl, -dmy.btl.Icon.Width);
                    dmy.btl.SetError(dmy.bsl, _cellSizeBoxErrMsg);
                }
            }
            #endregion
            /// <summary>
            /// Bounds a value between min and max; for example 12000 with 1 and 10000 gives 10000.
            /// NaN fails both comparisons and is returned unchanged.
            /// </summary>
            protected static double Clamp(double i_Value, double i_Min, double i_Max)
            {
                if (i_Value < i_Min) return i_Min;
                if (i_Value > i_Max) return i_Max;
                return i_Value;
            }
        }
    }
}
