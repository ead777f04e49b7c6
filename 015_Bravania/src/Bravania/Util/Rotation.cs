/*
 * Holds a plane rotation as a cosine and sine, built so that it zeroes the second component of a
 * vector, and applies it to point pairs or to strided array runs; Tan packs the rotation into one
 * stored number.
 */
using System;
using PelneLio;

namespace Bravania.Util {

	public struct Rotation {
		private double cos;
		private double sin;

		/// <summary>
		/// Flips a negative cosine together with the sine, which keeps the cosine nonnegative so
		/// that 1 + cos in Tan is at least 1.
		/// </summary>
		public Rotation(double cos, double sin) {
			if (cos < 0) {
				cos = -cos;
				sin = -sin;
			}
			this.cos = cos;
			this.sin = sin;
		}

		public double Cos {
			get { return sin == 0.0 ? 1.0 : cos; }
		}
		public double Sin {
			get { return this.sin; }
		}
		/// <summary>
		/// Packs the rotation as sin / (1 + cos), and the setter inverts that: a value of -0.5
		/// gives cos 0.6 and sin -0.8.
		/// </summary>
		public double Tan {
			get { return this.sin / (1.0 + cos); }
			set {
				double temp = 2 / (1 + value * value);
				cos = temp - 1;
				sin = value * temp;
			}
		}

		/// <summary>
		/// Example: x 3, y 4 gives cos 0.6, sin -0.8 and returns 5, and Rotate then maps (3, 4) to
		/// (5, 0); a negative x negates the returned norm.
		/// </summary>
		public double Construct(double x, double y) {
			short sx = 1;
			if (x < 0) {
				x = -x;
				y = -y;
				sx = -1;
			}
			short sy = 1;
			if (y < 0) {
				y = -y;
				sy = -1;
			}
			double norm;
			if (x > y) {
				y /= x;
				norm = Math.Sqrt(1 + y * y);
				cos = 1 / norm;
				sin = -sy * y / norm;
				norm *= x;
			}
			else if (y > x || x != 0) {
				x /= y;
				norm = Math.Sqrt(x * x + 1);
				cos = x / norm;
				sin = -sy / norm;
				norm *= y;
			}
			else {
				cos = 1.0;
				sin = 0.0;
				norm = 0.0;
			}
			return sx * norm;
		}

		public void Construct(RealPointer px, RealPointer py) {
			px.Value = Construct(px.Value, py.Value);
			py.Value = Tan;
		}

		public void ConstructAndRotate(RealArray data, int index1, int step1, int index2, int step2, int count) {
			data[index1] = Construct(data[index1], data[index2]);
			data[index2] = Tan;
			Rotate(data, index1 + step1, step1, index2 + step2, step2, count - 1);
		}
		public void Rotate(RealArray data, int index1, int step1, int index2, int step2, int count) {
			if (sin != 0.0)
				data.Rotate(cos, sin, index1, step1, index2, step2, count);
		}
		public void Rotate(RealPointer px, RealPointer py) {
			if (sin == 0.0)
				return;
			double x = px.Value;
			double y = py.Value;
			px.Value = x * cos - y * sin;
			py.Value = x * sin + y * cos;
		}
	}
}
