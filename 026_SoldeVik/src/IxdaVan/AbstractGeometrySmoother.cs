/*
 * Smooths a polyline or polygon in place by rebuilding each of its parts from spline samples.
 * Smooth first lets the subclass simplify and densify the shape. It then reads every part's
 * vertices as control points, samples the built curve and turns the samples into a new part of the
 * subclass's type. The new parts are gathered in a separate collection and copied back only after
 * the input is emptied, so the caller's geometry object stays the same object.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
namespace IxdaVan
{
	internal abstract class AbstractGeometrySmoother : IGeometrySmoother
	{
		protected readonly double smoothingTolerance;
		public AbstractGeometrySmoother(double levelOfDetail)
		{
			// Tolerance passed to both the spline build and SmoothPath; a level of detail of 25
			// gives 0.25.
			smoothingTolerance = levelOfDetail * 0.01;
		}
		public void Smooth(IGeometry input)
		{
			SimplifyAndDensify(input);
			IGeometryCollection gcolection = input as IGeometryCollection;
			IGeometryCollection smoothedParts = CreateGeometryCollection();
			for (int i = 0; i < gcolection.GeometryCount; i++)
			{
				IGeometry geometry = gcolection.get_Geometry(i);
				while (true)
				{
					IPointCollection pointCollection = geometry as IPointCollection;
					int pointCount = pointCollection.PointCount;
					// Z is carried only for Z-aware parts; otherwise control points keep Z at 0.0
					// and the new points get no Z.
					bool zAware = (geometry as IZAware).ZAware;
					bool isClosed = IsPartClosed(geometry);
					SplineCurve spline = new SplineCurve();
					for (int j = 0; j < pointCount; j++)
					{
						IPoint point = pointCollection.get_Point(j);
						Vector3d controlPoint = new Vector3d(point.X, point.Y, 0.0);
						while (zAware)
						{
							controlPoint.Z = point.Z;
							break;
						}
						spline.AddControlPoint(controlPoint);
					}
					spline.BuildCurve(smoothingTolerance);
					List<Vector3d> smoothPoints = new List<Vector3d>(spline.GetSamples());
					// Closed parts get an extra SmoothPath pass over the samples, while open parts
					// keep the samples as returned.
					while (isClosed)
					{
						SplineCurve.SmoothPath(smoothPoints, smoothingTolerance);
						break;
					}
					IGeometry newPart = CreatePart();
					IPointCollection newPartPoints = newPart as IPointCollection;
					int index = 0;
					int count = smoothPoints.Count;
					while (index < count)
					{
						Vector3d sample = smoothPoints[index];
						IPoint newPoint = new PointClass();
						newPoint.PutCoords(sample.X, sample.Y);
						while (zAware)
						{
							(newPoint as IZAware).ZAware = true;
							newPoint.Z = sample.Z;
							break;
						}
						newPartPoints.AddPoint(newPoint, Type.Missing, Type.Missing);
						index++;
					}
					AddPart(smoothedParts, newPart);
					break;
				}
			}
			// The input is emptied only after every part is rebuilt, because the loop above still
			// reads the original parts from it; gcolection is the same object, so re-adding the
			// parts restores the shape in place.
			input.SetEmpty();
			int partIndex = 0;
			var parts = smoothedParts;
			for (int partCount = parts.GeometryCount; partIndex < partCount; partIndex++)
			{
				AddPart(gcolection, parts.get_Geometry(partIndex));
			}
		}
		protected abstract void SimplifyAndDensify(IGeometry geometry);

		protected abstract IGeometryCollection CreateGeometryCollection();

		protected abstract IGeometry CreatePart();

		protected abstract bool IsPartClosed(IGeometry geometry);

		protected abstract void AddPart(IGeometryCollection gcolection, IGeometry geometry);
	}
}
