using System;

namespace PelneLio {
    /// <summary>
    /// Indexed concatenation of data arrays.
    /// </summary>
    [Serializable]
    public class RealData: IRealData
    {
        /// <summary>
        /// Start offset of every body after the first, sorted, count−1 entries. Example: lengths 3,
        /// 5, 2 give [3, 8] and length 10.
        /// </summary>
        private int[] indices;
        private IRealData[] bodies;
        private int length;

        /// <summary>
        /// Constructor with data arrays assignment.
        /// </summary>
        public RealData(object[] bodies) {
            int count = bodies.Length;
            if(count < 1)
                throw new ArgumentException("Cannot create a data set on empty array of objects");
            this.bodies = new IRealData[count];
            indices = new int[count-1];
            // The first body starts at 0 and so has no entry in indices.
            length = (this.bodies[0] = By(bodies[0])).Length;
            for(int i = 1; i < count; i++) {
                indices[i-1] = length;
                length += (this.bodies[i] = By(bodies[i])).Length;
            }
        }

        /// <summary>
        /// Obtains wrapper instance of a possibly non-virtual body data object
        /// </summary>
        /// <param name="obj">a body data instance like a <see cref="double[]"/> array</param>
        /// <returns>the wrapper implementing <see cref="IRealData"/> interface</returns>
        /// <exception cref="ArgumentException">when the wrapper cannot be found for the instance</exception>
        public static IRealData By(object obj) {
            if(obj == null) throw new ArgumentException(
                "Attempt to convert null argument to IRealData");
            // An IRealData instance is used as is and is not copied.
            IRealData data = obj as IRealData;
            if(data != null) return data;
            if(obj is double[])      return new DoubleArray((double[]) obj);
            else if(obj is float[])  return new SingleArray((float[]) obj);
            else throw new ArgumentException(
                "Cannot convert "+obj.GetType()+" to IRealData");
        }
    
        private IRealData Body(ref int i) {
            // BinarySearch returns k on a hit and −(insertion point)−1 on a miss, so Abs(r+1)
            // yields k+1 or the insertion point. With [3, 8], i = 8 goes to body 2 at local 0, and
            // i = 5 to body 1 at local 2.
            int index = Math.Abs(Array.BinarySearch(indices,i)+1);
            if(index != 0)
                i -= indices[index-1];
            return bodies[index];
        }
        /// <summary>
        /// Implement from <see cref="IRealData.Add"/>
        /// </summary>
        public double Add(int i, double val) { return Body(ref i).Add(i,val); }

        /// <summary>
        /// Implement from <see cref="IRealData.Mul"/>
        /// </summary>
        public double Mul(int i, double val) { return Body(ref i).Mul(i,val); }
        
        /// <summary>
        /// Implement from <see cref="IRealArray.this"/>
        /// </summary>
        public double this[int i] {
            get { return Body(ref i)[i]; }
            // Writes require a body that also implements IRealArray; otherwise the cast throws
            // InvalidCastException.
            set { ((IRealArray) Body(ref i))[i] = value; }
        }

        /// <summary>
        /// Size of the set.
        /// </summary>
        public int Length { get { return length;} }
    }
}
