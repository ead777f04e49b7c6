/*
 * Exposes one GPX feature type of a dataset as a plug-in feature class. The three fetch methods
 * package their criteria into a QueryFilter or EnvelopeQueryFilter and hand it to a new
 * GpxPlugInCursorHelper, together with the field map cast to an Array. The extent and the field
 * list are built on first request and then cached in fields, so changes to the dataset made later
 * are not reflected. The name comes from the constructor and can be replaced with UpdateName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IxdaVan;
using SoldeVik.GPX;
using SoldeVik.Utils.AL;
using QueryFilter = IxdaVan.QueryFilter;
using IGeoPoint = IxdaVan.IGeoPoint;

namespace SoldeVik.IxdaVan.ArcGIS.GPX.DataSource {

    public class GpxPlugInClassHelper {
        
        #region Fields

        private readonly IGpxDataset gpxDataset;
        private readonly GpxFeatureType featureType;

        private string name;
        /// <summary>
        /// Built lazily by GetExtent and kept for the lifetime of the helper.
        /// </summary>
        private IEnvelope extent;
        /// <summary>
        /// Built lazily by GetFields; its order of OBJECTID, then SHAPE, then the dataset fields
        /// defines the field indexes.
        /// </summary>
        private IFieldsEdit fields;

        #endregion

        #region Constructor

        public GpxPlugInClassHelper(IGpxDataset dataset, GpxFeatureType featureType, string name) {
            this.gpxDataset = dataset;
            this.featureType = featureType;
            this.name = name;
        }

        #endregion

        #region Properties

        public GpxFeatureType FeatureType {
            get {
                return featureType;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the where clause is set, so the cursor receives no id list.
        /// </summary>
        public ESRI.ArcGIS.Geodatabase.IPlugInCursorHelper FetchAll(string whereClause, object fieldMap) {
            var hack = new QueryFilter {
                WhereClause = whereClause,
            };

            // The cast throws if the field map passed in is not an array.
            return Fetch(hack, (Array) fieldMap);
        }

        public ESRI.ArcGIS.Geodatabase.IPlugInCursorHelper FetchByEnvelope(IEnvelope env, bool strictSearch, string whereClause, object fieldMap) {
            // The envelope is passed on as the filter geometry, next to the where clause.
            var hack = new EnvelopeQueryFilter {
                WhereClause = whereClause,
                Geometry = env as IGeometry,
            };

            return Fetch(hack, (Array) fieldMap);
        }

        public ESRI.ArcGIS.Geodatabase.IPlugInCursorHelper FetchByID(int id, object fieldMap) {

            // The int id is widened to long to fit ObjectIds, as a one-element list.
            var hack = new QueryFilter {
                ObjectIds = new []{(long)id},
            };

            return Fetch(hack, (Array) fieldMap);
        }

        private IPlugInCursorHelper Fetch(QueryFilter hack, Array fieldMap) {
            return new GpxPlugInCursorHelper(gpxDataset, this.featureType, hack, fieldMap);
        }
        
        /// <summary>
        /// On first call, computes a 3D envelope around every point of this feature type; later
        /// calls return the cached value.
        /// </summary>
        public IEnvelope GetExtent() {

            if (extent == null) {

                var points = gpxDataset.GetPoints(featureType);
                // An empty dataset is handled here, because Calculate would return inverted bounds
                // on no points.
                if (points.Any()) {

                    var bounds = Calculate(points);

                    var min = new WKSPointZ {
                        X = bounds.XMin,
                        Y = bounds.YMin,
                        Z = bounds.ZMin
                    };

                    var max = new WKSPointZ {
                        X = bounds.XMax,
                        Y = bounds.YMax,
                        Z = bounds.ZMax
                    };

                    extent = EnvelopeBuilder.CreateEnvelope(min, max, Conversion.SpatialReference);
                } else {
                    // With no points, the whole domain of the WGS84 reference is used as the
                    // extent.
                    extent = SpatialReference.GetDomain(Conversion.SpatialReference);
                }
            }

            return extent;
        }

        /// <summary>
        /// Builds the field list once: an OBJECTID field, a Z-aware SHAPE field whose geometry type
        /// follows the feature type, then each dataset field.
        /// </summary>
        public IFields GetFields() {

            if (fields == null) {

                fields = new FieldsClass();
                {
                    var field = new FieldClass {
                        Type = esriFieldType.esriFieldTypeOID,
                        Name = "OBJECTID",
                        AliasName = "OBJECTID"
                    };
                    fields.AddField(field);
                }

                {
                    var field = new FieldClass {
                        Type = esriFieldType.esriFieldTypeGeometry,
                        Name = "SHAPE",
                        AliasName = "SHAPE",
                        GeometryDef = new GeometryDefClass {
                            GeometryType = this.GetShapeType(),
                            HasZ = true,
                            SpatialReference = Conversion.SpatialReference
                        } 
                    };

                    fields.AddField(field);
                }

                // OID fields from the dataset are excluded, since OBJECTID has already been added
                // as the first field.
                var includeOIDFields = false;
                foreach (var field in gpxDataset.GetFields(featureType, includeOIDFields)) {

                    // Every dataset field is made nullable, and its type is mapped through
                    // Conversion.ToEsri, which falls back to string.
                    var fld = new FieldClass {
                        Length = field.Length,
                        IsNullable = true,
                        Name = field.Name,
                        AliasName = field.Alias,
                        Type = Conversion.ToEsri(field.Type)
                    };

                    fields.AddField(fld);
                }
            }

            return fields;
        }

        public string GetName() {
            return name;
        }

        public esriGeometryType GetShapeType() {
            return featureType.ToEsri();
        }

        public void UpdateName(string newName) {
            name = newName;
        }

        /// <summary>
        /// Scans the points once, starting each minimum at double.MaxValue and each maximum at
        /// double.MinValue, so the first point sets both. For example, (10, 50, none) and (12, 48,
        /// 100) give X 10..12, Y 48..50 and Z 0..100.
        /// </summary>
        private static Bounds Calculate(IEnumerable<IGeoPoint> points) {
            var xMin = double.MaxValue;
            var xMax = double.MinValue;
            var yMin = double.MaxValue;
            var yMax = double.MinValue;
            var zMin = double.MaxValue;
            var zMax = double.MinValue;

            foreach (var point in points) {
                var x = point.Longitude;
                if (x < xMin) {
                    xMin = x;
                }
                if (x > xMax) {
                    xMax = x;
                }

                var y = point.Latitude;
                if (y < yMin) {
                    yMin = y;
                }
                if (y > yMax) {
                    yMax = y;
                }

                // A missing elevation counts as 0, matching the Z value Conversion gives such
                // points.
                var z = point.Elevation ?? 0;
                if (z < zMin) {
                    zMin = z;
                }
                if (z > zMax) {
                    zMax = z;
                }
            }

            return new Bounds {
                XMin = xMin,
                XMax = xMax,
                YMin = yMin,
                YMax = yMax,
                ZMin = zMin,
                ZMax = zMax
            };
        }

        #endregion
    }
}
