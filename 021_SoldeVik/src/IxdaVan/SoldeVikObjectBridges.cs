/*
 * Adapts ArcObjects property sets, raster datasets, raster bands, raster statistics and selection
 * sets to the IXt interfaces in two layers. The inner Esri bridge classes hold the raw ArcObjects
 * object and forward each call to it. The outer wrapper classes hold only a bridge and forward to
 * that. Calls flow from wrapper to bridge to ArcObjects, and any object a call returns is wrapped
 * again at each layer on the way back. Arguments go the other way: they are unwrapped through
 * Bridge and then OriginalObject, PropertySet, QueryFilter or Workspace, and cast back to the
 * ArcObjects type. RasterBandFieldPair and RasterBandFieldMapping record which raster band maps to
 * which field name, and the mapping allows each band and each field name only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
	/// <summary>
	/// Bridge over an IPropertySet that forwards every member one to one; a null set passed to the
	/// constructor fails with NullReferenceException on first use, not at construction.
	/// </summary>
	sealed class EsriPropertySetBridge : SoldeVik.IxdaVan.Core.IXtPropertySetBridge
	{
		readonly IPropertySet _propertySet;

		public EsriPropertySetBridge(IPropertySet bridge)
		{
			_propertySet = bridge;
		}

		#region XtPropertySetBridge Members

		/// <summary>
		/// Exposes the raw IPropertySet as a plain object so that IsEqual on another bridge can
		/// cast it back.
		/// </summary>
		public object PropertySet
		{
			get { return _propertySet; }
		}

		public int Count
		{
			get { return _propertySet.Count; }
		}

		public void GetAllProperties(out object names, out object values)
		{
			_propertySet.GetAllProperties(out names, out values);
		}

		public void GetProperties(object names, out object values)
		{
			_propertySet.GetProperties(names, out values);
		}

		public object GetProperty(string name)
		{
			return _propertySet.GetProperty(name);
		}

		public bool IsEqual(SoldeVik.IxdaVan.Core.IXtPropertySetBridge propertySet)
		{
			// The other bridge's object is cast with as, so a bridge that does not wrap an
			// IPropertySet passes null on to ArcObjects instead of throwing here.
			return _propertySet.IsEqual(propertySet.PropertySet as IPropertySet);
		}

		public void RemoveProperty(string name)
		{
			_propertySet.RemoveProperty(name);
		}

		public void SetProperties(object names, object values)
		{
			_propertySet.SetProperties(names, values);
		}

		public void SetProperty(string name, object Value)
		{
			_propertySet.SetProperty(name, Value);
		}

		#endregion
	}

	/// <summary>
	/// Core-facing side of a property set that knows only the bridge interface, so no ArcObjects
	/// type appears in its signatures.
	/// </summary>
	sealed class PropertySetWrapper : SoldeVik.IxdaVan.Core.IXtPropertySet
	{
		readonly SoldeVik.IxdaVan.Core.IXtPropertySetBridge _bridge;

		public PropertySetWrapper(SoldeVik.IxdaVan.Core.IXtPropertySetBridge bridge)
		{
			_bridge = bridge;
		}

		#region XtPropertySetWrapper Members

		public SoldeVik.IxdaVan.Core.IXtPropertySetBridge Bridge
		{
			get { return _bridge; }
		}

		public int Count
		{
			get { return _bridge.Count; }
		}

		public void GetAllProperties(out object names, out object values)
		{
			_bridge.GetAllProperties(out names, out values);
		}

		public void GetProperties(object names, out object values)
		{
			_bridge.GetProperties(names, out values);
		}

		public object GetProperty(string name)
		{
			return _bridge.GetProperty(name);
		}

		/// <summary>
		/// Compares by handing the other wrapper's bridge down, so the comparison is finally done
		/// by IPropertySet.IsEqual on the two raw sets.
		/// </summary>
		public bool IsEqual(SoldeVik.IxdaVan.Core.IXtPropertySet propertySet)
		{
			return _bridge.IsEqual(propertySet.Bridge);
		}

		public void RemoveProperty(string name)
		{
			_bridge.RemoveProperty(name);
		}

		public void SetProperties(object names, object values)
		{
			_bridge.SetProperties(names, values);
		}

		public void SetProperty(string name, object Value)
		{
			_bridge.SetProperty(name, Value);
		}

		#endregion
	}

	/// <summary>
	/// Bridge over an IRasterDataset that adds a file-system style Path.
	/// </summary>
	sealed class EsriRasterDatasetBridge : SoldeVik.IxdaVan.Core.IXtRasterDatasetBridge
	{
		readonly IRasterDataset _bridge;

		public EsriRasterDatasetBridge(IRasterDataset bridge)
		{
			_bridge = bridge;
		}

		#region XtRasterDatasetBridge Members

		public string Path
		{
			get
			{
				try
				{
					IDataset ds = (IDataset)_bridge;
					// Builds the folder of the workspace plus the dataset name; with folder
					// C:\data and name dem.tif, Path.Combine gives C:\data\dem.tif.
					return System.IO.Path.Combine(WorkspaceUtils.ToStringLikeFolder(ds.Workspace), ds.Name);
				}
				catch { }
				return _bridge.CompleteName;
			}
		}

		public object OriginalObject
		{
			get { return _bridge; }
		}

		#endregion
	}

	/// <summary>
	/// Bridge over an IRasterBand that turns the out-parameter queries of ArcObjects into plain
	/// properties.
	/// </summary>
	sealed class EsriRasterBandBridge : SoldeVik.IxdaVan.Core.IXtRasterBandBridge
	{
		readonly IRasterBand _bridge;

		public EsriRasterBandBridge(IRasterBand bridge)
		{
			_bridge = bridge;
		}

		#region XtRasterBandBridge Members

		public SoldeVik.IxdaVan.Core.IXtTableBridge AttributeTable
		{
			// A new table bridge is built on each read, so two reads return two distinct bridge
			// objects over the band's table.
			get { return new EsriTableBridge(_bridge.AttributeTable); }
		}

		public string Bandname
		{
			get { return _bridge.Bandname; }
		}

		public bool DirectlyOpened
		{
			get { return _bridge.DirectlyOpened; }
			set { _bridge.DirectlyOpened = value; }
		}

        public SoldeVik.IxdaVan.Core.IXtRasterStatisticsBridge Statistics
		{
            // A band without statistics yields null rather than a bridge around null, so callers
            // can test for absence directly.
            get { IRasterStatistics statistics = _bridge.Statistics; return statistics != null ? new EsriRasterStatisticsBridge(statistics) : null; }
		}

		public bool CanCopy
		{
			get { return _bridge.CanCopy(); }
		}

		public void ComputeStatsAndHist()
		{
			_bridge.ComputeStatsAndHist();
		}

		public bool HasColormap
		{
			// HasColormap reports through an out parameter; the getter returns that flag as a
			// bool, as HasStatistics and HasTable do below.
			get { bool hasColormap; _bridge.HasColormap(out hasColormap); return hasColormap; }
		}

		public bool HasStatistics
		{
			get { bool hasStatistics; _bridge.HasStatistics(out hasStatistics); return hasStatistics; }
		}

		public bool HasTable
		{
			get { bool hasTable; _bridge.HasTable(out hasTable); return hasTable; }
		}

		public object OriginalObject
		{
			get { return _bridge; }
		}

		#endregion
	}

	/// <summary>
	/// Bridge over IRasterStatistics; each setter writes straight into the COM object, while Median
	/// and Mode can only be read.
	/// </summary>
	sealed class EsriRasterStatisticsBridge : SoldeVik.IxdaVan.Core.IXtRasterStatisticsBridge
	{
		IRasterStatistics _statistics;

		public EsriRasterStatisticsBridge(IRasterStatistics bridge)
		{
			_statistics = bridge;
		}

		#region XtRasterStatisticsBridge Members

		public object IgnoredValues
		{
			get { return _statistics.IgnoredValues; }
			set { _statistics.IgnoredValues = value; }
		}

		public bool IsValid
		{
			get { return _statistics.IsValid; }
			set { _statistics.IsValid = value; }
		}

		public double Maximum
		{
			get { return _statistics.Maximum; }
			set { _statistics.Maximum = value; }
		}

		public double Mean
		{
			get { return _statistics.Mean; }
			set { _statistics.Mean = value; }
		}

		public double Median
		{
			get { return _statistics.Median; }
		}

		public double Minimum
		{
			get { return _statistics.Minimum; }
			set { _statistics.Minimum = value; }
		}

		public double Mode
		{
			get { return _statistics.Mode; }
		}

		public int SkipFactorX
		{
			get { return _statistics.SkipFactorX; }
			set { _statistics.SkipFactorX = value; }
		}

		public int SkipFactorY
		{
			get { return _statistics.SkipFactorY; }
			set { _statistics.SkipFactorY = value; }
		}

		public double StandardDeviation
		{
			get { return _statistics.StandardDeviation; }
			set { _statistics.StandardDeviation = value; }
		}

		public void Recalculate()
		{
			_statistics.Recalculate();
		}

		#endregion
	}
}

namespace SoldeVik.IxdaVan.Core
{
	/// <summary>
	/// Immutable pair of a band index and a field name; the constructor rejects a negative band and
	/// a null field name.
	/// </summary>
	[Serializable]
	public struct RasterBandFieldPair : IEquatable<RasterBandFieldPair>
	{
		private readonly int _band;
		private readonly string _fieldName;

		public RasterBandFieldPair(int band, string fieldName)
		{
			if (band < 0)
				throw new ArgumentOutOfRangeException("band");
			if (fieldName == null)
				throw new ArgumentNullException("fieldName");
			_band = band;
			_fieldName = fieldName;
		}

		public int Band
		{
			get { return _band; }
		}

		public string FieldName
		{
			get { return _fieldName; }
		}

		public override bool Equals(object obj)
		{
			if (!(obj is RasterBandFieldPair))
				return false;
			else return Equals((RasterBandFieldPair)obj);
		}

		public override int GetHashCode()
		{
			// XOR of the two hashes keeps equal pairs on equal hash codes, as Equals below
			// requires.
			return _band.GetHashCode() ^ _fieldName.GetHashCode();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Formats as bracketed band and field; band 2 and field ELEV give [2; ELEV].
			sb.Append('[').Append(_band).Append("; ").Append(_fieldName).Append(']');
			return sb.ToString();
		}

		#region IEquatable<RasterBandFieldPair> Members

		public bool Equals(RasterBandFieldPair other)
		{
			// string.Equals is ordinal and case-sensitive, so (1, "Elev") and (1, "ELEV") are
			// different pairs.
			return _band.Equals(other._band) && _fieldName.Equals(other._fieldName);
		}

		#endregion
	}

	/// <summary>
	/// Collection of band-to-field pairs bound to one raster layer, whose band count limits which
	/// bands may be added.
	/// </summary>
	public sealed class RasterBandFieldMapping : ICollection<RasterBandFieldPair>
	{
		readonly List<RasterBandFieldPair> _list;
		IRasterLayer _rasterLayer;

		public RasterBandFieldMapping(IRasterLayer rasterLayer)
		{
			if (rasterLayer == null)
				throw new ArgumentNullException("rasterLayer");
			RasterLayer = rasterLayer;
			// Starts with capacity equal to the band count, because Add keeps at most one pair per
			// band.
			_list = new List<RasterBandFieldPair>(rasterLayer.BandCount);
		}

		#region ICollection<RasterBandFieldPair> Members

		public IRasterLayer RasterLayer
		{
			get { return _rasterLayer; }
			private set { _rasterLayer = value; }
		}

		public void Add(RasterBandFieldPair item)
		{
			{
				// The upper bound is read from the layer on each call; with 3 bands the valid
				// indexes are 0, 1 and 2, and 3 throws.
				if (item.Band < 0 || item.Band >= RasterLayer.BandCount)
					throw new ArgumentOutOfRangeException("item", "item.Band; Must be greater than or equal to 0 and less than the band count.");
				// A pair whose band or field name is already present is dropped without error;
				// with (0, "R") stored, both Add(0, "G") and Add(1, "R") leave the list unchanged,
				// so callers must check Count or Contains to notice.
				if (!_list.Exists(p => p.Band.Equals(item.Band) || p.FieldName.Equals(item.FieldName)))
					_list.Add(item);
			}
		}

		public void Add(int band, string fieldName)
		{
			// The pair constructor validates first, so a negative band throws there with parameter
			// name band before the range check in Add runs.
			var pair = new RasterBandFieldPair(band, fieldName);
			Add(pair);
		}

		public void Clear()
		{
			_list.Clear();
		}

		public bool Contains(RasterBandFieldPair item)
		{
			// Matching uses the pair's Equals, so both the band and the exact field name must
			// agree; Remove below works the same way.
			return _list.Contains(item);
		}

		/// <summary>
		/// Implemented explicitly, so CopyTo is reachable only through the ICollection interface,
		/// as is IsReadOnly.
		/// </summary>
		void ICollection<RasterBandFieldPair>.CopyTo(RasterBandFieldPair[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return _list.Count; }
		}

		bool ICollection<RasterBandFieldPair>.IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(RasterBandFieldPair item)
		{
			return _list.Remove(item);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<RasterBandFieldPair> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion
	}

    /// <summary>
    /// Core-side raster band that forwards every member to its bridge and wraps returned tables and
    /// statistics in core types.
    /// </summary>
    public class XtRasterBand : IXtRasterBand
    {
        private IXtRasterBandBridge bridge;

        /// <summary>
        /// object mapper constructor
        /// </summary>
        public XtRasterBand(IXtRasterBandBridge rasterBandBridge)
        {
            this.bridge = rasterBandBridge;
        }

        #region IXtRasterBand Members

        public IXtTable AttributeTable
        {
            // Wraps a fresh XtTableWrapper around a fresh bridge table on each read.
            get { return new global::IxdaVan.XtTableWrapper(bridge.AttributeTable); }
        }

        public string Bandname
        {
            get { return bridge.Bandname; }
        }

        public bool DirectlyOpened
        {
            get { return bridge.DirectlyOpened; }
            set { bridge.DirectlyOpened = value; }
        }
        public IXtRasterStatistics Statistics
        {
            // Passes a null statistics bridge through as null, matching the null handling of the
            // bridge.
            get { IXtRasterStatisticsBridge statistics = bridge.Statistics; return statistics != null ? new XtRasterStatistics(statistics) : null; }
        }
        public bool CanCopy
        {
            get { return bridge.CanCopy; }
        }

        public void ComputeStatsAndHist()
        {
            bridge.ComputeStatsAndHist();
        }

        public bool HasColormap
        {
            get { return bridge.HasColormap; }
        }

        public bool HasStatistics
        {
            get { return bridge.HasStatistics; }
        }

        public bool HasTable
        {
            get { return bridge.HasTable; }
        }

        #endregion

        /// <summary>
        /// Hands back the raw IRasterBand held by the bridge, so ArcObjects code can reach it
        /// without the bridge type.
        /// </summary>
        public object OriginalObject
        {
            get { return bridge.OriginalObject; }
        }

	}

    /// <summary>
    /// Core-side raster dataset that forwards Path and OriginalObject to its bridge.
    /// </summary>
    public class XtRasterDataset : IXtRasterDataset
    {
        private IXtRasterDatasetBridge bridge;

        /// <summary>
        /// object mapper constructor
        /// </summary>
        public XtRasterDataset(IXtRasterDatasetBridge bridge)
        {
            this.bridge = bridge;
        }

        #region IXtRasterDataset Members

        public string Path
        {
            get { return bridge.Path; }
        }

        public object OriginalObject
        {
            get { return bridge.OriginalObject; }
        }

        #endregion
    }

    /// <summary>
    /// Core-side statistics that forwards every read and write to its bridge, which in turn writes
    /// to the COM statistics object.
    /// </summary>
    public class XtRasterStatistics : IXtRasterStatistics
    {
        readonly IXtRasterStatisticsBridge _bridge;
        /// <summary>
        /// object mapper constructor
        /// </summary>
        public XtRasterStatistics(IXtRasterStatisticsBridge rasterStatBridge)
        {
            _bridge = rasterStatBridge;
        }
        #region IXtRasterStatistics Members

        public object IgnoredValues
        {
            get { return _bridge.IgnoredValues; }
            set { _bridge.IgnoredValues = value; }
        }

        public bool IsValid
        {
            get { return _bridge.IsValid; }
            set { _bridge.IsValid = value; }
        }

        public double Maximum
        {
            get { return _bridge.Maximum; }
            set { _bridge.Maximum = value; }
        }

        public double Mean
        {
            get { return _bridge.Mean; }
            set { _bridge.Mean = value; }
        }

        public double Median
        {
            get { return _bridge.Median; }
        }

        public double Minimum
        {
            get { return _bridge.Minimum; }
            set { _bridge.Minimum = value; }
        }

        public double Mode
        {
            get { return _bridge.Mode; }
        }

        public int SkipFactorX
        {
            get { return _bridge.SkipFactorX; }
            set { _bridge.SkipFactorX = value; }
        }

        public int SkipFactorY
        {
            get { return _bridge.SkipFactorY; }
            set { _bridge.SkipFactorY = value; }
        }

        public double StandardDeviation
        {
            get { return _bridge.StandardDeviation; }
            set { _bridge.StandardDeviation = value; }
        }

        public void Recalculate()
        {
            _bridge.Recalculate();
        }

        #endregion
    }
}

namespace IxdaVan
{
	/// <summary>
	/// Bridge over an ISelectionSet; the set operations that produce a new selection return it
	/// inside a new bridge.
	/// </summary>
	sealed class EsriSelectionSetBridge : SoldeVik.IxdaVan.Core.IXtSelectionSetBridge
	{
		ISelectionSet _selSet;
        /// <summary>
        /// The geodatabase helper is created only on the first AddList or RemoveList call, one per
        /// bridge instance, by resolving the COM class from the GUID of GeoDatabaseHelperClass.
        /// </summary>
        readonly Lazy<IGeoDatabaseBridge2> _gdbBridge = new Lazy<IGeoDatabaseBridge2>(() => (IGeoDatabaseBridge2)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID)));

		public EsriSelectionSetBridge(ISelectionSet bridge)
		{
			_selSet = bridge;
		}

		#region XtSelectionSetBridge Members

		public object OriginalObject
		{
			get { return _selSet; }
		}

		public int Count
		{
			get { return _selSet.Count; }
		}

		public SoldeVik.IxdaVan.Core.IXtTableBridge Target
		{
			get { return new EsriTableBridge(_selSet.Target); }
		}

		public void Add(int OID)
		{
			_selSet.Add(OID);
		}

		public void AddList(int count, int[] OIDList)
		{
            // The count argument is not used; the helper receives the whole array by reference, as
            // RemoveList does below.
            _gdbBridge.Value.AddList(_selSet, ref OIDList);
		}

		public SoldeVik.IxdaVan.Core.IXtSelectionSetBridge Combine(SoldeVik.IxdaVan.Core.IXtSelectionSetBridge otherSet, SoldeVik.IxdaVan.Core.XtSetOperation setOp)
		{
			ISelectionSet selectionSet;
			// The other set must wrap a raw ISelectionSet, otherwise the cast throws
			// InvalidCastException; the resulting set comes back through an out parameter and is
			// wrapped in a new bridge.
			_selSet.Combine((ISelectionSet)otherSet.OriginalObject, SoldeVik.IxdaVan.Core.XtGeometryUtils.ToEsriSetOperation(setOp), out selectionSet);
			return new EsriSelectionSetBridge(selectionSet);
		}

		public void MakePermanent()
		{
            _selSet.MakePermanent();
		}

		public void Refresh()
		{
			_selSet.Refresh();
		}

		public void RemoveList(int count, int[] OIDList)
		{
            _gdbBridge.Value.RemoveList(_selSet, ref OIDList);
		}

		public SoldeVik.IxdaVan.Core.IXtCursorBridge Search(SoldeVik.IxdaVan.Core.IXtQueryFilterBridge queryFilter, bool recycling)
		{
			ICursor cursor;
			// A null filter is passed to ArcObjects as null, and the returned cursor is wrapped in
			// a CursorBridge.
			_selSet.Search(queryFilter != null ? (IQueryFilter)queryFilter.QueryFilter : null, recycling, out cursor);
			return new CursorBridge(cursor);
		}

		public SoldeVik.IxdaVan.Core.IXtSelectionSetBridge Select(SoldeVik.IxdaVan.Core.IXtQueryFilterBridge queryFilter, SoldeVik.IxdaVan.Core.XtSelectionType selType, SoldeVik.IxdaVan.Core.XtSelectionOption selOption, SoldeVik.IxdaVan.Core.IXtWorkspaceBridge selectionContainer)
		{
			// The core enums are converted by XtGeometryUtils, and a null filter or container is
			// passed to ArcObjects as null.
			var selSet = _selSet.Select(queryFilter != null ? (IQueryFilter)queryFilter.QueryFilter : null, SoldeVik.IxdaVan.Core.XtGeometryUtils.ToEsriSelectionType(selType), SoldeVik.IxdaVan.Core.XtGeometryUtils.ToEsriSelectionOption(selOption), selectionContainer != null ? (IWorkspace)selectionContainer.Workspace : null);
			return new EsriSelectionSetBridge(selSet);
		}

		#endregion
	}

	/// <summary>
	/// Core-side selection set that unwraps arguments to their bridges and wraps each returned
	/// bridge in a core type.
	/// </summary>
	sealed class SelectionSetWrapper : SoldeVik.IxdaVan.Core.IXtSelectionSet
	{
		SoldeVik.IxdaVan.Core.IXtSelectionSetBridge _bridge;

		public SelectionSetWrapper(SoldeVik.IxdaVan.Core.IXtSelectionSetBridge bridge)
		{
			_bridge = bridge;
		}

		#region XtSelectionSetWrapper Members

		public SoldeVik.IxdaVan.Core.IXtSelectionSetBridge Bridge
		{
			get { return _bridge; }
		}

		public int Count
		{
			get { return _bridge.Count; }
		}

		public SoldeVik.IxdaVan.Core.IXtTable Target
		{
			get { return new XtTableWrapper(_bridge.Target); }
		}

		public void Add(int OID)
		{
			_bridge.Add(OID);
		}

		public void AddList(int count, int[] OIDList)
		{
			_bridge.AddList(count, OIDList);
		}

		public SoldeVik.IxdaVan.Core.IXtSelectionSet Combine(SoldeVik.IxdaVan.Core.IXtSelectionSet otherSet, SoldeVik.IxdaVan.Core.XtSetOperation setOp)
		{
			// Combines through the other wrapper's bridge and wraps the combined bridge in a new
			// wrapper, so the result is a separate object from both inputs.
			return new SelectionSetWrapper(_bridge.Combine(otherSet.Bridge, setOp));
		}

		public void MakePermanent()
		{
			_bridge.MakePermanent();
		}

		public void Refresh()
		{
			_bridge.Refresh();
		}

		public void RemoveList(int count, int[] OIDList)
		{
			_bridge.RemoveList(count, OIDList);
		}

		public SoldeVik.IxdaVan.Core.IXtCursor Search(SoldeVik.IxdaVan.Core.IXtQueryFilter queryFilter, bool recycling)
		{
			// Unwraps the filter to its bridge, keeping null as null, and adapts the returned
			// cursor bridge to the core cursor interface.
			return new CursorAdapter(_bridge.Search(queryFilter != null ? queryFilter.Bridge : null, recycling));
		}

		public SoldeVik.IxdaVan.Core.IXtSelectionSet Select(SoldeVik.IxdaVan.Core.IXtQueryFilter queryFilter, SoldeVik.IxdaVan.Core.XtSelectionType selType, SoldeVik.IxdaVan.Core.XtSelectionOption selOption, SoldeVik.IxdaVan.Core.IXtWorkspace selectionContainer)
		{
			// Unwraps the filter and container to their bridges, keeping null as null, and returns
			// the new selection in a new wrapper.
			return new SelectionSetWrapper(_bridge.Select(queryFilter != null ? queryFilter.Bridge : null, selType, selOption, selectionContainer != null ? selectionContainer.Bridge : null));
		}

		#endregion
	}
}
