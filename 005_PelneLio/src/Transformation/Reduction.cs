/*
 * Abstract base for reductions that map points and vectors of InitialDimension into arrays of
 * ReducedDimension. By default Stretch chains this reduction with a StretchReduction over the
 * reduced coordinates, Clone is a memberwise copy and Count is 0. Two static helpers validate
 * dimensions for subclasses.
 */
#region Using directives

using System;
using Bravania.Util;

#endregion

namespace PelneLio.Transformation
{
   [Serializable]
   public abstract class Reduction: IReduction, ICloneable
   {
      #region IReduction Members

      public abstract int InitialDimension {get;}
      public abstract int ReducedDimension {get;}
      public abstract void ReducePoint(RealPointer x, double[] y, int pos);
      public abstract void ReduceVector(RealPointer u, double[] v, int pos); 

      public virtual int Count
      {
         get {return 0;}
      }

      /// <summary>
      /// OriginReduction and ScaleReduction override this to fold the stretch into their own data.
      /// </summary>
      public virtual IReduction Stretch(RealPointer p)
      {
         return new CompositeReduction(this, new StretchReduction(
            p, ReducedDimension));
      }

      #endregion

      #region ICloneable Members

      public virtual object Clone()
      {
         return MemberwiseClone();
      }

      #endregion

      public static void EnsureDimensions(int initialDimension, int reducedDimension)
      {
         if (initialDimension <= 0 || reducedDimension <= 0)
            throw new ArgumentException(
               "Nonpositive initial or reduced dimension");
      }

      public static void EnsureDimension(int dimension)
      {
         if (dimension <= 0)
            throw new ArgumentException("Nonpositive space dimension");
      }
   }
}
