/*
 * Extends the origin reduction with a per-coordinate scale. Points become
 * scale[i]*(x[i]-origin[i]), or scale[i]*x[i] when translation is off, and vectors are only
 * scaled. Stretch multiplies a copy of the scale vector instead of composing reductions. Build
 * standardizes data by taking the statistics mean as origin and dividing the scale by each
 * coordinate's deviation.
 */
#region Using directives

using System;
using Bravania.Util;

#endregion

namespace PelneLio.Transformation
{
   [Serializable]
   public sealed class ScaleReduction: OriginReduction
   {
      private double[] scale;

      public ScaleReduction(RealPointer origin, RealPointer scale, int dimension, int count)
         : base(origin, dimension, count)
      {
         // As in the base, the scale is copied into its own array, so the caller's values can
         // change later without effect.
         this.scale = new double[dimension];
         VectorAlgebra.Assign(
            this.scale, 0, 1, scale.Body, scale.Index, scale.Step, dimension);
      }

      public double[] ScaleVector
      {
         get {return scale;}
      }

      public override void ReducePoint(RealPointer x, double[] y, int pos)
      {
         int dim = Origin.Length;

         if (NeedTranslation)
         {
            for (int i = 0; i < dim; i++)
            {
               y[pos++] = scale[i]*(x.Value-Origin[i]);
               x.Next();
            }
         }
         else
         {
            for (int i = 0; i < dim; i++)
            {
               y[pos++] = scale[i]*x.Value;
               x.Next();
            }
         }
      }

      /// <summary>
      /// Vectors skip the origin, since a shift cancels in a difference of points.
      /// </summary>
      public override void ReduceVector(RealPointer u, double[] v, int pos)
      {
         int dim = Origin.Length;

         for (int i = 0; i < dim; i++)
         {
            v[pos++] = scale[i]*u.Value;
            u.Next();
         }
      }

      public override IReduction Stretch(RealPointer p)
      {
         // The clone owns its scale array, so multiplying r.scale by p leaves this instance
         // unchanged; e.g. scale (2,3) stretched by (10,1) gives (20,3).
         ScaleReduction r = (ScaleReduction)Clone();
         VectorAlgebra.Mul(r.scale, 0, 1, p.Body, p.Index, p.Step, scale.Length);
         return r;
      }

      #region ICloneable Members

      public override object Clone()
      {
         ScaleReduction res = (ScaleReduction)base.Clone();
         // The origin is cloned by the base Clone and the scale here, so the two instances share
         // no array.
         res.scale = (double[])scale.Clone();
         return res;
      }

      #endregion

      #region IInPlaceReduction Members

      public override void Reduce(double[] x, int pos, bool affine)
      {
         double[] origin = Origin;
         int dim = origin.Length;

         // Without affine, or without translation, only the scale is applied in place.
         if (affine && NeedTranslation)
         {
            for (int i = 0; i < dim; i++, pos++)
               x[pos] = scale[i]*(x[pos]-origin[i]);
         }
         else
            VectorAlgebra.Mul(x, pos, 1, scale, 0, 1, dim);
      }
      #endregion

      public static ScaleReduction Build(IRealVectorCollection vectors)
      {
         return Build(Mining.Statistics.Build(vectors), vectors.Dimension);
      }

      public static ScaleReduction Build(Mining.Statistics statistics, int dimension)
      {
         // Statistics may cover more coordinates than dimension, and only the first dimension are
         // used; fewer throws.
         if (statistics.Dimension < dimension)
            throw new ArgumentException("Not enough dimension of statistics vectors");

         ScaleReduction result = new ScaleReduction(
            statistics.Mean == null? RealPointer.Null: new RealPointer(statistics.Mean),
            new RealPointer(1.0), dimension, statistics.Count);

         // NB. борьба с многомерным проклятием
         double[] deviation = statistics.Deviation;
         for (int i = 0; i < dimension; i++)
         {
            double d = deviation[i];
            // A zero deviation leaves that scale entry undivided, which avoids dividing by zero
            // for a constant coordinate; e.g. if the scale starts at 1, deviations (2,0) give
            // (0.5,1).
            if (d != 0) result.scale[i] /= d;
         }

         return result;
      }
   }
}
