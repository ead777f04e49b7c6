/*
 * Abstract base for one-dimensional ordered meshes. Subclasses supply node values, distances,
 * uniformity and cell search, while this class stores the node count and exposes the nodes as a
 * read-only real array. Arrays of double or float convert implicitly to a NonuniformMesh.
 */
#region Using directives

using System;
using Bravania.Util;

#endregion

namespace PelneLio.Transformation
{
   [Serializable]
   public abstract class OrderedMesh: IRealArray, IOrderedMesh
   {
      private int count;

      public abstract UnivariateReduction Reduction {get;}

      public abstract double Distance(int i, int j);
      public abstract bool Uniform {get;}
      protected abstract double Node(int i);
      public abstract double FindCell(double t, ref int cellIndex);

      protected OrderedMesh(int count)
      {
         this.count = count;

         // count is stored before the check, but the exception keeps any nonpositive count from
         // producing a mesh.
         if (count <= 0)
            throw new ArgumentException("Nonpositive number of mesh nodes");
      }

      public static implicit operator OrderedMesh(double[] data)
      {
         return new NonuniformMesh(data);
      }

      public static implicit operator OrderedMesh(float[] data)
      {
         return new NonuniformMesh(data);
      }

      #region IRealArray Members

      public int Count
      {
         get {return count;}
      }
      
      public double this[int i]
      {
         get {return Node(i);}
         // Nodes are computed by Node, so writes through the indexer always throw.
         set {throw new NotSupportedException("The mesh array is read-only");}
      }

      #endregion

      #region IRealArray Members

      public int Length
      {
         get {return count;}
      }

      #endregion

      #region IMesh Members

      /// <summary>
      /// Subclasses may override this; the base reports a step of 1.
      /// </summary>
      public virtual double AverageStep
      {
         get {return 1;}
      }
      #endregion
   }
}
