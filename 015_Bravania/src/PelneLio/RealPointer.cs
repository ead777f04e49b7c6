/*
 * A strided cursor over an IRealData body. Value reads or writes body[index], Next, Previous and
 * Shift move the index by multiples of step, and Reset moves relative to the position given at
 * construction. Being a struct, each moving method changes the variable it is called on and
 * returns a copy. Calling one on a returned copy or on a by-value parameter therefore leaves the
 * original where it was, which is how VectorMetrics advances weight cursors without moving the
 * caller's.
 */
namespace PelneLio
{
    public struct RealPointer
    {
        /// <summary>
        /// The default value: no body, index 0, step 1. The weighted overloads in VectorMetrics
        /// compare against it to skip weighting.
        /// </summary>
        public static readonly RealPointer Null = new RealPointer();

        private IRealData body;
        /// <summary>
        /// The starting index and step, kept only when they differ from 0 and 1; null stands for 0
        /// and 1.
        /// </summary>
        private PointerBase start;
        private int index;
        private int step;

        /// <summary>
        /// A pointer over one constant value that can be read at any index, for example as a
        /// uniform weight. Writing to it, Add and Mul throw NotSupportedException.
        /// </summary>
        public RealPointer(double data) : this(new SimpleData(data)) {}
        public RealPointer(RealArray array) : this(array, 0, 1) {}
        public RealPointer(RealArray array, int index, int step)
            : this((IRealData)array, index, step)
        {}
        public RealPointer(IRealData body) : this(body, 0, 1) {}
        public RealPointer(IRealData body, int index, int step)
        {
            this.body = body;
            this.index = index;
            this.step = step;
            this.start = (index == 0 && step == 1) ? 
                null : new PointerBase(index, step);
        }

        private class SimpleData : IRealData, IRealArray
        {
            private double data;

            public SimpleData(double data) { this.data = data; }

            public double Add(int i, double val) 
            {
                throw NotSupported("Add");
            }

            #region IRealData Members
            public double Mul(int i, double val)
            {
                throw NotSupported("Mul");
            }
            #endregion

            #region IRealArray Members
            public double this[int i]
            {
                get {  return data; }
                set { throw NotSupported("set"); }
            }

            /// <summary>
            /// Reports the largest int as its length, since every index yields the same value.
            /// </summary>
            public int Length { get { return int.MaxValue; } }
            #endregion

            private System.NotSupportedException NotSupported(string name)
            {
                return new System.NotSupportedException("The " + name +
                    " operation not supported");
            }
        }

        public static bool operator ==(RealPointer p1, RealPointer p2)
        { return p1.Equals(p2); }

        public static bool operator !=(RealPointer p1, RealPointer p2)
        { return !p1.Equals(p2); }

        public override bool Equals(object obj)
        {
            if ( obj == null || !(obj is RealPointer) ) return false;
            RealPointer p = (RealPointer)obj;
            // Two pointers are equal only when they refer to the same body object and share
            // current index, step and starting position.
            return body == p.body && index == p.index && step == p.step && 
                object.Equals(start, p.start);
        }

        public override int GetHashCode()
        {
            // The hash leaves out the current index and step, so moving a pointer does not change
            // its hash.
            return (start != null ? start.GetHashCode() : 0) ^
                (body != null ? body.GetHashCode() : 0);
        }


        private class PointerBase
        {
            public int index, step;
            public PointerBase(int index, int step) 
            { 
                this.index = index; 
                this.step = step;
            }

            public override bool Equals(object obj)
            {
                PointerBase p = obj as PointerBase;
                return p != null && p.index == index && p.step == step;
            }

            public override int GetHashCode()
            {
                return index ^ step;
            }
        }

        public IRealData Body
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return body; }
        }

        public int Index
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return index; }
        }

        public int Step
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return step; }
        }

        public double Value
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return body[index]; }

            [System.Diagnostics.DebuggerStepThrough]
            set { ((IRealArray)body)[index] = value; }
        }

        public double Add(double val)
        {
            return body.Add(index, val);
        }

        public double Mul(double val)
        {
            return body.Mul(index, val);
        }

        public RealPointer Next()
        {
            // The index is updated on this variable before the copy is returned, so a chain such
            // as p.Next().Value reads the element after the move.
            index += step;
            return this;
        }

        public RealPointer Previous()
        {
            index -= step;
            return this;
        }

        public RealPointer Shift(int i)
        {
            index += step * i;
            return this;
        }

        public RealPointer Invert()
        {
            step = -step;
            return this;
        }

        public RealPointer Reset(int index, int step)
        {
            // Without a stored start, the arguments are absolute; with one, they are relative to
            // it. Example: start index 5, step 2, Reset(3, 1) gives index 11 and step 2.
            if ( start == null )
            {
                this.index = index;
                this.step = step;
            }
            else
            {
                this.index = start.index + start.step * index;
                this.step = start.step * step;
            }
            return this;
        }

        public RealPointer Reset()
        {
            if ( start == null )
            {
                this.index = 0;
                this.step = 1;
            }
            else
            {
                this.index = start.index; 
                this.step = start.step;
            }
            return this;
        }
    }
}
