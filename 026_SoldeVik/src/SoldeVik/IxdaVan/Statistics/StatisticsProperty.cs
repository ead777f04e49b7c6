/*
 * Holds one statistic value plus a state that gates writes. Assignments succeed only while the
 * state is None, and Commit or Write move it away from None for good. The increment helpers read
 * the value as an int, treat null as zero, and store the result through the same guarded setter.
 */
using System;
using IxdaVan;

namespace SoldeVik.IxdaVan.Statistics
{
    public class StatisticsProperty
    {
        private object _value;
        public object Value
        {
            get { return this._value; }
            set
            {
                if (this.State == StatusKind.None)
                {
                    this._value = value;
                }
                else
                {
                    throw new InvalidOperationException("Writes can't by made on a committed property");
                }
            }
        }

        private StatusKind _state;
        public StatusKind State
        {
            get { return this._state; }
            private set { this._state = value; }
        }

        public void Commit()
        {
            this.State = StatusKind.Commited;
        }

        public void Write()
        {
            this.State = StatusKind.Write;
        }

        public void IncreaseValue(int amount = 1)
        {
            // With Value null, IncreaseValue(3) stores 3; with Value 5, DecreaseValue(2) stores 3.
            int newValue = 0;

            // Oh the joy, we can't cast null to int.
            if (Value != null)
            {
                // Convert.ToInt32 throws on non-numeric strings and rounds doubles to the nearest
                // even on ties, so 2.5 becomes 2.
                newValue = Convert.ToInt32(this.Value);
            }

            Value = newValue + amount;
        }

        public void DecreaseValue(int amount = 1)
        {
            int newValue = 0;

            // Oh the joy, we can't cast null to int.
            if (Value != null)
            {
                newValue = Convert.ToInt32(this.Value);
            }

            Value = newValue - amount;
        }

        public virtual StatisticsProperty Clone()
        {
            // Only Value is copied; the state is not carried over to the clone.
            return new StatisticsProperty { Value = this.Value };
        }
    }
}
