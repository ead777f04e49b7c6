/*
 * Converts an input layer's polylines into an output feature class by handing the work to
 * SplitAdjacentPolylinesConverter. For KeepClosed, PrepareFields appends two integer ID fields and
 * records their positions. PostProcessFields then reads the names at those positions, and Run
 * passes them to the converter. The calls depend on this order: without PrepareFields the indexes
 * stay -1, and without PostProcessFields the names stay null. Source fields are carried over only
 * for DiscardOpen and DiscardClosed.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    internal sealed class SplitAdjacentPolylinesTool : FeatureClassConverter<SplitAdjacentPolylinesParameters>
    {
        private string _segmentIdFieldName;
        private string _splitIdFieldName;
        /// <summary>
        /// A value of -1 means the field was not added, so PostProcessFields yields a null name.
        /// </summary>
        private int _segmentIdFieldIndex = -1;
        private int _splitIdFieldIndex = -1;

        public SplitAdjacentPolylinesTool(SplitAdjacentPolylinesParameters parameters) : base(esriGeometryType.esriGeometryPolyline, parameters) { }

        public override void Run(ITrackCancel trackCancel)
        {
            SplitAdjacentPolylinesConverter toolObject = new SplitAdjacentPolylinesConverter((IAttributeTable)parameters.InputLayer, parameters.UseInputLayerSelection, null)
            {
                OutputFeatureClass = OutputFeatureClass,
                FieldMapping = fieldIndexes,
                IdFieldName = createdIdFieldName,
                AdjacentMethod = parameters.SplitMethod,
                FirstFieldName = _segmentIdFieldName,
                SecondFieldName = _splitIdFieldName
            };
            toolObject.Run(trackCancel, null);
        }

        public override void PrepareFields(IFields outputFields)
        {
            if (parameters.SplitMethod == SoldeVik.IxdaVan.Core.Enums.SplitAdjacentPolylinesMethod.KeepClosed)
            {
                var segmentIDField = CreateIDField(parameters.PrimaryFieldName);
                ((IFieldsEdit)outputFields).AddField(segmentIDField);
                // AddField appends the field, so it sits at the last position. For example, with 5
                // fields before, its index is 5.
                _segmentIdFieldIndex = outputFields.FieldCount - 1;

                var splitIDField = CreateIDField(parameters.SecondaryFieldName);
                ((IFieldsEdit)outputFields).AddField(splitIDField);
                _splitIdFieldIndex = outputFields.FieldCount - 1;
            }
        }

        public override void PostProcessFields(IFields fields)
        {
            _segmentIdFieldName = _segmentIdFieldIndex >= 0 ? fields.get_Field(_segmentIdFieldIndex).Name : null;
            _splitIdFieldName = _splitIdFieldIndex >= 0 ? fields.get_Field(_splitIdFieldIndex).Name : null;
            if (parameters.SplitMethod == SoldeVik.IxdaVan.Core.Enums.SplitAdjacentPolylinesMethod.KeepClosed)
            {
                // Run then passes a null IdFieldName for KeepClosed, alongside the two split field
                // names.
                createdIdFieldName = null;
            }
        }

        public override bool UseSourceFields { get { return parameters.SplitMethod == SoldeVik.IxdaVan.Core.Enums.SplitAdjacentPolylinesMethod.DiscardOpen || parameters.SplitMethod == SoldeVik.IxdaVan.Core.Enums.SplitAdjacentPolylinesMethod.DiscardClosed; } }
        private IField CreateIDField(string fieldName) { return new FieldClass { AliasName = fieldName, Name = fieldName, Editable = true, IsNullable = true, Required = false, Type = esriFieldType.esriFieldTypeInteger }; }
    }
}
