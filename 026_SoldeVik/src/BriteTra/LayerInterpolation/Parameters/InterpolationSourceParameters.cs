/*
 * Validates and holds a point feature class plus the field whose values are interpolated. The
 * constructor throws on the first failed check, so every instance has a non-null, non-empty point
 * class and a field index that resolved at construction.
 */
namespace BriteTra.LayerInterpolation.Parameters
{
	using System;
	using System.Runtime.InteropServices;

	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geometry;

	/// <summary>
	/// Implement <see cref="T:BriteTra.LayerInterpolation.Parameters.IInterpolationSourceParameters" />.
	/// </summary>
	[ComVisible(true),
	Guid("750ce38e-aa37-4216-af1a-c49f8bef18f7"),
	ClassInterface(ClassInterfaceType.None)]
	public class InterpolationSourceParameters : IInterpolationSourceParameters
	{
		readonly IFeatureClass fc;
		readonly string valueFieldName;
		readonly int valueFieldIndex;

		internal InterpolationSourceParameters(IFeatureClass featureClass, string fieldName)
		{
			valueFieldIndex = -1;
			if (featureClass == null)
				throw new ArgumentNullException(ac.io.ctk(61883));
			// A class with an empty extent, for example one with no features, is rejected.
			if (((IGeoDataset)featureClass).Extent.IsEmpty)
				throw new ArgumentException(ac.io.ctk(36622), ac.io.ctk(61883));
			int fieldIndex = featureClass.FindField(fieldName);
			if (fieldIndex < 0)
				throw new ArgumentException(ac.io.ctk(61886), ac.io.ctk(36587));
			// The shape field is accepted as the value field only when its geometry definition has
			// Z values.
			if (featureClass.ShapeFieldName == fieldName && !featureClass.Fields.get_Field(fieldIndex).GeometryDef.HasZ)
				throw new ArgumentException(ac.io.ctk(61835), ac.io.ctk(36587));
			// This runs after the field tests, so a non-point class with a missing field reports
			// the field error.
			if (featureClass.ShapeType != esriGeometryType.esriGeometryPoint)
				throw new ArgumentException(ac.io.ctk(36570));
			fc = featureClass;
			valueFieldName = fieldName;
			valueFieldIndex = fieldIndex;
		}

		/// <summary>
		/// Get feature class, the source of interpolation.
		/// </summary>
		public IFeatureClass Fc{get{return fc;}}

		/// <summary>
		/// Get field name of value to interpolate.
		/// </summary>
		public string ValueFieldName{get{return valueFieldName;}}

		/// <summary>
		/// Get field index same as <see cref="P:BriteTra.LayerInterpolation.Parameters.InterpolationSourceParameters.Fc" /><c>.FindField(ValueFieldName)</c>.
		/// </summary>
		public int ValueFieldIndex{get{return valueFieldIndex;}}
	}
}
