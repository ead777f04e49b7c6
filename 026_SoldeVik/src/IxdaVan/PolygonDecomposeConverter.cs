/*
 * Rebuilds each polygon feature of the input table by splitting it into one-ring polygons,
 * checking how those rings relate, and dropping holes, together with rings tied to them, whose net
 * area is not above a threshold. The result, the mapped attributes and the area and length are
 * then written to the output feature class. The converter builds one DecomposeOperator per run.
 * PrepareExecution must store the tracker before MakeOperator passes it on. The operator reports
 * problem rows by setting the converter's IsDecomposed and HasInvalidGeometry flags, which callers
 * read after the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Properties;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
  internal sealed class PolygonDecomposeConverter : DecomposeConverter
  {
    private TrackCancelHelper trackCancelHelper;
    private double areaThreshold;

    private bool isDecomposed;
    private bool hasInvalidGeometry;

    public PolygonDecomposeConverter(IAttributeTable table, bool useSelection)
      : base(table, useSelection, null)
    {
      Creator.Recycling = true;
    }

    /// <summary>
    /// A hole's net area is its size minus the areas of its outermost related rings; a hole is
    /// removed unless that value is above this threshold, and zero or below removes every hole.
    /// </summary>
    public double AreaThreshold
    {
      get
      {
        return areaThreshold;
      }
      set
      {
        areaThreshold = value;
      }
    }

    /// <summary>
    /// Set to true when a row has a null or empty shape; that row gets no output, and this class
    /// never clears the flag.
    /// </summary>
    public bool IsDecomposed
    {
      get
      {
        return isDecomposed;
      }
      private set
      {
        isDecomposed = value;
      }
    }

    /// <summary>
    /// Set to true when a shape fails any ring check; that row gets no output, and this class never
    /// clears the flag.
    /// </summary>
    public bool HasInvalidGeometry
    {
      get
      {
        return hasInvalidGeometry;
      }
      private set
      {
        hasInvalidGeometry = value;
      }
    }

    protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
    {
      // Passes the tracker captured in PrepareExecution; before that call the field is still null.
      return new DecomposeOperator(this, trackCancelHelper);
    }

    protected override void PrepareExecution(TrackCancelHelper tracker)
    {
      base.PrepareExecution(tracker);
      trackCancelHelper = tracker;
    }

    private sealed class DecomposeOperator : DecomposeConverterOper
    {
      private readonly PolygonDecomposeConverter converter;

      private readonly TrackCancelHelper trackCancelHelper;

      /// <summary>
      /// Both indexes stay -1 when the output class has no such field, which turns off the matching
      /// write in WriteMeasures.
      /// </summary>
      private readonly int areaFieldIndex = -1;
      private readonly int lengthFieldIndex = -1;
      private bool rowProcessed;
      private long totalCount;
      /// <summary>
      /// Starts at -1 so the first row is shown as 0 in the progress message.
      /// </summary>
      private long rowIndex = -1L;

      public DecomposeOperator(PolygonDecomposeConverter owner, TrackCancelHelper tracker)
        : base(owner)
      {
        converter = owner;
        trackCancelHelper = tracker;
        IField areaField = converter.OutputFeatureClass.AreaField;
        if (areaField != null)
        {
          areaFieldIndex = converter.OutputFeatureClass.FindField(areaField.Name);
        }
        IField lengthField = converter.OutputFeatureClass.LengthField;
        if (lengthField != null)
        {
          lengthFieldIndex = converter.OutputFeatureClass.FindField(lengthField.Name);
        }
      }

      protected override string DoDescription(long count)
      {
        // Keeps the row total for the progress message built in PreprocessRow.
        totalCount = count;
        return base.DoDescription(count);
      }

      protected override void PreprocessRow(IRow row, TrackCancelHelper tracker)
      {
        // Clears the one-shape-per-row flag before the next input row.
        rowProcessed = false;
        // Ends the run with UserCancelException when the user has cancelled.
        trackCancelHelper.VerifyCancellation<UserCancelException>();
        long index = rowIndex + 1L;
        rowIndex = index;
        trackCancelHelper.Message = string.Format(Resources.TextResource12, index, totalCount);
      }

      protected override bool ProcessRow(IRow inputRow, TrackCancelHelper tracker)
      {
        // Only one output shape per input row: after a write this returns false until
        // PreprocessRow clears the flag.
        if (rowProcessed)
        {
          return false;
        }
        IGeometry geometry = ((IFeature)inputRow).Shape;
        IGeometry result = Decompose(geometry);
        // Null means the row is skipped; the reason is already stored in one of the converter's
        // flags.
        if (result == null)
        {
          return false;
        }
        WriteShape(result);
        FillAttributes(converter.FieldMapping, inputRow);
        WriteMeasures(result);
        rowProcessed = true;
        return true;
      }

      private IGeometry Decompose(IGeometry geometry)
      {
        if (GeometryUtils.IsNullOrEmpty(geometry))
        {
          converter.IsDecomposed = true;
          return null;
        }
        if (geometry.GeometryType != esriGeometryType.esriGeometryPolygon)
        {
          // Shapes that are not polygons are copied through without decomposition.
          return GeometryUtils.Clone<IGeometry>(geometry);
        }
        if (((IArea)geometry).Area < 0.0)
        {
          converter.HasInvalidGeometry = true;
          return null;
        }
        // Each part becomes its own one-ring polygon, so its signed area can be read alone; the
        // code treats a negative area as a hole.
        List<PolygonClass> rings = new List<PolygonClass>();
        foreach (IGeometry part in GeometryUtils.AsEnumerable((IGeometryCollection)geometry))
        {
          PolygonClass ring = ToPolygon(part);
          // A ring must be closed, first point equal to last, and must enclose a nonzero area.
          if (!((IRelationalOperator2)ring.FromPoint).Equals(ring.ToPoint) || ring.Area == 0.0)
          {
            converter.HasInvalidGeometry = true;
            return null;
          }
          rings.Add(ring);
        }
        // Rings are dropped from this copy, so the loop below still walks the full set.
        List<PolygonClass> remaining = rings.ToList();
        double threshold = converter.AreaThreshold;
        foreach (PolygonClass candidate in rings)
        {
          bool isHole = candidate.Area < 0.0;
          // related holds every other ring that passes IsRelated against the candidate; outermost
          // keeps the members of related that no other member of related passes IsRelated against.
          List<PolygonClass> related = rings.Where(p => p != candidate && IsRelated(candidate, p)).ToList();
          List<PolygonClass> outermost = related.Where(p => !related.Any(other => other != p && IsRelated(other, p))).ToList();
          bool relatedToAll = related.Count == rings.Count - 1;
          bool invalid;
          // A hole is rejected when it is related to all other rings or one of its outermost
          // related rings is a hole; an outer ring is rejected when one of its outermost related
          // rings is an outer ring.
          if (isHole)
          {
            invalid = relatedToAll || outermost.Any(p => p.Area < 0.0);
          }
          else
          {
            invalid = outermost.Any(p => p.Area > 0.0);
          }
          if (invalid)
          {
            converter.HasInvalidGeometry = true;
            return null;
          }
          if (isHole)
          {
            // With a threshold of zero or below, the hole and every ring related to it are
            // dropped.
            if (threshold <= 0.0)
            {
              remaining.Remove(candidate);
              foreach (PolygonClass ring in related)
              {
                remaining.Remove(ring);
              }
              continue;
            }
            // Example: a hole of area -10 with one outermost ring of area 4 gives 10 - 4 = 6;
            // threshold 5 keeps both, while threshold 6 or 8 removes the hole and that ring, since
            // only values strictly above the threshold survive.
            double area = -candidate.Area;
            foreach (PolygonClass ring in outermost)
            {
              area -= ring.Area;
            }
            if (!(area > threshold))
            {
              remaining.Remove(candidate);
              foreach (PolygonClass ring in outermost)
              {
                remaining.Remove(ring);
              }
            }
          }
        }
        // Z and M are kept only when both the input shape and the output class support them.
        PolygonClass polygonClass = new PolygonClass
        {
          SpatialReference = geometry.SpatialReference,
          ZAware = (GeometryUtils.HasZ(geometry) && FeatureClassUtils.GetHasZ(converter.OutputFeatureClass)),
          MAware = (GeometryUtils.HasM(geometry) && FeatureClassUtils.GetHasM(converter.OutputFeatureClass))
        };
        foreach (PolygonClass ring in remaining)
        {
          polygonClass.AddGeometryCollection((IGeometryCollection)ring);
        }
        return polygonClass;
      }

      private static PolygonClass ToPolygon(IGeometry ring)
      {
        PolygonClass polygonClass = new PolygonClass();
        object before = Type.Missing;
        object after = Type.Missing;
        polygonClass.AddGeometry(ring, ref before, ref after);
        return polygonClass;
      }

      private static bool IsRelated(PolygonClass first, PolygonClass second)
      {
        // Runs a DE-9IM pattern test, passing clones instead of the stored rings.
        return ((IRelationalOperator2)first.Clone()).Relation((IGeometry)second.Clone(), "1*****2**");
      }

      /// <summary>
      /// Writes the area and the ICurve length of the written shape into the output fields found in
      /// the constructor.
      /// </summary>
      private void WriteMeasures(IGeometry shape)
      {
        if (areaFieldIndex >= 0)
        {
          double value = ((IArea)shape).Area;
          SetRowValue(areaFieldIndex, value);
        }
        if (lengthFieldIndex >= 0)
        {
          double value = ((ICurve)shape).Length;
          SetRowValue(lengthFieldIndex, value);
        }
      }
    }
  }
}
