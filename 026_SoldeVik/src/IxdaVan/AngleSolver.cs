/*
 * Squares up closed polygon rings read from a binary buffer. ReadConfiguration first loads an
 * angle and a length tolerance. ReadShape then reads each ring's points, measures its corner
 * angles, and snaps near-right and near-straight corners with SolveAngles. It drops corners solved
 * to zero, fits one rotation of the edge directions in ComputeDirections, and moves the vertices
 * by offsets from a cyclic tridiagonal solve. Each ring is then loaded into a new shape object.
 * The tolerances and the list of recorded right-angle directions are shared from one ring to the
 * next, so the order of the rings matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
namespace IxdaVan
{
	/// <summary>
	/// Both tolerances start at zero, so until ReadConfiguration runs, only corners that are
	/// exactly right or straight get snapped.
	/// </summary>
	internal class AngleSolver
	{
		#region private_variables
		/// <summary>
		/// Used in radians: SolveAngles and ComputeDirections compare it against radian
		/// differences.
		/// </summary>
		private double angleTolerance = 0;
		/// <summary>
		/// ReadPoints uses only one hundredth of this value as its threshold for dropping points.
		/// </summary>
		private double lengthTolerance = 0;
		private static double epsilon = 1e-05;
		private static double halfPi = 1.5707963267948966;
		private static double threeHalfPi = 4.71238898038469;
		private static double twoPi = 6.283185307179586;
		#endregion
		#region public_methods
		/// <summary>
		/// Returns the direction of (dx, dy) in [0, 2π). For example, (1, -1) gives -π/4 + 2π =
		/// 7π/4, and (-1, -1) gives π/4 + π = 5π/4. A zero vector falls through to 0.
		/// </summary>
		public static double ComputeAngle(double dx, double dy)
		{
			// When dx is zero this division gives an infinity or NaN rather than throwing, and the
			// dx == 0 branches below never use the result.
			double xAngle = Math.Atan(dy/dx);
			if(dx > 0 && dy >= 0)
			{
				return xAngle;
			}
			if(dx > 0 && dy < 0)
			{
				return xAngle + twoPi;
			}
			if(dx < 0)
			{
				return xAngle + Math.PI;
			}
			if(dx == 0 && dy > 0)
			{
				return halfPi;
			}
			if(dx == 0 && dy < 0)
			{
				return twoPi - halfPi;
			}
			return 0;
		}
		/// <summary>
		/// Layout: one skipped 8-byte value, then the angle tolerance, then the length tolerance,
		/// as doubles.
		/// </summary>
		public int ReadConfiguration(byte[] data, ByteStore.StorageKey key)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			reader.ReadInt64();
			angleTolerance = reader.ReadDouble();
			lengthTolerance = reader.ReadDouble();
			return 0;
		}
		/// <summary>
		/// Stream layout: 8 skipped bytes, 16 skipped bytes, the part count, one signed point count
		/// per part, then X/Y doubles for each part. A ring left with fewer than four points makes
		/// the whole call return null.
		/// </summary>
		public IBinaryPersistable ReadShape(BinaryWriter writer, Type shapeType, ByteStore.StorageKey key)
		{
			byte[] buffer = ((MemoryStream)writer.BaseStream).ToArray();
			if(buffer == null)
			{
				return null;
			}
			BinaryReader d = new BinaryReader(new MemoryStream(buffer));
			d.ReadInt64();
			d.ReadBytes(16);
			int xPartCount = (int)d.ReadInt64();
			IBinaryPersistable aeaPoly = Activator.CreateInstance(shapeType) as IBinaryPersistable;
			int[] yIDPartNumArray = new int[xPartCount];
			for(int partIndex = 0; partIndex < xPartCount; partIndex++)
			{
				yIDPartNumArray[partIndex] = (int)d.ReadInt64();
			}
			List<double> xDirList = new List<double>();
			for(int lPartIndex = 0; lPartIndex < xPartCount; lPartIndex++)
			{
				// Only the magnitude is the point count; its sign is kept in nSign and later
				// decides the mode and the sign passed to Load.
				int num3 = Math.Abs(yIDPartNumArray[lPartIndex]);
				List<Point2D3> xPtList = this.ReadPoints(d, num3);
				num3 = xPtList.Count;
				double[] xEdgeDirs = null;
				double[] angles = null;
				int nSign = Math.Sign(yIDPartNumArray[lPartIndex]);
				// Repeats angle solving until no corner solves to exactly zero, because removing a
				// vertex changes the neighbouring edge directions.
				while(true)
				{
					// The ring is closed (the last point repeats the first), so four points means
					// three distinct vertices.
					if(num3 < 4)
					{
						return null;
					}
					double[] xCornerAngles = new double[num3 - 1];
					xEdgeDirs = new double[num3 - 1];
					for(int i = 0; i < num3 - 1; i++)
					{
						xEdgeDirs[i] = ComputeAngle(xPtList[i + 1].X - xPtList[i].X, xPtList[i + 1].Y - xPtList[i].Y);
					}
					for(int i = 0; i < num3 - 2; i++)
					{
						// Entry i is the corner at vertex i+1, between edges i and i+1. With nSign
						// 1, a clockwise unit square (directions 0, 3π/2, π, π/2) gives π - (0 -
						// 3π/2) = 5π/2, which normalises to π/2.
						xCornerAngles[i] = Math.PI - ((xEdgeDirs[i] - xEdgeDirs[i + 1]) * nSign);
					}
					// The closing corner at vertex 0, between the last edge and the first.
					xCornerAngles[num3 - 2] = Math.PI - ((xEdgeDirs[num3 - 2] - xEdgeDirs[0]) * nSign);
					NormalizeAngles(xCornerAngles);
					angles = this.SolveAngles(xCornerAngles);
					if((angles == null) || (this.RemoveFlatVertices(xPtList, angles) == 0))
					{
						break;
					}
					num3 = xPtList.Count;
				}
				Point2D3[] pPts = xPtList.ToArray();
				// SolveAngles found nothing to snap, so the ring is written back unchanged.
				if(angles == null)
				{
					this.WritePoints(aeaPoly, xPtList.ToArray(), nSign);
					continue;
				}
				// Repeats until the last corner is neither near π nor near zero. Writing pPts[0]
				// into the last slot keeps the point array closed.
				while((Math.Abs(angles[angles.Length - 1] - Math.PI) < epsilon) || (Math.Abs(angles[angles.Length - 1]) < epsilon))
				{
					ArrayHelpers.aitq<double>(angles);
					ArrayHelpers.aitq<double>(xEdgeDirs);
					ArrayHelpers.aitq<Point2D3>(pPts);
					pPts[num3 - 1] = pPts[0];
				}
				int mode = nSign;
				// A positive part followed by a negative part gets mode 1, so its right-angle
				// directions are recorded for the negative parts that follow. Any other positive
				// part gets mode 0.
				if((nSign > 0) && ((lPartIndex + 1 >= xPartCount) || (yIDPartNumArray[lPartIndex + 1] > 0)))
				{
					mode = 0;
				}
				double[] directions = this.ComputeDirections(xEdgeDirs, angles, xPtList, mode, xDirList);
				double[] diagonal = new double[directions.Length];
				double[] upper = new double[directions.Length];
				double[] lower = new double[directions.Length];
				double[] rightSide = new double[directions.Length];
				double[] offsets = new double[directions.Length];
				// Two extra slots repeat the first two unit vectors so FillOffsetSystem can read
				// f[i + 2] at the last row without wrapping indices.
				Vector2D[] units = new Vector2D[directions.Length + 2];
				for(int j = 0; j < directions.Length; j++)
				{
					units[j] = new Vector2D(Math.Cos(directions[j]), Math.Sin(directions[j]));
				}
				units[directions.Length] = units[0];
				units[directions.Length + 1] = units[1];
				this.FillOffsetSystem(lower, diagonal, upper, rightSide, pPts, units);
				// Solves the system without its corner terms a[0] and c[n]; the cyclic correction
				// then adds those in place in offsets.
				this.SolveTridiagonal(lower, diagonal, upper, rightSide, offsets);
				this.ApplyCyclicCorrection(lower, diagonal, upper, offsets);
				Point2D3[] xAdjustedPts = this.ComputeOffsetPoints(pPts, units, offsets);
				this.WritePoints(aeaPoly, xAdjustedPts, nSign);
			}
			return aeaPoly;
		}
		#endregion
		#region private_methods
		/// <summary>
		/// Angle index i is the corner at vertex i+1, so the indices are collected that way. Each
		/// earlier removal shifts later vertices down by one, which is why the count removed so far
		/// is subtracted. Removing vertex 0 or the closing duplicate drops the first point and
		/// copies the new first point into the last slot to keep the ring closed.
		/// </summary>
		private int RemoveFlatVertices(List<Point2D3> points, double[] angles)
		{
			List<int> xFlatIndexCollection = new List<int>();
			for(int i = 0; i < angles.Length; i++)
			{
				if(angles[i] == 0)
				{
					xFlatIndexCollection.Add(i + 1);
				}
			}
			int xCountDeleteInd = 0;
			for(int j = 0; j < xFlatIndexCollection.Count; j++)
			{
				int xIndex = xFlatIndexCollection[j] - xCountDeleteInd;
				if((xIndex == 0) || (xIndex == points.Count - 1))
				{
					points.RemoveAt(0);
					points[points.Count - 1] = points[0];
				}
				else
				{
					points.RemoveAt(xIndex);
				}
				xCountDeleteInd++;
			}
			return xCountDeleteInd;
		}
		/// <summary>
		/// All count pairs are always read, so the reader stays aligned with the next part even
		/// when points are dropped. The first point is always kept, and later points are compared
		/// only with the last kept point.
		/// </summary>
		private List<Point2D3> ReadPoints(BinaryReader reader, int count)
		{
			List<Point2D3> xPtList = new List<Point2D3>();
			double x1 = reader.ReadDouble();
			double y1 = reader.ReadDouble();
			xPtList.Add(new Point2D3(x1, y1));
			double xToler = 0.01 * lengthTolerance;
			for(int i = 1; i < count; i++)
			{
				double x2 = reader.ReadDouble();
				double y2 = reader.ReadDouble();
				Vector2D vec = new Vector2D(x2 - x1, y2 - y1);
				if(vec.aitt() >= xToler)
				{
					xPtList.Add(new Point2D3(x2, y2));
					x1 = x2;
					y1 = y2;
				}
			}
			return xPtList;
		}
		/// <summary>
		/// On entry d holds the solution without the cyclic terms. xLowChi answers a right side of
		/// -c[n] in the last row, and xChi answers -a[0] in the first row. The 2×2 system for the
		/// true first and last values has determinant xAlpha. fv1 and lv1 are those values, and
		/// adding their multiples of the two responses gives the cyclic solution.
		/// </summary>
		private void ApplyCyclicCorrection(double[] a, double[] b, double[] c, double[] d)
		{
			int n = b.Length - 1;
			double[] xRight = new double[b.Length];
			xRight[n] = -c[n];
			double[] xLowChi = new double[b.Length];
			this.SolveTridiagonal(a, b, c, xRight, xLowChi);
			xRight[0] = -a[0];
			// The right-side array is reused, so its last entry from the first solve has to be
			// cleared.
			xRight[n] = 0;
			double[] xChi = new double[b.Length];
			this.SolveTridiagonal(a, b, c, xRight, xChi);
			double xAlpha = (1 - xChi[n]) * (1 - xLowChi[0]) - xChi[0] * xLowChi[n];
			double fv1 = (d[0] * (1 - xChi[n]) + d[n] * xChi[0]) / xAlpha;
			double lv1 = (d[n] * (1 - xLowChi[0]) + d[0] * xLowChi[n]) / xAlpha;
			for(int i = 0; i < b.Length; i++)
			{
				d[i] += fv1 * xLowChi[i] + lv1 * xChi[i];
			}
		}
		private static void NormalizeAngles(double[] a)
		{
			for(int i = 0; i < a.Length; i++)
			{
				if(a[i] < 0)
				{
					a[i] += twoPi;
				}
				else if(a[i] >= twoPi)
				{
					a[i] -= twoPi;
				}
			}
		}
		/// <summary>
		/// Fills a symmetric cyclic tridiagonal system from % products of e, f and g. a[i] mirrors
		/// c[i - 1], and a[0] and c[n] share the same wrap-around value.
		/// </summary>
		private void FillCurvatureSystem(double[] a, double[] b, double[] c, double[] d, Vector2D[] e, Vector2D[] f, Vector2D[] g)
		{
			int n = b.Length - 1;
			b[0] = e[0] % e[0] + f[n] % f[n];
			c[0] = e[0] % f[0];
			d[0] = -(g[1] % e[0] + g[0] % f[n]);
			for(int i = 1; i < n; i++)
			{
				b[i] = e[i] % e[i] + f[i - 1] % f[i - 1];
				c[i] = e[i] % f[i];
				a[i] = c[i - 1];
				d[i] = -(g[i + 1] % e[i] + g[i] % f[i - 1]);
			}
			b[n] = e[n] % e[n] + f[n - 1] % f[n - 1];
			double num2 = e[n] % f[n];
			c[n] = num2;
			a[0] = num2;
			a[n] = c[n - 1];
			d[n] = -(g[0] % e[n] + g[n] % f[n - 1]);
		}
		/// <summary>
		/// Builds the cyclic system that ApplyCyclicCorrection expects. Every diagonal entry is 2,
		/// each sub-diagonal entry copies the previous super-diagonal entry, and a[0] takes c[n].
		/// Each right side is the step between consecutive points multiplied with the matching unit
		/// vector.
		/// </summary>
		private void FillOffsetSystem(double[] a, double[] b, double[] c, double[] d, Point2D3[] e, Vector2D[] f)
		{
			int n = b.Length - 1;
			Vector2D vec2 = new Vector2D(0, 0);
			Vector2D vec3 = new Vector2D(-f[1].Y, f[1].X);
			double num3 = vec3 * f[2];
			b[0] = 2;
			c[0] = num3;
			for(int i = 1; i <= n; i++)
			{
				vec2.X = e[i + 1].X - e[i].X;
				vec2.Y = e[i + 1].Y - e[i].Y;
				d[i - 1] = vec2 * f[i];
				a[i] = c[i - 1];
				vec3.aitt(f[i + 1]);
				num3 = vec3 * f[i + 2];
				b[i] = 2;
				c[i] = num3;
			}
			vec2.X = e[1].X - e[0].X;
			vec2.Y = e[1].Y - e[0].Y;
			d[n] = vec2 * f[n + 1];
			a[0] = c[n];
		}
		/// <summary>
		/// Point i+1 moves by a combination of unit vectors b[i] and b[i + 1] with offsets c[i] and
		/// the previous offset, starting from c[last] for i = 0. Point 0 then copies the last point
		/// to close the ring.
		/// </summary>
		private Point2D3[] ComputeOffsetPoints(Point2D3[] a, Vector2D[] b, double[] c)
		{
			Point2D3[] queryPolylinePts = new Point2D3[c.Length + 1];
			int residual = c.Length - 1;
			double offset = c[residual];
			Vector2D v1 = new Vector2D(0, 0);
			for(int i = 0; i <= residual; i++)
			{
				v1.aitt(b[i]);
				offset += v1 * b[i + 1] * c[i];
				double num3 = c[i] * (b[i] * b[i + 1]);
				Vector2D vShift = v1 * offset + b[i] * num3;
				queryPolylinePts[i + 1] = new Point2D3(a[i + 1].X + vShift.X, a[i + 1].Y + vShift.Y);
				offset = c[i];
			}
			queryPolylinePts[0] = queryPolylinePts[c.Length];
			return queryPolylinePts;
		}
		/// <summary>
		/// Thomas algorithm with a as the sub-diagonal, b as the diagonal and c as the
		/// super-diagonal. It forward-eliminates and then back-substitutes without pivoting,
		/// ignoring a[0] and c[last]. A zero pivot produces infinities or NaN rather than an
		/// exception.
		/// </summary>
		private void SolveTridiagonal(double[] a, double[] b, double[] c, double[] d, double[] e)
		{
			int xNum = e.Length;
			double[] xUpper = new double[xNum];
			double[] xUx = new double[xNum];
			xUpper[0] = -c[0] / b[0];
			xUx[0] = d[0] / b[0];
			for(int i = 1; i < xNum; i++)
			{
				double xInv = 1 / (b[i] + xUpper[i - 1] * a[i]);
				xUpper[i] = -c[i] * xInv;
				xUx[i] = (d[i] - xUx[i - 1] * a[i]) * xInv;
			}
			e[xNum - 1] = xUx[xNum - 1];
			for(int j = xNum - 1; j > 0; j--)
			{
				e[j - 1] = xUpper[j - 1] * e[j] + xUx[j - 1];
			}
		}
		/// <summary>
		/// The point count passed to Load carries the ring's sign, so a part with 5 points and sign
		/// -1 loads as -5.
		/// </summary>
		private void WritePoints(IBinaryPersistable shape, Point2D3[] points, int sign)
		{
			MemoryStream xMs = new MemoryStream();
			BinaryWriter xWriter = new BinaryWriter(xMs);
			long xPairs = points.Length;
			for(int i = 0; i < xPairs; i++)
			{
				xWriter.Write(points[i].X);
				xWriter.Write(points[i].Y);
			}
			BinaryReader xReader = new BinaryReader(new MemoryStream(xMs.ToArray()));
			shape.Load(xReader, (int)xPairs * sign);
		}
		/// <summary>
		/// Each fitted direction is the previous one minus π plus the solved corner times sign. For
		/// example, direction 0 followed by a π/2 corner gives 3π/2. The length-squared-weighted
		/// mean gap to the measured directions then rotates all of them together.
		/// </summary>
		private double[] ComputeDirections(double[] edgeDirections, double[] angles, List<Point2D3> points, int mode, List<double> rightDirections)
		{
			int sign;
			if(mode < 0)
			{
				sign = -1;
			}
			else
			{
				sign = 1;
				// Only negative parts (mode < 0) keep the list, because they align to the list
				// recorded by the positive part before them.
				rightDirections.Clear();
			}
			List<double> directions = new List<double> { edgeDirections[0] };
			double direction = directions[0];
			double edgeX = points[1].X - points[0].X;
			double edgeY = points[1].Y - points[0].Y;
			double vecLen2 = edgeX * edgeX + edgeY * edgeY;
			double sumLen2 = vecLen2;
			double sumDeviation = 0.0;
			for(int j = 1; j < edgeDirections.Length; j++)
			{
				direction = direction - Math.PI + angles[j - 1] * sign;
				if(direction < 0)
				{
					direction += twoPi;
				}
				else if(direction >= twoPi)
				{
					direction -= twoPi;
				}
				directions.Add(direction);
				double current = edgeDirections[j] - direction;
				if(current > Math.PI)
				{
					current -= twoPi;
				}
				else if(current < -Math.PI)
				{
					current += twoPi;
				}
				edgeX = points[j + 1].X - points[j].X;
				edgeY = points[j + 1].Y - points[j].Y;
				vecLen2 = edgeX * edgeX + edgeY * edgeY;
				sumLen2 += vecLen2;
				sumDeviation += current * vecLen2;
			}
			double num7 = sumDeviation / sumLen2;
			for(int k = 0; k < directions.Count; k++)
			{
				directions[k] += num7;
			}
			double angle;
			// Records each right-angle corner's direction reduced into [0, π/2), sorted so later
			// parts can binary-search it.
			if(mode > 0)
			{
				for(int m = 0; m < directions.Count; m++)
				{
					double num4 = angles[m];
					if((num4 == halfPi) || (num4 == threeHalfPi))
					{
						angle = directions[m];
						while(angle >= halfPi)
						{
							angle -= halfPi;
						}
						while(angle < 0)
						{
							angle += halfPi;
						}
						rightDirections.Add(angle);
					}
				}
				rightDirections.Sort();
				return directions.ToArray();
			}
			int num5 = rightDirections.Count();
			if((mode == 0) || (num5 == 0))
			{
				return directions.ToArray();
			}
			double num10 = 1000000;
			int shiftSign = 0;
			// Finds the smallest gap between a right-angle corner's reduced direction and a
			// recorded one, searching below and above and wrapping past the ends of the list. An
			// exact match stops the search.
			for(int n = 0; n < directions.Count; n++)
			{
				double num6 = angles[n];
				if((num6 == halfPi) || (num6 == threeHalfPi))
				{
					angle = directions[n];
					while(angle >= halfPi)
					{
						angle -= halfPi;
					}
					while(angle < 0)
					{
						angle += halfPi;
					}
					int num12 = rightDirections.BinarySearch(angle);
					if(num12 >= 0)
					{
						break;
					}
					double num13;
					double num14;
					num12 = ~num12;
					if(num12 >= 1)
					{
						num13 = angle - rightDirections[num12 - 1];
					}
					else
					{
						num13 = angle - rightDirections[num5 - 1] + threeHalfPi;
					}
					if(num12 < num5)
					{
						num14 = rightDirections[num12] - angle;
					}
					else
					{
						num14 = rightDirections[0] - angle + threeHalfPi;
					}
					if(num14 < num13)
					{
						if(num10 > num14)
						{
							num10 = num14;
							shiftSign = 1;
						}
					}
					else if(num10 > num13)
					{
						num10 = num13;
						shiftSign = -1;
					}
				}
			}
			// Rotates all directions only when the best gap is within angleTolerance.
			if((shiftSign == 0) || !(num10 <= angleTolerance))
			{
				return directions.ToArray();
			}
			num10 *= shiftSign;
			for(int num15 = 0; num15 < directions.Count; num15++)
			{
				directions[num15] += num10;
			}
			return directions.ToArray();
		}
		/// <summary>
		/// A zero in angles means the corner is still free, which is why an exact zero input is
		/// stored as 1e-6. The corners removed from a fixed value add their differences to
		/// radianDif, which is then spread over the free corners so the sum is kept. Example, with
		/// tolerance 0.05: the input 1.55, 2.0, 2.0 gives π/2, 1.9896, 1.9896.
		/// </summary>
		private double[] SolveAngles(double[] a)
		{
			double radianDif = 0;
			int count = 0;
			double[] angles = new double[a.Length];
			for(int index = 0; index < a.Length; index++)
			{
				angles[index] = 0;
				if(a[index] == 0)
				{
					angles[index] = 0.000001;
					radianDif -= 0.000001;
					count++;
					continue;
				}
				double typeValue = a[index] - halfPi;
				if(Math.Abs(typeValue) <= angleTolerance)
				{
					angles[index] = halfPi;
					radianDif += typeValue;
					count++;
					continue;
				}
				typeValue = a[index] - threeHalfPi;
				if(Math.Abs(typeValue) <= angleTolerance)
				{
					angles[index] = threeHalfPi;
					radianDif += typeValue;
					count++;
					continue;
				}
				// A run of near-straight corners is snapped to π only if its summed deviation
				// stays within tolerance. Otherwise the whole run stays free.
				typeValue = a[index] - Math.PI;
				if(Math.Abs(typeValue) <= angleTolerance)
				{
					bool flag = true;
					double sumRadian = typeValue;
					int num7 = index + 1;
					for(; num7 < a.Length; num7++)
					{
						typeValue = a[num7] - Math.PI;
						if(Math.Abs(typeValue) > angleTolerance)
						{
							break;
						}
						sumRadian += typeValue;
						if(Math.Abs(sumRadian) > angleTolerance)
						{
							flag = false;
							break;
						}
					}
					if(flag)
					{
						for(; index < num7; index++)
						{
							angles[index] = Math.PI;
							count++;
						}
						radianDif += sumRadian;
					}
					index = num7 - 1;
				}
			}
			if(count == 0)
			{
				return null;
			}
			int lastCount = 0;
			double num6 = 0;
			// A free corner that the spread would push across π is fixed at π, and one pushed
			// outside [0, 2π] keeps its input value. Each new fix changes radianDif, so the loop
			// runs again until no corner is added.
			while(lastCount != count)
			{
				lastCount = count;
				if(count == angles.Length)
				{
					// With every corner fixed there is nowhere to put the leftover, so anything
					// above 1e-9 fails the solve.
					if(Math.Abs(radianDif) > 0.000000001)
					{
						return null;
					}
					continue;
				}
				num6 = radianDif / (a.Length - count);
				for(int m = 0; m < a.Length; m++)
				{
					if(angles[m] != 0)
					{
						continue;
					}
					double num2 = a[m] + num6;
					if((a[m] <= Math.PI) && (num2 > Math.PI))
					{
						angles[m] = Math.PI;
						radianDif += a[m] - Math.PI;
						count++;
					}
					else if((a[m] >= Math.PI) && (num2 < Math.PI))
					{
						angles[m] = Math.PI;
						radianDif += a[m] - Math.PI;
						count++;
					}
					else if((num2 > twoPi) || (num2 < 0))
					{
						angles[m] = a[m];
						count++;
					}
				}
			}
			for(int q = 0; q < a.Length; q++)
			{
				if(angles[q] == 0)
				{
					angles[q] = a[q] + num6;
				}
			}
			return angles;
		}
		#endregion
	}
}
