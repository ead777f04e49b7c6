/*
 * A one-dimensional mesh with nodes at origin + i*step, held as a UnivariateReduction whose scale
 * is 1/step, so node i is origin + i/scale. Distances and cell positions are measured in steps,
 * not in the original coordinate.
 */
#region Using directives

using System;

#endregion

namespace PelneLio.Transformation
{
   [Serializable]
   public sealed class UniformMesh: OrderedMesh
   {
      private UnivariateReduction reduction;

      public UniformMesh(double origin, double step, int count)
         : base(count)
      {
         // A zero step would make the scale 1/step infinite.
         if (step == 0) throw new ArgumentException("Zero mesh step");

         reduction = new UnivariateReduction(origin, 1/step, count);
      }

      public override UnivariateReduction Reduction
      {
         get {return reduction;}
      }

      public override double Distance(int i, int j)
      {
         return i-j;
      }

      public override bool Uniform
      {
         get {return true;}
      }

      protected override double Node(int i)
      {
         return reduction.Origin+i/reduction.Scale;
      }

      public override double FindCell(double t, ref int cellIndex)
      {
         // t is a position in steps; e.g. with Length 5, t 2.3 gives cell 3 and returns 0.3, t
         // below 0 gives cell 0 and returns t, and t at or beyond 4 gives cell 5 and returns t-4.
         int i = t < 0.0? 0: t >= Length-1? Length: (int)Math.Floor(t)+1;
         cellIndex = i;
         return t-(i == 0? 0: i-1);  // Количество пройденных ячеек, уменьшенное на 1
      }
   }
}
