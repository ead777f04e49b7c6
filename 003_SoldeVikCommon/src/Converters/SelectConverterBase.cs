/*
 * Handles the output side of a table conversion: the output table, the workspace for the edit
 * session, and an operator base that writes rows through one insert cursor and row buffer.
 * Geometry given to the operator gets the output's Z-awareness, is simplified through the Simplify
 * delegate and is stored in the feature buffer. If storing fails with a COM error, the shape is
 * either replaced by an empty one, or repaired, clipped or emptied and then stored once more.
 * Field mappings indexed by output position can be cleared where the output field is not editable.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Common.Converters
{
    public class SelectConverterBase : TableConverter
    {
        private static IGeometryFactory _geometryFactory;
        private SimplifyDelegate _simplify;
        private ITable _outputTable;

        public SelectConverterBase(IAttributeTable table, bool skipEmptyLayers)
            : base(table, skipEmptyLayers)
        {
            // The default is TableConverter.SimplifyGeometry, which simplifies in place and
            // returns the same object. Another delegate can be set, but only before operators are
            // made.
            this.Simplify = SimplifyGeometry;
        }

        public SimplifyDelegate Simplify
        {
            get { return this._simplify; }
            set { this._simplify = value; }
        }

        public ITable OutputTable
        {
            get { return this._outputTable; }
            set { this._outputTable = value; }
        }

        protected override IDataset GetOutputDataset()
        {
            // Execute opens its edit session on this dataset's workspace, so OutputTable must be
            // set, and must implement IDataset, before the run.
            return (IDataset)this.OutputTable;
        }

        protected void ResetNoneditableFields(ConversionInfo[] fieldMapping)
        {
            IFields outputFields = this.OutputTable.Fields;
            // Entry i pairs with output field i. Index is changed in place on the caller's
            // ConversionInfo objects.
            for (int i = 0, len = fieldMapping.Length; i < len; i++)
            {
                // If the output field isn't editable, we want to ignore
                // that input field.
                if (fieldMapping[i].Index != -1 && !outputFields.get_Field(i).Editable)
                    fieldMapping[i].Index = -1;
            }
        }

        protected void ResetNoneditableFields(int[] fieldMapping)
        {
            IFields outputFields = this.OutputTable.Fields;
            // Example: entries {3, -1, 5} with output field 2 read-only become {3, -1, -1}. Entry
            // 1 is already -1 and is not checked.
            for (int i = 0, len = fieldMapping.Length; i < len; i++)
            {
                // If the output field isn't editable, we want to ignore
                // that input field.
                if (fieldMapping[i] != -1 && !outputFields.get_Field(i).Editable)
                    fieldMapping[i] = -1;
            }
        }

        private static bool IsZAware(IFeatureClass outFC)
        {
            // Returns false when there is no feature class or its shape field is not found by
            // name. Otherwise the shape field's geometry definition decides.
            if (outFC == null)
                return false;

            int shapeIndex = outFC.Fields.FindField(outFC.ShapeFieldName);
            if (shapeIndex < 0)
                return false;

            return outFC.Fields.get_Field(shapeIndex).GeometryDef.HasZ;
        }

        protected static void SetEmptyGeometry(IFeatureBuffer featureBuffer)
        {
            // The shape type comes from the buffer's class, so the buffer must also be an IFeature
            // of a feature class. The factory is created once and shared through the static field.
            esriGeometryType geoType = ((IFeatureClass)((IFeature)featureBuffer).Class).ShapeType;

            if (_geometryFactory == null)
                _geometryFactory = (IGeometryFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeometryEnvironmentClass).GUID));

            IGeometry geometry;
            _geometryFactory.CreateEmptyGeometryByType(geoType, out geometry);

            featureBuffer.Shape = geometry;
        }

        /// <summary>
        /// Корректирует Z-координаты в геометрии
        /// </summary>
        /// <param name="geometry"></param>
        private static void FixZCoordinates(IGeometry geometry)
        {
            // For geometries with IZ, non-simple Z-values are calculated first. If the geometry is
            // still not Z-simple, or cannot report it, every Z is set to -1.
            var zGeom = geometry as IZ;
            if (zGeom != null)
            {
                try
                {
                    zGeom.CalculateNonSimpleZs();
                }
                catch (COMException)
                {
                    throw;
                }

                var zAware = zGeom as IZAware;
                if (zAware == null || !zAware.ZSimple)
                    zGeom.SetConstantZ(-1d);
            }
            else
            {
                // Without IZ, each vertex of a point collection, or a lone point, gets Z -1.
                var pc = geometry as IPointCollection;
                if (pc != null)
                {
                    var vertices = pc.EnumVertices;
                    vertices.Reset();
                    IPoint vt;
                    int w1, w2;
                    vertices.Next(out vt, out w1, out w2);

                    while (vt != null)
                    {
                        vertices.put_Z(-1d);
                        vertices.Next(out vt, out w1, out w2);
                    }
                }
                else
                {
                    var pt = geometry as IPoint;
                    if (pt != null)
                        pt.Z = -1d;
                }
            }
        }

        public abstract class Operator : TableConverter.Operator
        {
            private readonly bool _isOutZAware;
            private readonly SimplifyDelegate _simplify;
            private IGeometry _geometry;
            private ICursor _insertCursor;
            private IRowBuffer _rowBuffer;

            protected Operator(SelectConverterBase otc)
            {
                // Insert(false) opens an unbuffered insert cursor. It and the row buffer are made
                // once and reused for every row. The direct cast below requires the output table
                // to be a feature class.
                _insertCursor = otc.OutputTable.Insert(false);
                _rowBuffer = otc.OutputTable.CreateRowBuffer();
                _isOutZAware = IsZAware((IFeatureClass)otc.OutputTable);
                // The delegate is captured here, so later changes to Simplify do not reach an
                // operator that already exists.
                _simplify = otc.Simplify;
            }

            public ICursor InsertCursor
            {
                get { return this._insertCursor; }
                private set { this._insertCursor = value; }
            }

            public IRowBuffer RowBuffer
            {
                get { return this._rowBuffer; }
                private set { this._rowBuffer = value; }
            }

            protected IGeometry Geometry
            {
                get { return this._geometry; }

                set
                {
                    var featureBuffer = this.RowBuffer as IFeatureBuffer;

                    if (featureBuffer == null)
                        return; // this.RowBuffer must be IFeatureBuffer

                    // clear shape
                    featureBuffer.Shape = null;

                    // Check if the output shape capable to hold Z-values?
                    var zAwareness = value as IZAware;
                    // The geometry's Z-awareness is set to match the output's shape field before
                    // it is simplified and stored.
                    if (zAwareness != null)
                        zAwareness.ZAware = _isOutZAware;

                    // apply simplification
                    var topoOp = this._simplify((ITopologicalOperator)value, true) as ITopologicalOperator2;
                    
                    try
                    {
                        featureBuffer.Shape = value;
                    }
                    catch (COMException e)
                    {
                        // 0x80040901: the shape could not be stored, an empty geometry is put instead.
                        if (e.ErrorCode == unchecked((int)0x80040901))
                        {
                            // Stores an empty geometry of the output's shape type and returns
                            // without a retry.
                            SetEmptyGeometry(featureBuffer);
                            return;
                        }

                        // 0x80040904, 0x80040905: the Z-values of the shape are fixed.
                        if (e.ErrorCode == unchecked((int)0x80040905) ||
                            e.ErrorCode == unchecked((int)0x80040904))
                        {
                            FixZCoordinates(value);
                        }

                        // For the Z codes and for every other COM error, the geometry is clipped
                        // to its domain when it supports ITopologicalOperator2, and clip errors
                        // are ignored. Without that interface, a non-point geometry is emptied and
                        // a point is kept. Example: a polyline failing with 0x80040905 has its
                        // Z-values repaired, is clipped, and is stored again.
                        if (topoOp != null)
                        {
                            try
                            {
                                topoOp.ClipToDomain();
                            }
                            catch { }
                        }
                        else if (value != null && value.GeometryType != esriGeometryType.esriGeometryPoint)
                            value.SetEmpty();

                        featureBuffer.Shape = value; // if still exception, then not handled 
                    }
                }
            }

            protected void PutValue(int fieldIndex, object value)
            {
                try
                {
                    this.RowBuffer.Value[fieldIndex] = value;
                }
                catch (COMException e)
                {
                    // Only this one code makes the value be written as null instead. The write of
                    // null is not guarded, and every other error propagates.
                    if (e.ErrorCode == unchecked((int)0x80040659))
                        this.RowBuffer.Value[fieldIndex] = null;
                    else
                        throw;
                }
            }
        }
        /// <summary>
        /// The Geometry setter passes true and uses the returned object only for clipping.
        /// </summary>
        public delegate ITopologicalOperator SimplifyDelegate(ITopologicalOperator oper, bool isSimplify);
    }
}
