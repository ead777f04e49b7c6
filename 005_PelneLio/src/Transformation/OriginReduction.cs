/*
 * Reduces points by subtracting a fixed origin coordinate by coordinate and leaves vectors
 * unchanged; the dimension is kept, so initial and reduced dimensions agree. A null origin pointer
 * gives a zero origin and turns translation off, which makes ReducePoint a plain copy. Stretch
 * turns this into a ScaleReduction with the same origin, and Build takes the origin from the mean
 * of a bounding box over a vector collection.
 */
#region Using directives

using System;
using Bravania.Util;

#endregion

namespace PelneLio.Transformation
{
   [Serializable]
   public class OriginReduction: Reduction, IInPlaceReduction
   {
      private double[] origin;
      private int count;

      public OriginReduction(int dimension): this(RealPointer.Null, dimension, 0)
      {}

      public OriginReduction(RealPointer origin, int dimension, int count)
      {
         EnsureDimension(dimension);
         // The origin is copied into its own array of the given dimension, so later changes to the
         // source do not reach this reduction.
         this.origin = new double[dimension];

         if (origin != RealPointer.Null)
            VectorAlgebra.Assign(
               this.origin, 0, 1, origin.Body, origin.Index, origin.Step, dimension);
         else
            needTranslation = false;   // Начало нулевое, преобразование не требуется
         this.count = count;
      }

      public double[] Origin
      {
         get {return origin;}
      }

      /// <summary>
      /// Field initializers run before the constructor body, so the false set there for a null
      /// origin is the value kept.
      /// </summary>
      private bool needTranslation = true;

      public bool NeedTranslation
      {
         get {return needTranslation;}
         set {needTranslation = value;}
      }

      public sealed override int InitialDimension
      {
         get {return origin.Length;}
      }

      public sealed override int ReducedDimension
      {
         get {return origin.Length;}
      }

      public sealed override int Count
      {
         get {return count;}
      }

      public override void ReducePoint(RealPointer x, double[] y, int pos)
      {
         int dim = origin.Length;

         if (needTranslation)
         {
            // Reads dim values from x along its step; e.g. origin (1,2) and x (4,6) write 3 and 4
            // into y at pos and pos+1.
            for (int i = 0; i < dim; i++)
            {
               y[pos++] = x.Value-origin[i];
               x.Next();
            }
         }
         else
            VectorAlgebra.Assign(y, pos, 1, x.Body, x.Index, x.Step, dim);
      }

      /// <summary>
      /// Vectors are differences of points, so the origin cancels and they are copied unchanged.
      /// </summary>
      public override void ReduceVector(RealPointer u, double[] v, int pos)
      {
         VectorAlgebra.Assign(v, pos, 1, u.Body, u.Index, u.Step, origin.Length);
      }

      public override IReduction Stretch(RealPointer p)
      {
         // When translation is off, the scale reduction gets no origin, so it also scales without
         // shifting.
         return new ScaleReduction(
            needTranslation? new RealPointer(Origin): RealPointer.Null,
            p, InitialDimension, Count);
      }

      #region IInPlaceReduction Members

      public virtual void Reduce(double[] x, int pos, bool affine)
      {
         // With affine false, x is treated as a vector and left as is; otherwise the origin is
         // subtracted in place.
         if (affine && needTranslation)
            VectorAlgebra.Add(x, pos, 1, origin, 0, 1, -1.0, origin.Length);
      }

      #endregion

      #region ICloneable Members

      public override object Clone()
      {
         OriginReduction res = (OriginReduction)base.Clone();
         // base.Clone is a memberwise copy, so the origin array is cloned here to keep the two
         // instances independent.
         res.origin = (double[])origin.Clone();
         return res;
      }

      #endregion

      public static OriginReduction Build(IRealVectorCollection vectors)
      {
         Mining.BoundingBox box = Mining.BoundingBox.Build(vectors, false);
         return new OriginReduction(new RealPointer(
            box.Mean), vectors.Dimension, 
            box.Count);
      }
   }
}
