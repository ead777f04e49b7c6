/*
 * Converts polygon features by eliminating slivers and can add a text field that records each
 * output feature's origin type. The code needs PrepareFields to run before PostProcessFields, and
 * both to run before Run. PrepareFields adds the origin field to the output schema and remembers
 * its index. PostProcessFields reads the field's final name at that index. Run passes that name,
 * with the shape, area and modification settings, to the converter.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Tools.EliminateSlivers;

namespace IxdaVan
{
	internal sealed class EliminateSliversExecutor : FeatureClassConverter<EliminateSliversParameters>
	{
		/// <summary>
		/// A value of -1 means no origin field was added, and PostProcessFields then leaves the
		/// origin field name null.
		/// </summary>
		private int _originFieldIndex = -1;
	    private string _addedOriginFieldName;

        public EliminateSliversExecutor(EliminateSliversParameters parameters)
			: base(esriGeometryType.esriGeometryPolygon, parameters)
		{

		}

		public override void Run(ITrackCancel tracker)
		{
			new EliminateSliversConverter((IAttributeTable)parameters.InputLayer, parameters.UseInputLayerSelection)
			{
				OutputFeatureClass = OutputFeatureClass,
				FieldMapping = fieldIndexes,
				ShapeFactor = parameters.ShapeFactor,
				ShapeFactorMin = parameters.ShapeFactorMin,
				ShapeFactorMax = parameters.ShapeFactorMax,
				MaxArea = parameters.MaxArea,
				SliverModification = parameters.SliverModification,
				IdFieldName = createdIdFieldName,
                OriginFieldName = _addedOriginFieldName
			}.Run(tracker, null);
		}

		public override void PrepareFields(IFields fields)
		{
            if (!parameters.AddOriginField)
                return;

            // The field is as long as the longest enum value name, so any origin type stored as
            // text fits; for example, names of 4 and 9 characters give a length of 9.
            var maxOriginTypeLength = Enum
                .GetValues(typeof(EliminateSliversOriginType)).Cast<EliminateSliversOriginType>()
                .Max(value => value.ToString().Length);

            ((IFieldsEdit)fields).AddField(new FieldClass
            {
                Name = parameters.OriginFieldName,
                AliasName = parameters.OriginFieldName,
                Type = esriFieldType.esriFieldTypeString,
                Length = maxOriginTypeLength,
                IsNullable = false
            });

            // The field was just appended, so it is the last one and its index is FieldCount - 1.
            _originFieldIndex = fields.FieldCount - 1;
		}

		public override void PostProcessFields(IFields fields)
		{
			// The name is read from the output fields at the stored index, so the converter gets
			// the name the output actually holds rather than the requested OriginFieldName.
			_addedOriginFieldName = _originFieldIndex >= 0 ? fields.get_Field(_originFieldIndex).Name : null;
		}

		public override bool UseSourceFields
		{
			get { return true; }
		}
	}
}
