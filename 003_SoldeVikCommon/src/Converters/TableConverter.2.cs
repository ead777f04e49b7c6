/*
 * Copies each input row into an output row buffer according to a field mapping, then inserts it
 * through the base class's insert cursor. DoOperate first sets the output geometry from the input
 * feature's shape. That shape goes through the overridable TopologicalTransform hook and is
 * projected to the output table's spatial reference. It then fills every mapped field from an
 * expression or a source column. IntersectConverter overrides the hook to clip shapes to a
 * boundary, and a null result from the hook drops the row.
 */
using System;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;

namespace SoldeVik.Common.Converters
{
	#region Operator classes
	public class ConverterOperator : SelectConverterBase.Operator 
	{
    private ConversionInfo[] _conversionInfo;
    /// <summary>
    /// Index of the first geometry field in the output buffer, or -1 when it has none; mapping
    /// entries are addressed by the same output index.
    /// </summary>
    private int _shapeFieldIndex;
    private ISpatialReference _outputSpatialReference;
		private IRow _evalCtx;

		public ConverterOperator(TableRestructer tr)
			: base(tr)
		{
      _conversionInfo = tr.FieldMapping;
      _shapeFieldIndex = FindGeometryField(RowBuffer.Fields);
			_outputSpatialReference = (tr.OutputTable as IGeoDataset != null) ? 
               ((IGeoDataset)tr.OutputTable).SpatialReference : null;
			_evalCtx = tr.EvalContext;
		}


		#region SelectConverterBase.Operator overrides
		protected override void DoOperate(IRow row)
		{
      // Expressions are evaluated against the current input row, so the context is replaced before
      // any field is computed.
      _evalCtx = row;
      // Runs at most once, because the loop only checks that the shape index lies within the
      // mapping. A shape field driven by an expression is left to the second loop, where it gets
      // neither the transform nor the projection.
      for (int i = _shapeFieldIndex; i >= 0 && i < _conversionInfo.Length; i++)
      {
        var expression = _conversionInfo[_shapeFieldIndex].Expression;
        if (expression != null) break;
        var shape = GetShape(row);
        if (shape != null)
        {
          shape = TopologicalTransform(shape);
          // A null from TopologicalTransform returns before InsertRow, so nothing is written for
          // this row.
          if (shape == null) return;
          if (_outputSpatialReference != null)
            shape.Project(_outputSpatialReference);
        }
        Geometry = shape;
        break;
      }

      for (int i = 0; i < _conversionInfo.Length; i++)
      {
        var expression = _conversionInfo[i].Expression;
        // Fields with an expression, or with a source column other than the shape, are copied. An
        // Index of exactly -1 writes nothing, and anything below -1 takes the mapping's default
        // value.
        if (expression != null || _conversionInfo[i].Index >= 0 && i != _shapeFieldIndex)
        {
          try
          {
            object value = (expression != null) ? expression.Eval(_evalCtx) : row.Value[_conversionInfo[i].Index];
            if (i == _shapeFieldIndex)
              Geometry = value as IGeometry;
            else
            {
              // Capitalized values are stored as strings, whatever the source type was.
              if (_conversionInfo[i].Capitalization != CapitalizationType.None)
              {
                var strValue = Convert.ToString(value);
                strValue = Capitalization(strValue, _conversionInfo[i].Capitalization);
                RowBuffer.Value[i] = strValue;
              }
              else
                RowBuffer.Value[i] = value;

            }
          }
          catch
          {
            // Any failure while evaluating or storing falls back to a null geometry or the field's
            // default value, so one bad value does not stop the row.
            if (i == _shapeFieldIndex)
              Geometry = null;
            else
              PutValue(i, _conversionInfo[i].DefaultValue);
          }
        }
        else if (_conversionInfo[i].Index < -1)
          PutValue(i, _conversionInfo[i].DefaultValue);
      }

      InsertCursor.InsertRow(RowBuffer);
		}

		protected override string DoDescription(long count)
		{
			return string.Format(Properties.Resources.cscConverterStepDescription, count);
		}
		#endregion

    protected virtual IGeometry TopologicalTransform(IGeometry geometry)
    {
      return geometry;
    }

    /// <summary>
    /// Returns the first geometry-typed field, or -1 when there is none.
    /// </summary>
    private int FindGeometryField(IFields fields)
    {
      for (int i = 0; i < fields.FieldCount; i++)
      {
        esriFieldType currentType;
        if ((currentType = fields.get_Field(i).Type) == esriFieldType.esriFieldTypeGeometry)
          return i;
      }
      return -1;
    }

    private IGeometry GetShape(IRow inputRow)
    {
      // Only a mapped shape field read from an input feature yields a geometry; ShapeCopy gives a
      // copy, so projecting and clipping do not touch the stored feature.
      if (_shapeFieldIndex < _conversionInfo.Length && _conversionInfo[_shapeFieldIndex].Index >= 0)
      {
        var outFeature = inputRow as IFeature;
        if (outFeature != null)
        {
          var result = outFeature.ShapeCopy;
          return result;
        }
      }
      return null;
    }

    private string Capitalization(string strValue, CapitalizationType capitalization)
    {
      // Null or empty input is returned unchanged, which also keeps the String case from indexing
      // an empty string.
      if (!string.IsNullOrEmpty(strValue))
      {
        switch (capitalization)
        {
          case CapitalizationType.Upper:
            strValue = strValue.ToUpper();
            break;
          case CapitalizationType.Lower:
            strValue = strValue.ToLower();
            break;
          // Lowercases everything, then uppercases the first character at the start and after each
          // whitespace run, e.g. "hello  WORLD" becomes "Hello  World".
          case CapitalizationType.Word:
            strValue = strValue.ToLower();
            bool doUpper = true;
            string newValue = "";
            foreach (var cur in strValue)
            {
              if (char.IsWhiteSpace(cur))
                doUpper = true;
              else if (doUpper)
              {
                newValue += char.ToUpper(cur);
                doUpper = false;
                continue;
              }
              newValue += cur;
            }
            strValue = newValue;
            break;
          case CapitalizationType.String:
            // Only the first character is uppercased: "aBC dEF" becomes "Abc def".
            strValue = strValue.Substring(0, 1).ToUpper() + strValue.Substring(1, strValue.Length - 1).ToLower();
            break;
          default:
            break;
        }
      }
      return strValue;
    }
	}

	public class IntersectConverter : ConverterOperator
	{
		private IGeometry m_boundaryGeom;
		public IntersectConverter(TableRestructer tr, IGeometry boundaryGeom) 
			: base(tr)
		{
			m_boundaryGeom = boundaryGeom;
		}

    /// <summary>
    /// Simplifies the shape and intersects it with the boundary in the shape's own dimension. A
    /// failed simplification, an empty intersection or any exception returns null, which makes
    /// DoOperate skip the row.
    /// </summary>
    protected override IGeometry TopologicalTransform(IGeometry geometry)
		{
      var topo = TableConverter.SimplifyGeometry((ITopologicalOperator)geometry, true);
      if (topo != null)
      {
        try
        {
          var intersectedGeometry = topo.Intersect(m_boundaryGeom, geometry.Dimension);
          if (!intersectedGeometry.IsEmpty)
            return intersectedGeometry;
        }
        catch
        {
        }
      }
      return null;
		}
	}
	#endregion
}
