/*
 * Radial function equal to minus the distance, 0 at distance 0, with order 1, so a radial spline
 * using it needs polynomial degree 0 or more; all instances compare equal.
 */
using System;

namespace LanviLin.Analytic {
    [Serializable]
    public sealed class PseudoLinearRbf : Rbf {
        public override int Order {
            get { return 1; }
        }

        public override double Value(double squaredDistance) {
            return squaredDistance > 0 ? -Math.Sqrt(squaredDistance) : 0; 
        }

        public override bool Equals(object obj) {
            return obj is PseudoLinearRbf;
        }

        public override int GetHashCode() {
            return 1;
        }
    }
}
