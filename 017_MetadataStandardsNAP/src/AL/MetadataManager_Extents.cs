/*
 * Reads and writes the extent sections of a metadata XML document: geographic extents (bounding
 * box, geographic description, bounding polygon) and temporal extents (plain or spatial-temporal).
 * The Parse methods walk child nodes by local name and hand each recognised element to a parser
 * for that kind. The Write methods mirror them by creating child nodes with CreateGMDNode and
 * filling each one through a Write helper. Where several kinds are possible, the first matching
 * child element decides on reading, and the object's runtime type decides on writing.
 */
using System;
using System.Xml;

using ESRI.ArcGIS.Geometry;

using MetadataEditor.Common.AL;

namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager
    {
        #region Get methods

        #region Geographic extents

        /// <summary>
        /// Children are matched by LocalName, so namespace prefixes do not matter and unknown
        /// elements are skipped. A missing coordinate leaves its property at the default. If an
        /// element repeats, the last occurrence wins.
        /// </summary>
        private EX_GeographicBoundingBox ParseBoundingBox(XmlNode doc)
        {
            EX_GeographicBoundingBox r = new EX_GeographicBoundingBox();
            foreach (XmlNode node in doc.ChildNodes)
            {
                string name = node.LocalName;
                switch (name)
                {
                    case XML_ELEM_EXTENT_TYPE_CODE:
                        r.ExtentTypeCode = ReadBoolean(node);
                        break;
                    case XML_ELEM_WEST_LONGITUDE:
                        r.WestBoundLongitude = ReadDecimal(node);
                        break;
                    case XML_ELEM_EAST_LONGITUDE:
                        r.EastBoundLongitude = ReadDecimal(node);
                        break;
                    case XML_ELEM_NORTH_LATITUDE:
                        r.NorthBoundLatitude = ReadDecimal(node);
                        break;
                    case XML_ELEM_SOUTH_LATITUDE:
                        r.SouthBoundLatitude = ReadDecimal(node);
                        break;
                }
            }
            return r;
        }

        /// <summary>
        /// Returns a new object even when no child matches, so the result is never null.
        /// </summary>
        private EX_GeographicDescription ParseGeographicDescription(XmlNode doc)
        {
            EX_GeographicDescription r = new EX_GeographicDescription();
            foreach (XmlNode node in doc.ChildNodes)
            {
                string name = node.LocalName;
                switch (name)
                {
                    case XML_ELEM_EXTENT_TYPE_CODE:
                        r.ExtentTypeCode = ReadBoolean(node);
                        break;
                    // The identifier is read from the XML_ELEM_STRING child of the identifier
                    // element. If that child is absent, GeographicIdentifier stays unset instead
                    // of failing.
                    case XML_ELEM_GEOG_ID:
                        XmlNode idNode = SelectSingleNode(node, XML_ELEM_STRING);
                        if (idNode != null)
                            r.GeographicIdentifier = ReadIdentifier(idNode);
                        break;
                }
            }
            return r;
        }

        /// <summary>
        /// Returns on the first recognised child, so any later sibling extents are ignored. Returns
        /// null when no child matches. XML_ELEM_EX_EXTENT maps to a geographic description, not a
        /// box.
        /// </summary>
        private EX_GeographicExtent ParseGeographicExtent(XmlNode doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            foreach (XmlNode node in doc.ChildNodes)
            {
                string name = node.LocalName;
                switch (name)
                {
                    case XML_ELEM_EX_EXTENT:
                        return ParseGeographicDescription(node);
                    case XML_ELEM_BOUNDING_BOX:
                        return ParseBoundingBox(node);
                    case XML_ELEM_BOUNDING_POLYGON:
                        return ReadBoundingPolygon(node);
                }
            }
            return null;
        }

        #endregion

        #region Temporal extents

        /// <summary>
        /// Returns null when the extent child is missing. Inside it, an instant and a period both
        /// go to the same Extent property, so if both appear, the later one in document order wins.
        /// </summary>
        private EX_TemporalExtent ParseTemporalExtent(XmlNode doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            XmlNode temporalExtentNode = SelectSingleNode(doc, XML_ELEM_EXTENT);
            if (temporalExtentNode == null) return null;

            EX_TemporalExtent r = new EX_TemporalExtent();
            foreach (XmlNode node in temporalExtentNode.ChildNodes)
            {
                string name = node.LocalName;
                switch (name)
                {
                    case XML_ELEM_INSTANT:
                        r.Extent = ReadTimeInstant(node);
                        break;
                    case XML_ELEM_TIMEPERIOD:
                        r.Extent = ReadTimePeriod(node);
                        break;
                }
            }

            return r;
        }

        /// <summary>
        /// Unlike ParseTemporalExtent, a missing temporal element does not yield null; the object
        /// is still returned with Extent unset, and its spatial extents may still be filled.
        /// </summary>
        private EX_SpatialTemporalExtent ParseSpatialTemporalExtent(XmlNode doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            XmlNode temporalExtentNode = SelectSingleNode(doc, XML_ELEM_EXTENT);
            XmlNodeList spatialExtentList = SelectNodes(doc, XML_ELEM_SPATIAL_EXTENT);
            EX_SpatialTemporalExtent r = new EX_SpatialTemporalExtent();
            if (temporalExtentNode != null)
            {
                foreach (XmlNode node in temporalExtentNode.ChildNodes)
                {
                    string name = node.LocalName;
                    switch (name)
                    {
                        case XML_ELEM_INSTANT:
                            r.Extent = ReadTimeInstant(node);
                            break;
                        case XML_ELEM_TIMEPERIOD:
                            r.Extent = ReadTimePeriod(node);
                            break;
                    }
                }
            }

            // Every spatial-extent node is scanned, and each recognised child inside it is
            // appended in document order. A single node holding both a box and a polygon therefore
            // adds two entries.
            foreach (XmlNode spatialNode in spatialExtentList)
            {
                foreach (XmlNode node in spatialNode.ChildNodes)
                {
                    string name = node.LocalName;
                    switch (name)
                    {
                        case XML_ELEM_EX_EXTENT:
                            EX_GeographicDescription geogDescr = ParseGeographicDescription(node);
                            if (geogDescr != null)
                                r.SpatialExtent.Add(geogDescr);
                            break;
                        case XML_ELEM_BOUNDING_POLYGON:
                            EX_BoundingPolygon boundPoly = ReadBoundingPolygon(node);
                            if (boundPoly != null)
                                r.SpatialExtent.Add(boundPoly);
                            break;
                        case XML_ELEM_BOUNDING_BOX:
                            EX_GeographicBoundingBox geogBox = ParseBoundingBox(node);
                            if (geogBox != null)
                                r.SpatialExtent.Add(geogBox);
                            break;
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// The first child naming either a temporal or a spatial-temporal extent decides the kind.
        /// The spatial-temporal result is returned through its base type, and callers can recover
        /// it with a type test.
        /// </summary>
        private EX_TemporalExtent ParseTemporalExtentChoice(XmlNode doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            foreach (XmlNode node in doc.ChildNodes)
            {
                string name = node.LocalName;
                switch (name)
                {
                    case XML_ELEM_TEMPORAL_EXTENT:
                        return ParseTemporalExtent(node);
                    case XML_ELEM_SPATIAL_TEMPORAL_EXTENT:
                        return ParseSpatialTemporalExtent(node);
                }
            }
            return null;
        }

        #endregion

        #endregion

        #region Set methods

        #region Geographic extents

        /// <summary>
        /// Writes the south bound before the north bound, unlike the order of the parser's cases.
        /// The parser reads by name, so this order does not affect a round trip.
        /// </summary>
        private void WriteBoundingBox(XmlNode doc, EX_GeographicBoundingBox x)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (x == null) throw new ArgumentNullException(nameof(x));

            WriteBoolean(CreateGMDNode(doc, XML_ELEM_EXTENT_TYPE_CODE), x.ExtentTypeCode);

            WriteDecimal(CreateGMDNode(doc, XML_ELEM_WEST_LONGITUDE), x.WestBoundLongitude);
            WriteDecimal(CreateGMDNode(doc, XML_ELEM_EAST_LONGITUDE), x.EastBoundLongitude);
            WriteDecimal(CreateGMDNode(doc, XML_ELEM_SOUTH_LATITUDE), x.SouthBoundLatitude);
            WriteDecimal(CreateGMDNode(doc, XML_ELEM_NORTH_LATITUDE), x.NorthBoundLatitude);
        }

        private void WriteGeographicDescription(XmlNode doc, EX_GeographicDescription x)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (x == null) throw new ArgumentNullException(nameof(x));

            WriteBoolean(CreateGMDNode(doc, XML_ELEM_EXTENT_TYPE_CODE), x.ExtentTypeCode);
            // Writes the identifier directly under the identifier node; on reading,
            // ParseGeographicDescription expects it inside an XML_ELEM_STRING child.
            WriteIdentifier(CreateGMDNode(doc, XML_ELEM_GEOG_ID), x.GeographicIdentifier, false);
        }

        /// <summary>
        /// The concrete type is chosen by type test in the order description, box, polygon. A null
        /// x, or an object of none of these types, writes nothing.
        /// </summary>
        private void WriteGeographicExtent(XmlNode doc, EX_GeographicExtent x)
        {
            EX_GeographicDescription isGeogDescr = x as EX_GeographicDescription;
            if (isGeogDescr != null)
            {
                WriteGeographicDescription(CreateGMDNode(doc, XML_ELEM_EX_EXTENT), x as EX_GeographicDescription);
            }
            else if (x is EX_GeographicBoundingBox)
            {
                WriteBoundingBox(CreateGMDNode(doc, XML_ELEM_BOUNDING_BOX), x as EX_GeographicBoundingBox);
            }
            else if (x is EX_BoundingPolygon)
            {
                WriteBoundingPolygon(CreateGMDNode(doc, XML_ELEM_BOUNDING_POLYGON), x as EX_BoundingPolygon);
            }
        }

        #endregion

        #region Temporal extents

        private void WriteTemporalExtent(XmlNode doc, EX_TemporalExtent x)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (x == null) throw new ArgumentNullException(nameof(x));

            // The extent node is created before the type test. An Extent that is neither an
            // instant nor a period therefore leaves an empty element.
            XmlNode node = CreateGMDNode(doc, XML_ELEM_EXTENT);
            if (x.Extent is TimeInstant)
                WriteTimeInstant(node, x.Extent as TimeInstant);
            else if (x.Extent is TimePeriod)
                WriteTimePeriod(node, x.Extent as TimePeriod);
        }

        private void WriteSpatialTemporalExtent(XmlNode doc, EX_SpatialTemporalExtent x)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (x == null) throw new ArgumentNullException(nameof(x));

            // The temporal node is always created, even when Extent is null, in which case it
            // stays empty.
            XmlNode temporalNode = CreateGMDNode(doc, XML_ELEM_EXTENT);

            if (x.Extent is TimeInstant)
            {
                WriteTimeInstant(temporalNode, x.Extent as TimeInstant);
            }
            else if (x.Extent is TimePeriod)
            {
                WriteTimePeriod(temporalNode, x.Extent as TimePeriod);
            }

            // Each geographic extent gets its own spatial-extent wrapper. The parser iterates all
            // such wrappers, so the list round-trips in order.
            foreach (EX_GeographicExtent ext in x.SpatialExtent)
            {
                WriteGeographicExtent(CreateGMDNode(doc, XML_ELEM_SPATIAL_EXTENT), ext);
            }
        }

        private void WriteTemporalExtentChoice(XmlNode doc, EX_TemporalExtent x)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            // Checked first because a spatial-temporal extent is also a temporal extent. Without
            // this branch it would be written as a plain temporal element, and its spatial extents
            // would be lost.
            if (x is EX_SpatialTemporalExtent)
            {
                WriteSpatialTemporalExtent(CreateGMDNode(doc, XML_ELEM_SPATIAL_TEMPORAL_EXTENT), x as EX_SpatialTemporalExtent);
                return;
            }
            // A null x reaches this line because the type test fails. The wrapper node is created
            // first, then WriteTemporalExtent throws ArgumentNullException.
            WriteTemporalExtent(CreateGMDNode(doc, XML_ELEM_TEMPORAL_EXTENT), x);
        }

        #endregion

        #endregion
    }
}
