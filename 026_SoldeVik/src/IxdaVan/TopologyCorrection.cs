/*
 * Flags features of a feature class whose geometries overlap another feature of the same class,
 * and writes per-feature values into attribute fields. Callers pass each feature's geometry and
 * OID to AddEnvelope, then call PrepareEnvelopes. It sorts the collected envelopes, pairs features
 * whose envelopes may touch, fetches and caches their shapes by OID, and tests each pair with the
 * configurable predicate. It then writes 1 or 0 into the field named by FieldName. Tolerance lives
 * in a static on EnvelopeItem, so every checker instance shares it for both sorting and pairing.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

using ESRI.ArcGIS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.DataManagementTools;
using System.Collections.Generic;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.Common.Input;
using SoldeVik.IxdaVan.Core.Interfaces;
using SoldeVik.Common.Environment;
using SoldeVik.Utils.Extensions;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    /// <summary>
    /// Adds a second sort-order property, SortOrder2, to the FieldOrderInfo it extends.
    /// </summary>
    class SpatialSortInfo : FieldOrderInfo
    {
        SpatialSortOrder _order;
        public SpatialSortOrder SortOrder2 { get { return _order; } set { _order = value; } }
    }

    public class OverlapChecker
    {
        /// <summary>
        /// Decides whether two candidate geometries count as overlapping; the OIDs are passed too,
        /// so a replacement predicate can also judge by feature identity.
        /// </summary>
        public delegate Boolean OverlapPredicate(IGeometry s1, IGeometry s2, Int32 i1, Int32 i2);

        /// <summary>
        /// Axis-aligned bounds of one feature's geometry plus its OID, kept so candidate pairs can
        /// be found without loading shapes.
        /// </summary>
        public class EnvelopeItem
        {
            private Double _minX;
            private Double _maxX;
            private Double _minY;
            private Double _maxY;
            /// <summary>
            /// Starts at 0 because the constructor does not set it; FindOverlaps skips items whose
            /// id is negative.
            /// </summary>
            private Int32 _featureId;

            /// <summary>
            /// Static, so a value set through one OverlapChecker's Tolerance applies to the
            /// ordering of every checker's items.
            /// </summary>
            public static Double Tolerance;

            public EnvelopeItem(Double minX = 0d, Double maxX = 0d, Double minY = 0d, Double maxY = 0d)
            {
                _minX = minX;
                _maxX = maxX;
                _minY = minY;
                _maxY = maxY;
            }
            public Double MinX { get { return _minX; } set { _minX = value; } }
            public Double MaxX { get { return _maxX; } set { _maxX = value; } }
            public Double MinY { get { return _minY; } set { _minY = value; } }
            public Double MaxY { get { return _maxY; } set { _maxY = value; } }
            public Int32 FeatureId { get { return _featureId; } set { _featureId = value; } }

            /// <summary>
            /// Orders by MinX, falling back to MinY when the MinX values lie within Tolerance.
            /// Example with Tolerance 0.01: MinX 5.000 versus 5.005 differ by 0.005, so MinY 2
            /// versus 3 decides, and -1 &lt; -0.01 gives true.
            /// </summary>
            public static Boolean operator <(EnvelopeItem l, EnvelopeItem r)
            {
                Double dx = l.MinX - r.MinX;
                if (Math.Abs(dx) < Tolerance)
                {
                    Double dy = l.MinY - r.MinY;
                    return dy < -Tolerance;
                }
                return dx < -Tolerance;
            }
            public static Boolean operator >(EnvelopeItem l, EnvelopeItem r)
            {
                return r < l;
            }
        }

        /// <summary>
        /// Lets List.Sort use the tolerant operator; items that are less than each other in neither
        /// direction compare as equal.
        /// </summary>
        public class EnvelopeComparer : IComparer<EnvelopeItem>
        {
            public Int32 Compare(EnvelopeItem l, EnvelopeItem r)
            {
                if (l < r)
                    return -1;

                if (r < l)
                    return 1;

                return 0;
            }
        }

        /// <summary>
        /// Holds the OIDs of two features whose envelopes passed the pairing test and still need an
        /// exact geometry check.
        /// </summary>
        public class FeaturePair
        {
            private Int32 _first;
            private Int32 _second;
            public FeaturePair(Int32 first = 0, Int32 second = 0)
            {
                First = first; 
                Second = second;
            }
            public Int32 First { get { return _first; } set { _first = value; } }
            public Int32 Second { get { return _second; } set { _second = value; } }
        }

        private IFeatureClass _fc;
        private IFeatureClass _fcClip;
        private string _clusterTolerance;
        private double _lineTolerance;
        private HandlingTopologicalErrors _htErrors;
        private OverlapPredicate _topologyCheck;
        /// <summary>
        /// Envelopes in insertion order until PrepareEnvelopes sorts them in place.
        /// </summary>
        private List<EnvelopeItem> _cache = new List<EnvelopeItem>();
        /// <summary>
        /// Shape copies keyed by OID; entries stay for the life of the checker, so a feature that
        /// appears in many pairs is read from the class once.
        /// </summary>
        private Dictionary<Int32, IGeometry> _cache2 = new Dictionary<Int32, IGeometry>();

        public const string SimPgnFlag = "SimPgnFlag";
        public const string SimLnFlag = "SimLnFlag";
        public const string SmoPgnFlag = "SmoPgnFlag";
        public const string SmoLnFlag = "SmoLnFlag";

        public const string MinTol = "MinTol";
        public const string MaxTol = "MaxTol";

        public OverlapChecker()
        {
            _topologyCheck = CheckOverlaps;
        }

        public IFeatureClass SourceFeatureClass { get { return _fc; } set { _fc = value; } }
        public IFeatureClass TargetFeatureClass { get { return _fcClip; } set { _fcClip = value; } }

        public string FieldName { get { return _clusterTolerance; } set { _clusterTolerance = value; } }
        /// <summary>
        /// Besides storing the value, copies it into the static EnvelopeItem.Tolerance that the
        /// sort comparison reads.
        /// </summary>
        public Double Tolerance { get { return _lineTolerance; } set { EnvelopeItem.Tolerance = _lineTolerance = value; } } 
        public HandlingTopologicalErrors ErrorHandling { get { return _htErrors; } set { _htErrors = value; } }
        public OverlapPredicate Predicate { get { return _topologyCheck; } set { _topologyCheck = value; } }

        /// <summary>
        /// Does nothing when errors are only reported and ignored, which leaves the cache empty so
        /// PrepareEnvelopes has nothing to compare.
        /// </summary>
        public void AddEnvelope(IGeometry g, Int32 oid)
        {
            EnvelopeItem item;
            if (_htErrors == HandlingTopologicalErrors.ReportAndIgnore)
                return;

            IEnvelope env = g.Envelope;
            Double xMin = 0d, xMax = 0d, yMin = 0d, yMax = 0d;
            env.QueryCoords(out xMin, out yMin, out xMax, out yMax);
            item = new EnvelopeItem(xMin, xMax, yMin, yMax);
            item.FeatureId = oid;
            _cache.Add(item);
        }
        /// <summary>
        /// Must run after every AddEnvelope call, because the sort and pairing only see envelopes
        /// already in the cache.
        /// </summary>
        public void PrepareEnvelopes()
        {
            if (_htErrors == HandlingTopologicalErrors.ReportAndIgnore) 
                return;

            // Takes the class out of load-only mode before FlagOverlaps opens an update cursor on
            // it.
            if (_htErrors == HandlingTopologicalErrors.ReportAndFix)
            {
                IFeatureClassLoad fcLoad = _fc as IFeatureClassLoad;
                if (fcLoad != null)
                {
                  if (fcLoad.LoadOnlyMode)
                    fcLoad.LoadOnlyMode = false;
                }
            }

            _cache.Sort(new EnvelopeComparer());

            HashSet<Int32> hs = FindOverlaps();
            
            FlagOverlaps(hs);
        }
        /// <summary>
        /// Copies per-OID values from the two arrays into SimPgnFlag and SmoPgnFlag. The array
        /// index is the OID, so features whose OID falls beyond the array are left unchanged.
        /// </summary>
        public void WriteCoordinates(Double[] simFlag, Double[] smoFlag)
        {
            IFeatureCursor fCur = null;

            try
            {
                fCur = _fc.Update(new QueryFilterClass(), false); // recycling = false !!

                IFeature f;

                Int32 fldSimFlagIdx = _fc.FindField("SimPgnFlag");
                Int32 fldSmoFlagIdx = _fc.FindField("SmoPgnFlag");

                // Returns without writing when either field is missing; AddField can create them
                // first.
                if (fldSimFlagIdx < 0 || fldSmoFlagIdx < 0)
                    return;

                while ((f = fCur.NextFeature()) != null)
                {
                    Int32 oid = f.OID;
                    if (oid < simFlag.Length)
                    {
                        f.set_Value(fldSimFlagIdx, simFlag[oid]);
                        f.set_Value(fldSmoFlagIdx, smoFlag[oid]);
                        fCur.UpdateFeature(f);
                    }
                }
            }
            finally
            {
                // Releasing the COM cursor here frees it even when an update throws, instead of
                // waiting for garbage collection.
                if (fCur != null)
                {
                    if (Marshal.IsComObject(fCur))
                        Marshal.ReleaseComObject(fCur);
                }
            }
        }

        /// <summary>
        /// Builds candidate pairs from the sorted cache, then confirms each with the predicate and
        /// returns the OIDs of every feature in a confirmed pair.
        /// </summary>
        private HashSet<Int32> FindOverlaps()
        {
            IGeometry g1, g2;

            List<FeaturePair> checkList = new List<FeaturePair>();

            for (Int32 i = 0; i < _cache.Count; i++)
            {
                if (_cache[i].FeatureId < 0) continue;
                // Only later items are paired with item i, so each unordered pair is considered
                // once.
                for (Int32 j = i + 1; j < _cache.Count; j++)
                {
                    if (_cache[j].FeatureId >= 0)
                    {
                        double dx = _cache[i].MaxX - _cache[j].MinX;
                        var dy = _cache[i].MaxY - _cache[j].MinY;
                        // A pair qualifies when i's maximum reaches j's minimum on both axes,
                        // within tolerance. Example with tolerance 0.01: MaxX 10 against MinX
                        // 10.005 gives dx -0.005, which is at least -0.01, so it passes.
                        if (dx >= -_lineTolerance && dy >= -_lineTolerance)
                        {
                            checkList.Add(new FeaturePair(_cache[i].FeatureId, _cache[j].FeatureId));
                        }
                    }

                }
            }

            HashSet<Int32> set = new HashSet<int>();

            for (Int32 i = 0; i < checkList.Count; i++)
            {
                Int32 j = checkList[i].First;
                g1 = GetGeomByOid(j);

                Int32 k = checkList[i].Second;
                g2 = GetGeomByOid(k);

                // Empty shapes are never passed to the predicate, so features without geometry are
                // never flagged.
                if (!g1.IsEmpty && !g2.IsEmpty && _topologyCheck(g1, g2, j, k))
                {
                    // Both members of an overlapping pair are flagged, and each OID is stored once
                    // however many pairs it is in.
                    if (!set.Contains(j))
                        set.Add(j);

                    if (set.Contains(k))
                        continue;

                    set.Add(k);
                }
            }
            return set;
        }
        /// <summary>
        /// Default predicate; it relies on the first geometry supporting IRelationalOperator and
        /// ignores the OIDs.
        /// </summary>
        private Boolean CheckOverlaps(IGeometry g1, IGeometry g2, Int32 oid1, Int32 oid2)
        {
            IRelationalOperator ro = g1 as IRelationalOperator;
            return ro.Overlaps(g2);
        }

        private IGeometry GetGeomByOid(Int32 oid)
        {
            if (!_cache2.ContainsKey(oid))
                _cache2.Add(oid, _fc.GetFeature(oid).ShapeCopy);
            return _cache2[oid];
        }

        /// <summary>
        /// Recreates the named field from scratch, with default 0 and editable. Any existing field
        /// with that name is deleted first, so its values are lost. The exclusive schema lock is
        /// held only for the change and returned to shared in the finally block.
        /// </summary>
        public static void AddField(IFeatureClass fc, String name, esriFieldType type)
        {
            ISchemaLock sLock = fc as ISchemaLock;
            try
            {
                if (sLock != null)
                    sLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

                Int32 idx = fc.FindField(name);
                if (idx >= 0)
                {
                    IField fld = fc.Fields.get_Field(idx);
                    fc.DeleteField(fld);
                }

                IFieldEdit fldEdit = new FieldClass();
                fldEdit.Name = name;
                fldEdit.Type = type;
                fldEdit.DefaultValue = 0;
                fldEdit.Editable = true;

                fc.AddField(fldEdit as IField);
            }
            finally
            {
                if (sLock != null)
                    sLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            }
        }
        /// <summary>
        /// Visits every feature in the class, not only flagged ones, so results left by an earlier
        /// run are overwritten with 0.
        /// </summary>
        private void FlagOverlaps(HashSet<int> set)
        {
            IFeatureCursor fCur = null;
            IFeature f;

            try
            {
                fCur = _fc.Update(new QueryFilterClass(), false); // recycling = false !!

                // FieldName holds the flag field's name; if the class has no such field nothing is
                // written.
                Int32 fldOvrlpFlagIdx = _fc.FindField(_clusterTolerance);
                if (fldOvrlpFlagIdx < 0)
                    return;

                const Int32 FALSE = 0;
                const Int32 TRUE = 1;

                while ((f = fCur.NextFeature()) != null)
                {
                    f.set_Value(fldOvrlpFlagIdx, set.Contains(f.OID) ? TRUE : FALSE);
                    fCur.UpdateFeature(f);
                }
            }
            finally
            {
                if (fCur != null)
                {
                    if (Marshal.IsComObject(fCur))
                        Marshal.ReleaseComObject(fCur);
                }
            }
        }
    }
}
