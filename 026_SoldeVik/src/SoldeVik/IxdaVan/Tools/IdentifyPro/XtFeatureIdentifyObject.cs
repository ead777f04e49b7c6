/*
 * Wraps a feature returned by an ArcGIS identify operation so the identify tool can show its
 * label, selection state, geometry facts, relates and joins, and can refresh or delete it. The
 * base class supplies the row, layer and map, and the constructor narrows them to a feature and a
 * feature layer. Geometry and GeometryInfo are computed on first read and cached in fields, while
 * RefreshRow re-reads the row by OID and swaps the feature without touching those caches. Deletion
 * runs through the base Edit helper, which is handed the private Delete that re-fetches the
 * feature by OID from the feature class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
    /// <summary>
    /// This class represents a feature identify item.
    /// </summary>
    public class XtFeatureIdentifyObject : XtRowIdentifyObject, ISpatialObject, IObjectGeometry
    {
        /// <summary>
        /// Taken from the base row with a soft cast, so it is null when the row is not a feature;
        /// RefreshRow replaces it.
        /// </summary>
        private IFeature _feature;
        /// <summary>
        /// Hard cast in the constructor, so building this object for a layer that is not an
        /// IFeatureLayer throws InvalidCastException.
        /// </summary>
        private IFeatureLayer _featureLayer;
        /// <summary>
        /// Null until GeometryInfo is first read, then holds the built attribute array.
        /// </summary>
        private IXtAttribute[] _geometryInfo;
        /// <summary>
        /// Null until Geometry is first read, then holds the feature's Shape.
        /// </summary>
        private IGeometry _geometry;

        /// <summary>
        /// Uses the layer carried by the identify result itself.
        /// </summary>
        public XtFeatureIdentifyObject(IIdentifyObj obj, IMap map) :
            this(obj, obj.Layer, map)
        {
        }

        /// <summary>
        /// The base constructor runs first and sets _row and _layer, which the two casts below
        /// depend on.
        /// </summary>
        public XtFeatureIdentifyObject(IIdentifyObj obj, ILayer layer, IMap map) :
            base(obj, layer, map)
        {
            _feature = _row as IFeature;
            _featureLayer = (IFeatureLayer)_layer;
        }

        internal IFeatureLayer FeatureLayer
        {
            get { return _featureLayer; }
        }

        /// <summary>
        /// The layer's own feature class; used for equality, attachments, relates and deletion.
        /// </summary>
        internal override IObjectClass ObjectClass
        {
            get { return _featureLayer.FeatureClass; }
        }

        /// <summary>
        /// Prefers the display feature class of a geo feature layer and falls back to ObjectClass
        /// when the layer is not an IGeoFeatureLayer or has no display class.
        /// </summary>
        internal override IObjectClass DisplayObjectClass
        {
            get
            {
                var geo = _featureLayer as IGeoFeatureLayer;
                var fc = geo != null ? geo.DisplayFeatureClass as IObjectClass : null;
                return fc ?? ObjectClass;
            }
        }

        /// <summary>
        /// Builds the label either from the layer's label expression evaluated against the feature,
        /// or from the raw value of the layer's display field when the layer does not implement
        /// IDisplayString; any exception is logged and the property returns an empty string.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                var name = string.Empty;
                try
                {
                    var ds = _featureLayer as IDisplayString;
                    if (ds != null)
                    {
                        var ep = ds.ExpressionProperties;
                        var expression = ep.Expression;
                        name = ep.ExpressionParser.SetExpression(string.Empty, expression).FindLabel(_feature);
                    }
                    else
                    {
                        var displayField = _featureLayer.DisplayField;
                        if (!string.IsNullOrEmpty(displayField))
                        {
                            var fieldIndex = Fields.FindField(displayField);
                            name = Convert.ToString(_feature.Value[fieldIndex]);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
                return name;
            }
        }

        /// <summary>
        /// False when the layer has no IFeatureSelection or no selection set; otherwise the OID, or
        /// null when there is no feature, is checked by the base InSelection.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                var fs = _layer as IFeatureSelection;
                var ss = fs != null ? fs.SelectionSet : null;
                if (ss == null)
                    return false;
                var fid = _feature != null ? (int?)_feature.OID : null;
                return InSelection(fid, ss);
            }
        }

        /// <summary>
        /// Hard cast of the layer, so a layer without ITableFields throws here.
        /// </summary>
        internal override ITableFields Fields
        {
            get { return (ITableFields)_layer; }
        }

        protected override IOrderedLayerFields OrderedFields
        {
            get
            {
                return _featureLayer as IOrderedLayerFields;
            }
        }

        /// <summary>
        /// Built once on first read from the current feature.
        /// </summary>
        public IXtAttribute[] GeometryInfo
        {
            get { return _geometryInfo ?? (_geometryInfo = GetGeometryInfo(_feature)); }
        }

        protected override ITableAttachments TableAttachments
        {
            get { return ObjectClass as ITableAttachments; }
        }

        /// <summary>
        /// Collects the layer's relates, the in-memory feature, a freshly fetched copy of the same
        /// feature from the feature class, this object's display and base classes, and the parent's
        /// classes when the parent is an XtRowIdentifyObject (null otherwise), then lets the base
        /// decide whether any related objects exist. The local named oid holds the feature object,
        /// not its number.
        /// </summary>
        public override bool HasRelates(IXtIdentifyObject parentRelate)
        {
            var relates = LayerUtils.GetRelates(_featureLayer);
            var oid = _feature;
            var fl = DisplayObjectClass;
            // GetFeature queries the feature class by OID on every call.
            var storedFeature = _featureLayer.FeatureClass.GetFeature(OID);
            var ofl = ObjectClass;
            var rfl = (parentRelate as XtRowIdentifyObject)?.DisplayObjectClass;

            var pifl = (parentRelate as XtRowIdentifyObject)?.ObjectClass;

            return RelatesHasObjects(relates, oid, fl, storedFeature, ofl, rfl, pifl);
        }

        /// <summary>
        /// Gathers the same arguments as HasRelates and returns the related objects themselves from
        /// the base overload.
        /// </summary>
        public override IXtIdentifyObject[] GetRelates(IXtIdentifyObject parentRelate)
        {
            var relates = LayerUtils.GetRelates(_featureLayer);
            var oid = _feature;
            var fl = DisplayObjectClass;
            var storedFeature = _featureLayer.FeatureClass.GetFeature(OID);
            var ofl = ObjectClass;
            var rfl = (parentRelate as XtRowIdentifyObject)?.DisplayObjectClass;
           
            var pifl = (parentRelate as XtRowIdentifyObject)?.ObjectClass;

            return GetRelates(relates, oid, fl, storedFeature, ofl, rfl, pifl);
        }

        protected override IHyperlinkContainer HyperlinkContainer
        {
            get
            {
                return _layer as IHyperlinkContainer;
            }
        }

        /// <summary>
        /// Read once from the feature's Shape and then reused.
        /// </summary>
        public override IGeometry Geometry
        {
            get { return _geometry ?? (_geometry = _feature.Shape); }
        }

        /// <summary>
        /// Reports xtGeometryNone when there is no shape; otherwise converts the geometry's own
        /// dimension.
        /// </summary>
        public XtGeometryDimension Dimension
        {
            get { return Geometry == null ? XtGeometryDimension.xtGeometryNone : Geometry.Dimension.ToXtGeometryDimension(); }
        }

        /// <summary>
        /// Two wrappers are equal when they share the same object class reference and the same OID,
        /// with two missing features counting as equal; for example OID 12 from one class and OID
        /// 12 from another class are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // if t is not an XtFeatureIdentifyObject, return false;
            var t = obj as XtFeatureIdentifyObject;
            if (t == null)
                return false;

            var fc = ObjectClass;
            var tfc = t.ObjectClass;
            var fid = _feature != null ? (int?)_feature.OID : null;
            var tfid = t._feature != null ? (int?)t._feature.OID : null;

            return fc == tfc && fid == tfid;
        }

        /// <summary>
        /// False when there is no feature layer, so Joins is not reached without a layer.
        /// </summary>
        protected override bool HasJoins
        {
            get
            {
                var fl = _featureLayer;
                return fl != null && fl.HasJoins();
            }
        }

        /// <summary>
        /// Built once from all of the layer's joins in reverse order and cached in the base _joins
        /// list.
        /// </summary>
        protected override IList<IRelQueryTable> Joins
        {
            get
            {
                if (_joins == null)
                    _joins = _featureLayer.GetAllJoins().Reverse().ToList();

                return _joins;
            }
        }

        /// <summary>
        /// Re-reads this row through the layer's display table so joined fields are included, for
        /// example with OID field OBJECTID and OID 42 the filter is "OBJECTID = 42". If nothing
        /// matches, NextRow yields null and _row, _object and _feature all become null; on an
        /// exception the previous values stay and the error is logged.
        /// </summary>
        internal override void RefreshRow()
        {
            ICursor cursor = null;
            try
            {
                var displayTable = (IDisplayTable)_featureLayer;
                var qf = new QueryFilterClass {WhereClause = $"{displayTable.DisplayTable.OIDFieldName} = {OID}" };
                cursor = displayTable.SearchDisplayTable(qf, false);
                _row = cursor.NextRow();
                _object = _row as IObject;
                _feature = _row as IFeature;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            finally
            {
                // The cursor is a COM object and is released in all cases so it does not hold the
                // table open.
                if (cursor != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
            }
        }

        /// <summary>
        /// Lets the catch below see corrupted-state exceptions, such as access violations surfacing
        /// from COM calls, which .NET 4 and later would otherwise not deliver to managed catch
        /// blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public override bool Delete(out string error)
        {
            error = null;
            try
            {
                // The base Edit wraps the private Delete in an edit against the feature class's
                // workspace.
                Edit((IDataset)_featureLayer.FeatureClass, Delete);
                return true;
            }
            catch (Exception e)
            {
                // Any failure becomes a localized message naming this object, which is returned
                // through error and logged.
                error = string.Format(IdentifyProResources.LocalizedText19, Name);
                Logger.Error(e, error);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty array for a null feature or null shape; otherwise a description entry
        /// first, then entries chosen by feature type and geometry type. An exception partway
        /// through is logged and the entries added so far are still returned.
        /// </summary>
        private static IXtAttribute[] GetGeometryInfo(IFeature feature)
        {
            if (feature == null)
                return new IXtAttribute[0];

            List<XtSimpleAttribute> geometryInfo = new List<XtSimpleAttribute>();
            IGeometry geometry = feature.Shape;

            if (geometry == null)
                return geometryInfo.ToArray();

            try
            {
                ISpatialReference sr = geometry.SpatialReference;
                // Always shows two decimals and up to nine more, so 3.5 prints as 3.50 and 1.23456
                // as 1.23456.
                string baseFormat = "0.00#########";
                string xyUnits = "Projected Units";
                // Falls back to the projected-units text when the spatial reference has no Z unit.
                string zUnits = sr.ZCoordinateUnit?.Name ?? "Projected Units";
                string format = baseFormat;

                IGeographicCoordinateSystem gcs;
                IProjectedCoordinateSystem pcs;
                // Geographic references replace the numeric format with a named token passed on to
                // the X/Y, length, area, point and envelope entries, while point Z and M keep
                // baseFormat.
                if ((gcs = sr as IGeographicCoordinateSystem) != null)
                {
                    xyUnits = gcs.CoordinateUnit.Name;
                    format = "GEOGRAPHIC_COORDINATE_FORMAT";
                }
                else if ((pcs = sr as IProjectedCoordinateSystem) != null)
                {
                    xyUnits = pcs.CoordinateUnit.Name;
                }

                geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText47,
                                                       global::IxdaVan.GeoExtensions.DescribeGeometry(geometry)));
                // Annotation, dimension and raster catalog features get only the description,
                // units and envelope, and return before the per-geometry switch.
                if (feature.FeatureType == esriFeatureType.esriFTAnnotation
                    || feature.FeatureType == esriFeatureType.esriFTDimension
                    || feature.FeatureType == esriFeatureType.esriFTRasterCatalogItem)
                {
                    geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText49, xyUnits));

                    if (GeometryUtils.HasZ(geometry))
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText51, zUnits));

                    geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText23, new XtEnvelopeInfo(geometry.Envelope, format)));
                    return geometryInfo.ToArray();
                }
                // Geometry types not listed below get only the description entry.
                switch (geometry.GeometryType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        IPoint point = (IPoint)geometry;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.PointXLabel, point.X, format));
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.PointYLabel, point.Y, format));
                        if (GeometryUtils.HasZ(geometry))
                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.PointZLabel, point.Z.ToString(baseFormat)));
                        if (GeometryUtils.HasM(geometry))
                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.PointMLabel, point.M.ToString(baseFormat)));

                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText49, xyUnits));
                        if (GeometryUtils.HasZ(geometry))
                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText51, zUnits));
                        break;
                    case esriGeometryType.esriGeometryMultipoint:
                        int pointCount = ((IPointCollection)geometry).PointCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText45, pointCount));
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText49, xyUnits));
                        if (GeometryUtils.HasZ(geometry))
                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText51, zUnits));
                        // The envelope is added but marked hidden.
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText23, new XtEnvelopeInfo(geometry.Envelope, format)){IsVisible = false});
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        int pointCount1 = ((IPointCollection)geometry).PointCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText45, pointCount1));

                        int segmentCount = ((ISegmentCollection)geometry).SegmentCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText46, segmentCount));

                        int geometryCount = ((IGeometryCollection)geometry).GeometryCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText44, geometryCount));
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText49, xyUnits));

                        if (GeometryUtils.HasZ(geometry))
                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText51, zUnits));

                        IPolyline polyline = (IPolyline)geometry;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText42, polyline.Length, format));

                        IPolycurve polycurve = (IPolycurve)geometry;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText31, new XtPointInfo(polycurve.FromPoint, format)){IsVisible = false});
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText37, new XtPointInfo(polycurve.ToPoint, format)){IsVisible = false});

                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText23, new XtEnvelopeInfo(geometry.Envelope, format)){IsVisible = false});
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        IPolygon4 polygon = (IPolygon4)geometry;

                        try
                        {
                            // Interior rings are summed over every exterior ring, so two exterior
                            // rings with one and two holes give 2 exterior and 3 interior. A
                            // failure here only skips the two ring-count entries.
                            int exteriorRingCount = polygon.ExteriorRingCount;
                            int interiorRingCount = 0;
                            if (exteriorRingCount > 0)
                            {
                                var eb = (IEnumGeometry)polygon.ExteriorRingBag;
                                eb.Reset();
                                IGeometry g;
                                while ((g = eb.Next()) != null)
                                    interiorRingCount += polygon.get_InteriorRingCount((IRing)g);
                            }

                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText30, exteriorRingCount));
                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText36, interiorRingCount));
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e, "XtFeatureIdentifyObject::GetGeometryInfo(IFeature)");
                        }

                        // ReSharper disable once SuspiciousTypeConversion.Global
                        int pointCount2 = ((IPointCollection)geometry).PointCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText45, pointCount2));

                        int segmentCount2 = ((ISegmentCollection)geometry).SegmentCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText46, segmentCount2));

                        int geometryCount2 = ((IGeometryCollection)geometry).GeometryCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText44, geometryCount2));
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText49, xyUnits));

                        if (GeometryUtils.HasZ(geometry))
                            geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText51, zUnits));

                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText42, polygon.Length, format));

                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText22, ((IArea)geometry).Area, format));

                        IPolycurve polycurve2 = (IPolycurve)geometry;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText31, new XtPointInfo(polycurve2.FromPoint, format)){IsVisible = false});
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText37, new XtPointInfo(polycurve2.ToPoint, format)){IsVisible = false});

                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText23, new XtEnvelopeInfo(geometry.Envelope, format)){IsVisible = false});
                        break;
                    // Multipatches get point and part counts, XY units, area and a hidden
                    // envelope, with no Z units entry.
                    case esriGeometryType.esriGeometryMultiPatch:
                        int pc = ((IPointCollection)geometry).PointCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText45, pc));
                        int gc = ((IGeometryCollection)geometry).GeometryCount;
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText44, gc));
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText49, xyUnits));
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText22, ((IArea)geometry).Area, format));
                        geometryInfo.Add(new XtSimpleAttribute(IdentifyProResources.LocalizedText23, new XtEnvelopeInfo(geometry.Envelope, format)){IsVisible = false});

                        break;
                }
            }
            catch (Exception e)
            {
                // Logging here keeps whatever entries were already added before the failure.
                Logger.Error(e, "Traversing feature geometry");
            }

            return geometryInfo.ToArray();
        }

        /// <summary>
        /// Fetches the stored feature by OID and deletes it, rather than deleting the cached
        /// _feature; called only through Edit.
        /// </summary>
        private void Delete()
        {
            _featureLayer.FeatureClass.GetFeature(OID).Delete();
        }
    }
}
