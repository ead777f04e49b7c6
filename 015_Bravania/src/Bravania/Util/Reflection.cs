using System;
using PelneLio;

namespace Bravania.Util
{
    /// <summary>
    /// Partial orthogonal transformation of subarrays of vectors and matrices.
    /// </summary>
    public struct Reflection
    {
        /// <summary>
        /// The transformation is I − gamma·v·vᵀ over count entries starting at v.
        /// </summary>
        private double gamma;
        private RealPointer v;
        private int count;
        
        /// <summary>
        /// Construct the Householder transformation reducing a memberwise
        /// of rows or columns of a two-dimensional work array to zero.
        /// </summary>
        /// <param name="u">pointer passed over a vector-direction of the
        /// Householder transformation at first call and further over
        /// the reduced array.</param>
        /// <param name="count">total number of consecutive elements
        /// under transformation.</param>
        /// <param name="accuracy">the greatest value treated as zero</param>
        /// <returns>the reduced value of the norm |transformed u|</returns>
        /// <remarks>
        /// This is the exportable part of the Householder transformation
        /// that constructs the reflecting parameter allowing to perform the
        /// transformation by either <see cref="Reflect"/> or manually.
        /// </remarks>
        /// <exception cref="ArgumentException">Length is incompatible with actual size
        /// of this array. This exception can be issued by an aftereffect.</exception>
        public double Construct(RealPointer u, int count, double accuracy)
        {
            // u's own entries are overwritten with the reflection vector, and v keeps pointing at
            // them.
            v = u;
            this.count = count;
            double tmp = VectorMetrics.InnerProduct(u,u,count);
            // For a zero or negligible column, v becomes (2,0,…,0) with gamma 0.5. That reflection
            // only negates the first entry (x1 → −x1), and 0 is returned.
            if(tmp <= Math.Max(accuracy,0)) {
                VectorAlgebra.Assign(u,0,count);
                u.Value = 2;
                gamma = 0.5;
                return 0;
            }
            // The sign follows the first entry, so adding 1 below never cancels; after scaling the
            // first entry lies in [0,1].
            tmp = (u.Value < 0 ? -1 : 1)*Math.Sqrt(tmp);
            VectorAlgebra.Mul(u,1/tmp,count);
            // gamma = 1/(1+|u1|/‖u‖) equals 2/‖v‖², which makes the map a reflection. The first
            // entry of v now holds 1/gamma.
            gamma = 1/u.Add(1);
            // This is the value the first entry of u takes after reflection.
            return -tmp;
        }
        
        /// <summary>
        /// Prepare reflecting parameter for working with a vector of elements.
        /// </summary>
        /// <param name="u">pointer passed over a vector-direction of the
        /// Householder transformation.</param>
        /// <param name="count">total number of consecutive elements.</param>
        /// <remarks>
        /// The method does similarly to <see cref="Construct"/>, however,
        /// no return and checkings are performed. It is supposed here that
        /// the client prepare a valid direction of transformation in any
        /// suitable manner.
        /// </remarks>
        public void Prepare(RealPointer u, int count)
        {
            v = u;
            this.count = count;
            // Relies on Construct having left 1/gamma in the first entry (2 in the zero case), so
            // the stored vector alone rebuilds the reflection.
            gamma = 1/(u.Value);
        }
        
        /// <summary>
        /// Construct the Householder transformation reducing 
        /// the  first value of a column of a two-dimensional array to zero
        /// and performs a partial reflection.
        /// </summary>
        /// <param name="entries">underlying data array</param>
        /// <param name="startIndex">index of the 1-st reduced element</param>
        /// <param name="rowStep">number of elements in the row step</param>
        /// <param name="columnStep">number of elements in the column step</param>
        /// <param name="nRows">number of consecutive elements in a reduced column</param>
        /// <param name="nColumns">number of consecutive elements in the starting row</param>
        /// <param name="accuracy">the greatest value treated as zero</param>
        /// <remarks>This is the most rare occasion of using
        /// the Householder transformation, when both reflection parameter
        /// and transformed array are contained in the same array that is
        /// being reduced throughout the procedure. This form of legacy logic
        /// is prompted here by clear optimization reasons.
        /// </remarks>
        /// <returns>the reduced value of the norm |transformed u|</returns>
        public double ConstructAndReflect(RealArray entries,
                                          int startIndex,
                                          int rowStep,
                                          int columnStep,
                                          int nRows,
                                          int nColumns,
                                          double accuracy)
        {
            double result = Construct(entries.Pointer(startIndex,rowStep),
                nRows,accuracy);
            // No reflection for a zero result or a last column; the pre-decrement excludes the
            // reduced column itself.
            if(result != 0 && --nColumns > 0)
                Reflect(entries,startIndex+columnStep,rowStep,columnStep,nColumns);
            return result;
        }
        
        /// <summary>
        /// Perform partial reflection of a vector.
        /// </summary>
        /// <param name="u">array of data affected by the transformation</param>
        public void Reflect(RealPointer u)
        {
            // Computes u ← u − gamma·(u·v)·v over count entries.
            VectorAlgebra.Add(u,v,-gamma*VectorMetrics.InnerProduct(u,v,count),count);
        }
        
        /// <summary>
        /// Perform partial reflection of an entry-arrayed two-dimensional table of elements.
        /// </summary>
        /// <param name="entries">an indexed-type table of elements</param>
        /// <param name="startIndex">index of the 1-st element of transforming subtable</param>
        /// <param name="rowStep">number of elements in the row step</param>
        /// <param name="columnStep">number of elements in the column step</param>
        /// <param name="count">number of elements in rows or columns to transform</param>
        public void Reflect(RealArray entries,
                            int startIndex,
                            int rowStep,
                            int columnStep,
                            int count){
            entries.Reflect(v,gamma,startIndex,rowStep,
                columnStep,this.count,count);
        }
    }
}
