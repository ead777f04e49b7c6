/*
 * Wraps an OrderedMesh so distances can be asked for indices outside 0..Count-1, extending the
 * mesh linearly past either end with its average step. Other members forward to the inner mesh,
 * and the step is read once in the constructor.
 */
#region Using directives

using System;
using Bravania.Util;

#endregion

namespace PelneLio.Transformation
{
   [Serializable]
   public class ExtendedMesh: IOrderedMesh
   {
      private OrderedMesh mesh;
      private double step;

      public ExtendedMesh(OrderedMesh mesh)
      {
         this.mesh = mesh;
         this.step = mesh.AverageStep;
      }

      public OrderedMesh InnerMesh
      {
         get {return mesh;}
      }

      #region IOrderedMesh Members

      public UnivariateReduction Reduction
      {
         get {return mesh.Reduction;}
      }

      public int Count
      {
         get {return mesh.Count;}
      }

      public double Distance(int i, int j)
      {
         // For a uniform mesh the distance is step*(i-j) for any i and j, so out-of-range indices
         // need no clamping.
         if (mesh.Uniform) // Проверка для ускорения
            return step*(i-j);
         else
         {
            int lastIndex = mesh.Count-1;

            // Считаем линейное расстояние для выходящих за пределы сетки индексов
            double add = 0;
            // Each out-of-range index is clamped to the nearest end and its excess is counted in
            // steps, with the sign of i-j; e.g. lastIndex 9, step 2, i 12, j 3 gives add 6 plus
            // mesh.Distance(9, 3).
            if (i > lastIndex)
            {
               add += (i-lastIndex)*step;
               i = lastIndex;
            }
            else if (i < 0)
            {
               add += i*step;
               i = 0;
            }
            if (j > lastIndex)
            {
               add -= (j-lastIndex)*step;
               j = lastIndex;
            }
            else if (j < 0)
            {
               add -= j*step;
               j = 0;
            }

            return add+mesh.Distance(i, j);
         }
      }

      public bool Uniform
      {
         get {return mesh.Uniform;}
      }

      public double AverageStep
      {
         get {return step;}
      }

      #endregion
   }
}
