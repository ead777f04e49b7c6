/*
 * Builds a curve through an ordered list of control points and turns it into sample points that
 * are spaced by how sharply the curve bends. Callers add points with AddControlPoint. BuildCurve
 * then refills the sample list by stepping Evaluate from t = 0 to 1. SmoothPath uses a temporary
 * curve to rewrite part of a point list in place.
 */
using System; using System.Collections.Generic; using SoldeVik.Common.Converters; 
namespace IxdaVan
{
	class SplineCurve
	{
		/// <summary>
		/// Clamps t to [0,1], picks a segment and three neighbouring control points, and blends
		/// them. For example, with three points and t = 0.5, the step is 0.2 and segment becomes 1.
		/// The points are cp0, cp0 and cp1, with weights 0.75 and 0.25 and a blend of 0.5.
		/// </summary>
		Vector3d Evaluate(double t)
		{
			if (t < 0.0)
			{
				t = 0.0;
			}
			if (t > 1.0)
			{
				t = 1.0;
			}
			int segment = 0;
			int count = controlPoints.Count;
			double step = 1.0 / (double)(count + 2);
			double position = t * (double)(count + 2);
			// Stops at the smallest segment where t is no more than step times (segment + 2).
			for (; t > step * (segment + 2); segment++)
			{
			}
			Vector3d[] points = new Vector3d[3];
			// Slots that fall before the first or after the last control point repeat the end
			// point.
			if (segment <= 1)
			{
				points[0] = controlPoints[0];
			}
			if (segment <= 0)
			{
				points[1] = controlPoints[0];
			}
			if (segment >= count - 1)
			{
				points[1] = controlPoints[count - 1];
			}
			if (segment >= count)
			{
				points[2] = controlPoints[count - 1];
			}
			for (int j = 0; j < 3; j++)
			{
				if (j + (segment - 2) >= 0 && j + (segment - 2) < count)
				{
					points[j] = controlPoints[j + (segment - 2)];
				}
			}
			double firstWeight = position * 0.5 - (double)segment * 0.5;
			double secondWeight = position * 0.5 - (double)(segment + 1) * 0.5;
			double blend = position - (double)(segment + 1);
			return points[0] + (points[1] - points[0]) * firstWeight + (points[1] - points[0] + (points[2] - points[1]) * secondWeight - (points[1] - points[0]) * firstWeight) * blend;
		}
		void AddSample(Vector3d a)
		{
			samples.Add(a);
		}
		public void AddControlPoint(Vector3d a)
		{
			controlPoints.Add(a);
		}
		/// <summary>
		/// A larger a makes the step smaller. For example, three points with a = 1 give a step of
		/// 1/300 and a scale of 300.
		/// </summary>
		public void BuildCurve(double a = 1.0)
		{
			samples.Clear();
			int count = controlPoints.Count;
			if (count <= 1)
			{
				return;
			}
			double step = 0.01 / count / a;
			double scale = 1.0 / step;
			double accumulated = 0.0;
			AddSample(controlPoints[0]);
			Vector3d previous = Evaluate(0.0);
			Vector3d current = Evaluate(0.0);
			Vector3d next = Evaluate(0.0);
			for (double t = 0.0; t <= 1.0; t += step)
			{
				previous = current;
				current = next;
				next = Evaluate(t + step);
				Vector3d firstDerivative = (current - previous) * scale;
				Vector3d forwardDerivative = (next - current) * scale;
				Vector3d secondDerivative = (next - current + previous) * (scale * scale);
				Vector3d tangent = firstDerivative / firstDerivative.Abs();
				Vector3d nextTangent = forwardDerivative / forwardDerivative.Abs();
				Vector3d normalComponent = secondDerivative - tangent * (secondDerivative % tangent);
				Vector3d normal = normalComponent / normalComponent.Abs();
				double curvature = (nextTangent - tangent) * scale % normal;
				// Tests the total before this step's curvature is added. The last step always adds
				// a sample, so the end of the curve is kept.
				if (accumulated >= 0.04 || t + step > 1.0)
				{
					accumulated = 0.0;
					AddSample(current);
				}
				// A NaN curvature adds nothing.
				if (!double.IsNaN(curvature))
				{
					accumulated += Math.Max(Math.Abs(curvature) / 1000.0, 0.0);
				}
			}
		}
		public List<Vector3d> GetSamples()
		{
			return samples;
		}
		public int GetSampleCount()
		{
			return samples.Count;
		}
		public Vector3d GetSample(int a)
		{
			if (a >= 0)
			{
				if (a < samples.Count)
				{
					return samples[a];
				}
			}
			throw new ArgumentOutOfRangeException();
		}
		public List<Vector3d> GetControlPoints()
		{
			return controlPoints;
		}
		public int GetControlPointCount()
		{
			return controlPoints.Count;
		}
		public Vector3d GetControlPoint(int a)
		{
			if (a >= 0)
			{
				if (a < controlPoints.Count)
				{
					return controlPoints[a];
				}
			}
			throw new ArgumentOutOfRangeException();
		}
		/// <summary>
		/// Leaves lists with fewer than five points unchanged. Points P0 to P4 become P1, P2, then
		/// the samples from the curve P3, P0, P1.
		/// </summary>
		public static void SmoothPath(List<Vector3d> a, double b)
		{
			if (a.Count < 5)
			{
				return;
			}
			SplineCurve curve = new SplineCurve();
			curve.AddControlPoint(a[a.Count - 2]);
			curve.AddControlPoint(a[0]);
			curve.AddControlPoint(a[1]);
			a.RemoveRange(a.Count - 2, 2);
			a.RemoveAt(0);
			curve.BuildCurve(b);
			a.AddRange(curve.GetSamples());
		}
		List<Vector3d> controlPoints = new List<Vector3d>();
		List<Vector3d> samples = new List<Vector3d>();
	}
}
