/*
 * Steps through the GeoRSS items of one geometry type for an ArcGIS plug-in feature class, either
 * all of them, only the one with a given object id, or only those touching an envelope. The
 * constructor filters the feed and moves to the first record. NextRecord then advances through
 * GetObject, which uses each item's position in the array as its object id. QueryShape and
 * QueryValues read the current item's geometry and its attributes, the attributes through
 * FieldMapping. The end is reported both by IsFinished and by a COMException thrown from
 * NextRecord.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.GeoRss;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss
{
    [ComVisible(false)]
    internal sealed class GeoRssCursor : IPlugInCursorHelper
    {
        #region Constants

        private const string EndOfCursorMessage = "End of GeoRSS Plugin cursor.";

        #endregion

        #region Fields And Properties

        /// <summary>
        /// This is set once the cursor runs out, and after that NextRecord does nothing.
        /// </summary>
        private bool m_isFinished;
        private IFields m_fields;
        /// <summary>
        /// Holds the object id being searched for, or -1 to step through every feature.
        /// </summary>
        private int m_objectIdIndex;
        /// <summary>
        /// Has one entry per field of m_fields, and an entry equal to -1 marks a field that is not
        /// read.
        /// </summary>
        private Array m_readFields;
        private IEnvelope m_envelope;
        private GeoRssGeometryType m_geoRssFeatureType;
        private GeoRssGeometry[] m_features;
        private GeoRssGeometry m_currentFeature;
        private IGeometry m_geometry;

        #endregion

        #region Private Variables

        /// <summary>
        /// Holds the current feature's index in m_features, which is also its object id; it starts
        /// at -1 so the first GetObject call moves to 0.
        /// </summary>
        private int _objectid = -1;
        private int _count;
        /// <summary>
        /// Maps field names to functions that read a value from a GeoRSS item, and QueryValues
        /// leaves any field whose name is not a key unset. Link takes only the first link, or null
        /// when there are none, and Categories are formatted and joined into one string.
        /// </summary>
        private static readonly Dictionary<string, Func<GeoRssGeometry, object>> FieldMapping = new Dictionary<string, Func<GeoRssGeometry, object>>
        {
            {Resources.XTI_GeoRSS_FIELD_ItemId, g => Value(g.RssItem.Id)},
            {Resources.XTI_GeoRSS_FIELD_Title, g => Value(g.RssItem.Title.Text)},
            {Resources.XTI_GeoRSS_FIELD_PublishDate, g => Value(g.RssItem.PublishDate.DateTime)},
            {Resources.XTI_GeoRSS_FIELD_LastUpdated, g => Value(g.RssItem.LastUpdatedTime.DateTime)},
            {Resources.XTI_GeoRSS_FIELD_Link, g => g.RssItem.Links.Any() ? Value(g.RssItem.Links[0].Uri.AbsoluteUri) : null},
            {Resources.XTI_GeoRSS_FIELD_Categories, g =>
                string.Join(Resources.XTI_GeoRSS_CATEGORY_SEPARATOR, g.RssItem.Categories.Select(c => string.Format(Resources.XTI_GeoRSS_CATEGORY_FORMAT, c.Label, c.Name)).ToArray())},
            {Resources.XTI_GeoRSS_FIELD_Elevation, g => g.Elev},
            {Resources.XTI_GeoRSS_FIELD_Floor, g => g.Floor},
            {Resources.XTI_GeoRSS_FIELD_FeatureName, g => g.FeatureName},
            {Resources.XTI_GeoRSS_FIELD_FeatureType, g => g.FeatureType},
            {Resources.XTI_GeoRSS_FIELD_Relationship, g => g.Relationship},
        };
        /// <summary>
        /// There is one reusable geometry per GeoRSS type, with Box and Circle both stored as
        /// polygons; the instances are static, so all cursors of the same type share one object.
        /// </summary>
        private static readonly Dictionary<GeoRssGeometryType, IGeometry> GeometryMapping = new Dictionary<GeoRssGeometryType, IGeometry>
        {
            {GeoRssGeometryType.Box, new PolygonClass()},
            {GeoRssGeometryType.Circle, new PolygonClass()},
            {GeoRssGeometryType.Polygon, new PolygonClass()},
            {GeoRssGeometryType.Point, new PointClass()},
            {GeoRssGeometryType.Line, new PolylineClass()},
        };

        #endregion

        public GeoRssCursor(GeoRssFeed feed, IFields m_fields, int m_objectIDIndex, Array readFields, IEnvelope pSpatialFilterEnv, GeoRssGeometryType geoRssFeatureType)
        {
            this.m_fields = m_fields;
            this.m_objectIdIndex = m_objectIDIndex;
            this.m_readFields = readFields;
            this.m_envelope = pSpatialFilterEnv;
            this.m_geoRssFeatureType = geoRssFeatureType;
            // A null feed gives an empty array, so the cursor finishes at once.
            this.m_features = feed != null ? feed.Geometries.Where(t => t.GeometryType == geoRssFeatureType).ToArray() : new GeoRssGeometry[] {};
            // You can cache the object to return once instead of calling this method for each row.
            this.m_geometry = GeometryMapping[m_geoRssFeatureType];

            // This moves the cursor to the first matching record; the exception that EndOfCursor
            // throws when nothing matches is swallowed here, which leaves IsFinished true.
            try { NextRecord(); } catch { }
        }

        private static object Value(DateTime? d)
        {
            // Dates before 1900, such as year 1 from an unset date, are stored as DBNull, and null
            // passes through unchanged.
            return (d != null && d.Value.Year < 1900) ? DBNull.Value : (object)d;
        }

        private static object Value(string s)
        {
            // Null or empty strings become DBNull, so the field is written as a database null.
            return (string.IsNullOrEmpty(s)) ? DBNull.Value : (object)s;
        }

        [System.Diagnostics.DebuggerHidden]
        private void EndOfCursor()
        {
            m_isFinished = true;
            // 0x80004005 is E_FAIL, and here it signals the end of the cursor; m_isFinished is set
            // first, so later calls return quietly.
            throw new COMException(EndOfCursorMessage, unchecked((int)0x80004005));
        }

        public bool IsFinished()
        {
            // This method returns whether we are at the end of the dataset or not, that is you cannot move through the cursor anymore.
            return m_isFinished;
        }

        public void NextRecord()
        {
            // This method returns the next record (be it either valid or invalid).
            if (m_isFinished) return;

            // A search by object id has already found its record
            if (m_objectIdIndex > -1 && m_currentFeature != null)
                EndOfCursor();

            // In an id search, GetObject moves forward until its position equals the wanted id;
            // otherwise it simply takes the next feature.
            m_currentFeature = GetObject(m_objectIdIndex);
            if (m_currentFeature == null)
                EndOfCursor();

            // Spatial filter

            if (m_envelope != null && !m_envelope.IsEmpty)
            {
                if (!m_geometry.IsEmpty)
                    m_geometry.SetEmpty();

                // The shared geometry is filled with the current shape for the envelope test. If
                // the shape is disjoint from the envelope, NextRecord calls itself for the next
                // feature, so one call can skip many records and each skipped record adds a level
                // to the call stack.
                QueryShape(m_geometry);

                // The feature's geometry doesn't touch the envelope; move on to the next one
                if (((IRelationalOperator)m_geometry).Disjoint(m_envelope))
                    NextRecord();
            }
            // This counter goes up in every NextRecord call that gets this far, including the
            // outer calls that skipped a record by calling themselves.
            _count++;
        }

        public void QueryShape(IGeometry pGeometry)
        {
            // A null target is ignored; otherwise the target is cleared and filled from the
            // current feature through the wrapper built by
            // XtAoFactory.Instance.ConstructXtGeometry.
            if (pGeometry == null) return;

            if (!pGeometry.IsEmpty)
            {
                pGeometry.SetEmpty();
            }

            m_currentFeature.QueryXtGeometry(XtAoFactory.Instance.ConstructXtGeometry(pGeometry));
        }

        public int QueryValues(IRowBuffer Row)
        {
            try
            {
                // -1 tells the caller that there is no current row.
                if (m_currentFeature == null) return -1;
                for (var index = 0; index < m_readFields.GetLength(0); ++index)
                {
                    if (m_readFields.GetValue(index).Equals(-1)) continue;
                    var sField = m_fields.get_Field(index);
                    if (!FieldMapping.TryGetValue(sField.Name, out Func<GeoRssGeometry, object> mapping)) continue;
                    // Each value goes into the row buffer at the same index as its field in
                    // m_fields.
                    Row.set_Value(index, mapping(m_currentFeature));
                }
                // The returned object id is the feature's position in m_features, and any
                // exception while reading values returns -1 instead.
                return _objectid;
            }
            catch { return -1; }
        }

        private GeoRssGeometry GetObject(int index)
        {
            ++_objectid;
            // Running past the end of the array, or meeting a null entry, returns null, which
            // NextRecord treats as the end.
            if (_objectid >= m_features.Length) return null;

            var current = m_features[_objectid];
            if (current == null) return null;

            // For example, a search for id 2 from the start moves _objectid to 0 and then 1, which
            // don't match, then to 2, which is returned; a negative index accepts the first item
            // reached.
            if (index <= -1 || index == _objectid) return current;

            return GetObject(index);
        }
    }
}
