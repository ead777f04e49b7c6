/*
 * Splits each input feature along an overlay layer: for every input row it writes one output row
 * for each non-empty intersection with an overlapping overlay feature, carrying both rows' mapped
 * attributes. It then writes one more row for the part outside every overlay feature, with the
 * overlay fields left empty. The outer converter holds the request and passes its output class and
 * input mapping to the base class, whose processing obtains the operator through MakeOperator. For
 * each input row, DoOperate opens a spatially filtered overlay cursor and calls ProcessRow
 * repeatedly, inserting one output row per true result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;


namespace IxdaVan
{
  internal sealed class DecomposeFeatureConverter : DecomposeConverter
  {
    private readonly IdentityRequest parameters;

    /// <summary>
    /// The request supplies the output feature class, the input-field mapping, the overlay layer
    /// and mapping, the tolerance and the id field index used by the operator.
    /// </summary>
    public DecomposeFeatureConverter(IAttributeTable inputTable, bool inputUsesSelection, IQueryFilter inputFilter, IdentityRequest firstParameters)
      : base(inputTable, inputUsesSelection, inputFilter)
    {
      parameters = firstParameters;
      OutputFeatureClass = parameters.FeatureClass;
      FieldMapping = parameters.InputMapping;
    }

    protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
    {
      return new DecomposeFeatureConverter.DecomposeOperator(this);
    }

    protected override void PrepareExecution(TrackCancelHelper tracker)
    {
      base.PrepareExecution(tracker);
      // Runs after base preparation, handing the overlay mapping to ResetUneditableIndexes.
      this.ResetUneditableIndexes((IList<int>) parameters.OverlayMapping);
    }

    private sealed class DecomposeOperator : DecomposeConverter.DecomposeConverterOper
    {
      /// <summary>
      /// Static, so it is shared by every operator and reassigned, with tolerance applied, each
      /// time an operator is constructed.
      /// </summary>
      private static ISpatialReference fallbackSpatialReference;
      private readonly DecomposeFeatureConverter owner;
      private readonly ISpatialFilter overlayFilter;
      private readonly ISpatialReference outputSpatialReference;
      private readonly ISpatialReference overlaySpatialReference;
      private readonly IGeometry overlayUnion;
      private readonly bool reprojectInput;
      private readonly bool isShapefileOutput;
      /// <summary>
      /// Per-row state reset in DoOperate: whether any intersection piece was written, the input
      /// geometry and whether the remainder row is done.
      /// </summary>
      private bool hasIntersections;
      private IGeometry inputShape;
      private bool remainderWritten;
      private ICursor overlayCursor;

      public DecomposeOperator(DecomposeFeatureConverter a)
        : base(a)
      {
        owner = a;
        overlayFilter = (ISpatialFilter) new SpatialFilterClass() { GeometryField = owner.parameters.OverlayLayer.FeatureClass.ShapeFieldName, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
        outputSpatialReference = GeoHelpers.GetSpatialReference(owner.GetOutputDataset());
        overlaySpatialReference = GeoHelpers.GetSpatialReference(owner.parameters.OverlayLayer as IDataset);
        fallbackSpatialReference = SoldeVik.Utils.AL.SpatialReferences.NAD83;

        // A tolerance is applied to all three references so that projections into any of them use
        // the same XY tolerance.
        if (owner.parameters.Tolerance.HasValue)
        {
          GeoHelpers.ApplyTolerance(ref outputSpatialReference, owner.parameters.Tolerance);
          GeoHelpers.ApplyTolerance(ref overlaySpatialReference, owner.parameters.Tolerance);
          GeoHelpers.ApplyTolerance(ref fallbackSpatialReference, owner.parameters.Tolerance);
        }

        // Union of all overlay features, or only the selected ones when UseSelected is set; Erase
        // subtracts it to get the part outside the overlay.
        overlayUnion = this.BuildLayerUnion(owner.parameters.OverlayLayer, owner.parameters.UseSelected, outputSpatialReference);
        ISpatialReference inputSpatialReference = GeoHelpers.GetSpatialReference(owner.SourceTable.AttributeTable as IDataset);
        // Input shapes are projected only when the input reference differs from the output one in
        // definition or XY tolerance; overlay shapes are always projected.
        reprojectInput = !((IClone) inputSpatialReference).IsEqual((IClone) outputSpatialReference) || !((ISpatialReferenceTolerance) inputSpatialReference).IsXYToleranceEqual(outputSpatialReference);
        isShapefileOutput = SoldeVik.Utils.AL.TableUtils.IsShapefileDataset(owner.GetOutputDataset());
      }

      protected override void DoOperate(IRow row, TrackCancelHelper tracker)
      {
        inputShape = this.GetShape(row, reprojectInput ? outputSpatialReference : (ISpatialReference) null);
        // The overlay cursor gets its own tracker with click and key cancelling turned off.
        using (TrackCancelHelper tracker1 = new TrackCancelHelper(new CancelTrackerClass() { CancelOnClick = false, CancelOnKeyPress = false }))
        {
          overlayCursor = this.OpenOverlayCursor(tracker1, inputShape);
          try
          {
            // Must be reset before the loop, or the state of the previous input row would suppress
            // or alter this row's remainder.
            hasIntersections = false;
            remainderWritten = false;

            while (ProcessRow(row, tracker))
              Cursor.InsertRow(RowBuffer);
          }
          finally
          {
            // The cursor is a COM object and is released for every row, even when insertion
            // throws.
            if (overlayCursor != null)
              Marshal.ReleaseComObject(overlayCursor);
          }
        }
      }

      /// <summary>
      /// Each call emits at most one output row. Example: an input polygon overlapping overlay
      /// polygons A and B gives input∩A, then input∩B, then the remainder outside both; the fourth
      /// call returns false.
      /// </summary>
      protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
      {
        if (remainderWritten)
          return false;

        IRow overlayRow;

        while ((overlayRow = overlayCursor.NextRow()) != null)
        {
          IGeometry overlayShape = this.GetShape(overlayRow, outputSpatialReference);

          if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(overlayShape))
          {
            IGeometry part = Intersect(overlayShape, inputShape, inputShape.Dimension);

            if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(part))
            {
              this.WriteShape(part);
              this.StoreFieldsToOutputBuffer(owner.parameters.InputMapping, row);
              this.StoreFieldsToOutputBuffer(owner.parameters.OverlayMapping, overlayRow);
              hasIntersections = true;
              return true;
            }
          }
        }

        // A point that hit an overlay feature has nothing left outside it, so no remainder row is
        // written.
        if (hasIntersections && inputShape.GeometryType == esriGeometryType.esriGeometryPoint)
          return false;

        // Without intersections the whole input shape is the remainder, so a feature outside the
        // overlay is copied unchanged.
        IGeometry remainder = hasIntersections ? Erase(inputShape, overlayUnion) : inputShape;

        // Null means Erase failed. An empty remainder is only dropped after intersections; a row
        // with no intersections is always written.
        if (remainder == null || (hasIntersections && remainder.IsEmpty))
          return false;

        this.WriteShape(remainder);
        this.StoreFieldsToOutputBuffer(owner.parameters.InputMapping, row);
        // A null row fills every mapped overlay field with DBNull.
        this.StoreFieldsToOutputBuffer(owner.parameters.OverlayMapping, (IRow) null);
        remainderWritten = true;
        return true;
      }

      /// <summary>
      /// The position in the mapping is the output field index and the stored number is the source
      /// field index; negative entries are skipped.
      /// </summary>
      private void StoreFieldsToOutputBuffer(List<int> mapping, IRow row)
      {
        int count = mapping.Count;

        for (int index = 0; index < count; index++)
        {
          int sourceIndex = mapping[index];

          if (sourceIndex < 0)
            continue;

          object value = row != null ? row.get_Value(sourceIndex) : DBNull.Value;

          // Shapefile output gets null instead of DBNull.
          if (isShapefileOutput && value == DBNull.Value)
            value = null;

          // Only a null value is replaced, so in non-shapefile output a DBNull id stays DBNull;
          // the id field receives -1 when null.
          if (value == null && owner.parameters.IdFieldIndex == index)
            value = -1;

          this.SetRowValue(index, value);
        }
      }

      private IGeometry BuildLayerUnion(IFeatureLayer inputLayer, bool useSelection, ISpatialReference outputSR)
      {
        IGeometry union = SoldeVik.Utils.AL.GeometryUtils.BuildUnionGeometry(inputLayer, useSelection, (IQueryFilter) new QueryFilterClass());

        if (outputSR != null)
          union.Project(outputSR);

        // Simplified so the topological operations in Erase get a valid union.
        AttributeTableProcessor.SimplifyGeometry(union as ITopologicalOperator, true);
        return union;
      }

      private IGeometry GetShape(IRow row, ISpatialReference outputSR)
      {
        // ShapeCopy is used, so projecting and simplifying here do not alter the feature's stored
        // shape.
        IGeometry shape = ((IFeature) row).ShapeCopy;

        if (outputSR != null)
          shape.Project(outputSR);

        AttributeTableProcessor.SimplifyGeometry((ITopologicalOperator) shape, true);
        return shape;
      }

      private ICursor OpenOverlayCursor(TrackCancelHelper tracker, IGeometry gClipArea)
      {
        double distance = 0.0;
        // The search geometry is projected into the overlay layer's reference because the filter
        // runs against that layer.
        IGeometry clipArea = SoldeVik.Utils.AL.GeometryUtils.CloneAndProject<IGeometry>(gClipArea, overlaySpatialReference);

        if (owner.parameters.Tolerance.HasValue)
        {
          ITopologicalOperator topoOperator = (ITopologicalOperator) clipArea;
          distance = owner.parameters.Tolerance.Convert(overlaySpatialReference);
          // Buffering by 1.1 times the converted tolerance, e.g. 0.55 for a tolerance of 0.5
          // units, keeps overlay features lying just within tolerance in the result.
          overlayFilter.Geometry = topoOperator.Buffer(distance * 1.1);
        }
        else
        {
          overlayFilter.Geometry = clipArea;
        }

        int rowCount;
        return new SelectionInputCursorCreator() { UseSelection = owner.parameters.UseSelected, Table = owner.parameters.OverlayLayer as IAttributeTable, Filter = overlayFilter }.CreateCursor(tracker, out rowCount);
      }

      /// <summary>
      /// Returns the part of clShape shared with inShape at the given dimension, or null when both
      /// attempts throw.
      /// </summary>
      private static IGeometry Intersect(IGeometry inShape, IGeometry clShape, esriGeometryDimension dimension)
      {
        IGeometry result = null;
        IGeometry projectedClip = null;
        ITopologicalOperator clipOperator = (ITopologicalOperator) clShape;

        try
        {
          result = clipOperator.Intersect(inShape, dimension);
        }
        catch (Exception error)
        {
          Logger.Error(error);

          // Retries once in the shared fallback reference, projecting the result back into
          // clShape's original reference; if the retry throws, the first error is logged again.
          try
          {
            ISpatialReference spatialRef = clShape.SpatialReference;
            projectedClip = SoldeVik.Utils.AL.GeometryUtils.CloneAndProject<IGeometry>(clShape, fallbackSpatialReference);
            AttributeTableProcessor.SimplifyGeometry(projectedClip as ITopologicalOperator, true);
            inShape.Project(fallbackSpatialReference);
            AttributeTableProcessor.SimplifyGeometry(clipOperator, true);
            result = clipOperator.Intersect(projectedClip, dimension);
            result.Project(spatialRef);
          }
          catch (Exception)
          {
            Logger.Error(error);
            result = null;
          }
        }

        return result;
      }

      private static IGeometry Erase(IGeometry inShape, IGeometry clShape)
      {
        IGeometry result = null;

        try
        {
          // Points are not erased, so for a point the result stays null.
          if (inShape.GeometryType != esriGeometryType.esriGeometryPoint)
          {
            ITopologicalOperator inputOperator = (ITopologicalOperator) inShape;
            // The difference is taken against the input's intersection with the union, not against
            // the whole union.
            result = Intersect(inShape, clShape, inShape.Dimension);
            result = inputOperator.Difference(result);
            AttributeTableProcessor.SimplifyGeometry(result as ITopologicalOperator, true);
          }
        }
        catch (Exception error)
        {
          Logger.Error(error);
          result = null;
        }

        return result;
      }
    }
  }
}
