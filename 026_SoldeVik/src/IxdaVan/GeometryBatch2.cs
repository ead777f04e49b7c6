/*
 * Collects polylines, prepares them in WriteHeader, streams them out through an ObjectPersistence
 * instance and loads them back one at a time. Callers add geometries and call WriteHeader first:
 * it drops short lines, splits multipart lines, generalizes curved ones, records the batch extent
 * and returns a header checksum. Write then pulls each geometry as a pinned byte buffer from
 * NextGeometryBuffer, and ReadGeometry gives loaded shapes the spatial reference and Z awareness
 * recorded by WriteHeader. WriteHeader also resets the read position that NextGeometryBuffer
 * advances, so it must come before Write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
	internal class GeometryBatch2 : IDisposable
	{
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the pinned buffer handle is released here; geometries and the persistence object
		/// are left as they are.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing && this.bufferHandle.IsAllocated)
			{
				this.bufferHandle.Free();
			}
		}

		public void Add(IGeometry geometry)
		{
			if (geometry == null || geometry.IsEmpty)
			{
				return;
			}
			this.geometries.Add(geometry);
			// The count is taken before any filtering or splitting, so the header holds the
			// segment total of everything added. The cast throws for geometries without segments,
			// such as points.
			this.totalSegmentCount += ((ISegmentCollection)geometry).SegmentCount;
		}

		public void Clear()
		{
			// Only the list is emptied; totalSegmentCount and currentIndex keep their values.
			this.geometries.Clear();
		}

		public void Write()
		{
			if (this.writeSource == null)
			{
				// The delegate is created once and reused, so every later Write draws from the
				// same currentIndex.
				this.writeSource = new ByteStore.WriteSource(this.NextGeometryBuffer);
			}
			this.persistence.Write(this.writeSource);
		}

		private IntPtr NextGeometryBuffer()
		{
			// IntPtr.Zero is the result once every geometry has been handed out, or when the list
			// is empty.
			bool flag = this.currentIndex >= this.geometries.Count;
			IntPtr result;
			if (flag)
			{
				result = IntPtr.Zero;
			}
			else
			{
				MemoryStream memoryStream = new MemoryStream();
				using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
				{
					// currentIndex advances before the geometry is serialized, so a later
					// exception still skips it on the next call. The casts below require
					// polylines.
					IGeometry geometry = this.geometries[this.currentIndex++];
					IPolyline polyline = (IPolyline)geometry;
					// Record layout: an int closed flag (1 or 0), an int point count, then
					// whatever ShapeReader writes.
					binaryWriter.Write(polyline.IsClosed ? 1 : 0);
					IPointCollection pointCollection = (IPointCollection)geometry;
					binaryWriter.Write(pointCollection.PointCount);
					ShapeReader shapeReader = new ShapeReader(geometry);
					shapeReader.Save(binaryWriter);
					this.buffer = memoryStream.ToArray();
					// The previous buffer is unpinned here, so a pointer returned earlier is valid
					// only until the next call or Dispose.
					bool flag2 = this.bufferHandle.IsAllocated;
					if (flag2)
					{
						this.bufferHandle.Free();
					}
					this.bufferHandle = GCHandle.Alloc(this.buffer, GCHandleType.Pinned);
					result = Marshal.UnsafeAddrOfPinnedArrayElement(this.buffer, 0);
				}
			}
			return result;
		}

		private bool AcceptAll(int key)
		{
			// Passed as the storage key, so every key is accepted.
			return true;
		}

		public int WriteHeader(IAttributeTable attributeTable, double minLength)
		{
			LengthFilter lengthFilter = new LengthFilter();
			lengthFilter.MinLength = minLength;
			bool flag = !this.geometries.Any<IGeometry>();
			int result;
			if (flag)
			{
				// An empty batch writes no header and returns 0.
				result = 0;
			}
			else
			{
				this.spatialReference = this.geometries[0].SpatialReference;
				double xytolerance = ((ISpatialReferenceTolerance)this.spatialReference).XYTolerance;
				// Polylines shorter than MinLength are removed only when MinLength is at most the
				// XY tolerance; with a larger MinLength every line is kept.
				bool flag2 = lengthFilter.MinLength <= xytolerance;
				if (flag2)
				{
					this.geometries.RemoveAll(new Predicate<IGeometry>(lengthFilter.IsShorter));
				}
				// Runs after filtering, so split-off parts are never length-checked. It appends
				// the new polylines to the end of the list, and the loop below visits them as
				// well.
				this.SplitMultiparts();
				double val = double.MaxValue;
				double val2 = double.MaxValue;
				double val3 = double.MinValue;
				double val4 = double.MinValue;
				// The header stores 100 meters expressed in the coordinate units of the first
				// geometry's spatial reference.
				double num = GeometryBatch2.ConvertDistance(100.0, esriUnits.esriMeters, this.spatialReference);
				int count = this.geometries.Count;
				// Z awareness and the spatial reference both come from the first geometry only.
				this.isZAware = ((IZAware)this.geometries[0]).ZAware;
				int num2 = 0;
				while (num2 < count)
				{
					ISegmentCollection segmentCollection = (ISegmentCollection)this.geometries[num2];
					bool flag3 = segmentCollection.SegmentCount == 0;
					if (flag3)
					{
						num2++;
					}
					else
					{
						double num3;
						double num4;
						double num5;
						double num6;
						// Fold each envelope into the running minimum X, minimum Y, maximum X and
						// maximum Y. Geometries with no segments are left out of the extent.
						this.geometries[num2].Envelope.QueryCoords(out num3, out num4, out num5, out num6);
						bool flag4 = num3 < val;
						if (flag4)
						{
							val = num3;
						}
						bool flag5 = num4 < val2;
						if (flag5)
						{
							val2 = num4;
						}
						bool flag6 = num5 > val3;
						if (flag6)
						{
							val3 = num5;
						}
						bool flag7 = num6 > val4;
						if (flag7)
						{
							val4 = num6;
						}
						bool flag8 = false;
						segmentCollection.HasNonLinearSegments(ref flag8);
						bool flag9 = flag8;
						if (!flag9)
						{
							num2++;
						}
						else
						{
							ITopologicalOperator2 topologicalOperator = this.geometries[num2] as ITopologicalOperator2;
							bool flag10 = topologicalOperator == null;
							if (flag10)
							{
								num2++;
							}
							else
							{
								// Clearing IsKnownSimple makes Simplify do its work after
								// Generalize has replaced the curves at the XY tolerance.
								topologicalOperator.IsKnownSimple = false;
								((IPolycurve)this.geometries[num2]).Generalize(xytolerance);
								topologicalOperator.Simplify();
								num2++;
							}
						}
					}
				}
				MemoryStream memoryStream = new MemoryStream();
				int result2;
				using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
				{
					// Header layout: a long 1, min length, tolerance, converted 100 m, xmin, ymin,
					// xmax, ymax, then the int segment total.
					binaryWriter.Write(1L);
					binaryWriter.Write(lengthFilter.MinLength);
					binaryWriter.Write(xytolerance);
					binaryWriter.Write(num);
					binaryWriter.Write(val);
					binaryWriter.Write(val2);
					binaryWriter.Write(val3);
					binaryWriter.Write(val4);
					binaryWriter.Write(this.totalSegmentCount);
					// Rewinds the read position so the next Write starts from the first geometry.
					this.currentIndex = 0;
					int num7 = this.persistence.ComputeChecksum(memoryStream.ToArray(), new ByteStore.StorageKey(this.AcceptAll));
					result2 = num7;
				}
				result = result2;
			}
			return result;
		}

		public IGeometry ReadGeometry()
		{
			bool flag = !this.geometries.Any<IGeometry>();
			IGeometry result;
			if (flag)
			{
				// A batch holding no geometries of its own never loads anything, even if the
				// persistence object has data.
				result = null;
			}
			else
			{
				IBinaryPersistable persistable = this.persistence.Load(typeof(ShapeReader), new ByteStore.StorageKey(this.AcceptAll));
				bool flag2 = persistable == null;
				if (flag2)
				{
					result = null;
				}
				else
				{
					IGeometry geometry = ((ShapeReader)persistable).Geometry;
					// Spatial reference and Z awareness are taken from WriteHeader, so a
					// ReadGeometry call made before it leaves the spatial reference null.
					geometry.SpatialReference = this.spatialReference;
					bool flag3 = this.isZAware;
					if (flag3)
					{
						IZAware izaware = geometry as IZAware;
						bool flag4 = izaware != null;
						if (flag4)
						{
							izaware.ZAware = true;
						}
					}
					result = geometry;
				}
			}
			return result;
		}

		public void Flush()
		{
			this.persistence.Flush();
		}

		private void SplitMultiparts()
		{
			Dictionary<int, List<IPolyline>> dictionary = new Dictionary<int, List<IPolyline>>();
			for (int i = 0; i < this.geometries.Count; i++)
			{
				bool flag = !this.IsMultipart(this.geometries[i]);
				if (!flag)
				{
					this.SplitParts(this.geometries[i] as IGeometryCollection);
					// Example: a three-part polyline at index 2 keeps part 0 in place, and its
					// parts 1 and 2 are copied here as two new polylines.
					dictionary[i] = new List<IPolyline>(this.splitParts);
					this.splitParts.Clear();
				}
			}
			foreach (int num in dictionary.Keys)
			{
				// The new polylines go on the end of the list, in the order in which the
				// dictionary gives back its keys.
				this.geometries.AddRange(dictionary[num]);
			}
		}

		private bool IsMultipart(IGeometry geom)
		{
			ITopologicalOperator3 topologicalOperator = geom as ITopologicalOperator3;
			if (topologicalOperator != null)
			{
				// Simplify runs as a side effect of the test, so geometries are changed even when
				// they turn out to have a single part.
				topologicalOperator.IsKnownSimple = false;
				topologicalOperator.Simplify();
			}
			return ((IGeometryCollection)geom).GeometryCount > 1;
		}

		private void SplitParts(IGeometryCollection collection)
		{
			int geometryCount = collection.GeometryCount;
			for (int i = 1; i < geometryCount; i++)
			{
				IGeometry geometry = collection.Geometry[i];
				// Each part is cloned before it is wrapped, so the new polyline does not share
				// segments with the source, whose parts are removed below.
				ISegmentCollection segmentCollection = (ISegmentCollection)((IClone)geometry).Clone();
				PolylineClass polylineClass = new PolylineClass
				{
					SpatialReference = geometry.SpatialReference
				};
				polylineClass.SetSegmentCollection(segmentCollection);
				this.splitParts.Add(polylineClass);
			}
			// Removes parts 1 through n-1 and keeps only part 0 in the original geometry.
			collection.RemoveGeometries(1, collection.GeometryCount - 1);
			collection.GeometriesChanged();
		}

		private static double ConvertDistance(double distance, esriUnits units, ISpatialReference spatialReference)
		{
			UnitConverterClass unitConverterClass = new UnitConverterClass();
			IProjectedCoordinateSystem projectedCoordinateSystem = spatialReference as IProjectedCoordinateSystem;
			bool flag = projectedCoordinateSystem != null;
			double result;
			if (flag)
			{
				// For example, 100 m in a coordinate system with 0.3048 m per unit gives 100 /
				// 0.3048, about 328.08 units.
				result = unitConverterClass.ConvertUnits(distance, units, esriUnits.esriMeters) / projectedCoordinateSystem.CoordinateUnit.MetersPerUnit;
			}
			else
			{
				IGeographicCoordinateSystem geographicCoordinateSystem = spatialReference as IGeographicCoordinateSystem;
				bool flag2 = geographicCoordinateSystem != null;
				if (flag2)
				{
					// The value in decimal degrees is multiplied by radians per degree and divided
					// by the unit's RadiansPerUnit, so degree-based systems keep the degree value.
					result = unitConverterClass.ConvertUnits(distance, units, esriUnits.esriDecimalDegrees) * (0.017453292519943295 / geographicCoordinateSystem.CoordinateUnit.RadiansPerUnit);
				}
				else
				{
					IVerticalCoordinateSystem verticalCoordinateSystem = spatialReference as IVerticalCoordinateSystem;
					bool flag3 = verticalCoordinateSystem != null;
					if (flag3)
					{
						result = unitConverterClass.ConvertUnits(distance, units, esriUnits.esriMeters) / verticalCoordinateSystem.CoordinateUnit.MetersPerUnit;
					}
					else
					{
						// An unknown or null spatial reference returns the distance unchanged.
						result = distance;
					}
				}
			}
			return result;
		}

		private List<IGeometry> geometries = new List<IGeometry>();

		private ISpatialReference spatialReference;

		private int totalSegmentCount;

		private bool isZAware = false;

		private int currentIndex = 0;

		private byte[] buffer;

		/// <summary>
		/// Pins the current buffer so that its address can be handed out. It is freed and replaced
		/// on each NextGeometryBuffer call.
		/// </summary>
		private GCHandle bufferHandle;

		private ByteStore.WriteSource writeSource;

		/// <summary>
		/// Scratch list filled by SplitParts. SplitMultiparts copies it and then clears it for each
		/// geometry.
		/// </summary>
		private List<IPolyline> splitParts = new List<IPolyline>();

		private ObjectPersistence persistence = new ObjectPersistence();

		private sealed class LengthFilter
		{
			internal bool IsShorter(IGeometry geometry)
			{
				return ((IPolyline)geometry).Length < this.MinLength;
			}

			public double MinLength;
		}

		public delegate bool IndexFilter(int index);
	}
}
