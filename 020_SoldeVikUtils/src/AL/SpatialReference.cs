using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    public static class SpatialReference
    {
        /// <summary>
        /// Creates a new instance of a spatial reference factory.
        /// </summary>
        /// <returns></returns>
        public static ISpatialReferenceFactory CreateFactory()
        {
            return (ISpatialReferenceFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(
                                            typeof(SpatialReferenceEnvironmentClass).GUID));
        }

        /// <summary>
        /// Checks if the specified spatial reference is null or unknown.
        /// </summary>
        /// <returns></returns>
        public static bool IsNullOrUnknown(this ISpatialReference spatialReference)
        {
            return spatialReference == null || spatialReference is IUnknownCoordinateSystem;
        }

        /// <summary>
        /// Determines if the spatial reference is geographic.
        /// </summary>
        /// <returns></returns>
        public static bool IsGeographic(this ISpatialReference spatialReference)
        {
            return spatialReference is IGeographicCoordinateSystem;
        }

        /// <summary>
        /// Returns the unit of measurement for the specified spatial reference.
        /// </summary>
        /// <returns></returns>
        public static IUnit GetUnit(this ISpatialReference spatialReference)
        {
            var pcs = spatialReference as IProjectedCoordinateSystem; if (pcs != null)
                return pcs.CoordinateUnit;
            var gcs = spatialReference as IGeographicCoordinateSystem; if (gcs != null)
                return gcs.CoordinateUnit;
            return null;
        }

        /// <summary>
        /// Compares the specified spatial reference with another one checking if they are the same.
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <param name="otherSR"></param>
        /// <returns></returns>
        public static bool IsEqual(this ISpatialReference spatialReference, ISpatialReference otherSR)
        {
            bool returnValue = true;
            if (!(spatialReference as IClone).IsEqual(otherSR as IClone))
                returnValue = false;
            if (returnValue != false)
                spatialReference.IsPrecisionEqual(otherSR, out returnValue);
            return returnValue;
        }

        /// <summary>
        /// Checks if the precisions are the same between the specified spatial reference and the other one.
        /// Origin, maximum values, tolerance and resolution.
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <param name="otherSpatialReference"></param>
        /// <returns></returns>
        public static bool IsPrecisionEqual(this ISpatialReference spatialReference, ISpatialReference otherSpatialReference)
        {
            if (spatialReference == null)
                throw new ArgumentNullException("spatialReference");

            spatialReference.IsPrecisionEqual(otherSpatialReference, out bool retValue);
            return retValue;
        }

        /// <summary>
        /// Returns a value that indicates if the specified spatial reference is a high precision SR.
        /// Origin = -2147483647, maximum values = 2147483647, tolerance = 0.001 (which makes the scale 1000), and
        /// resolution makes the scale 1000. When you query the high-precision properties from data, you must take this
        /// scaling into account and divide the values obtained from the data by 1000 to get them to real-world values.
        /// By restricting these properties to these values and by restricting the resolution to factors of 10, it is ensured
        /// that each workspace uses the same spatial reference properties.
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        public static bool IsHighPrecisionSpatialReference(this ISpatialReference spatialReference)
        {
            if (spatialReference == null)
                throw new ArgumentNullException("spatialReference");
            return ((IControlPrecision2)spatialReference).IsHighPrecision;
        }

        /// <summary>
        /// Converts a low-precision SpatialReference into a high-precision SpatialReference.
        /// </summary>
        /// <param name="lowSpatialReference"></param>
        /// <param name="xyDoubler">XY Scale converter at 2147483647 origin</param>
        /// <param name="mDoubler">M Scale converter at 2147483647 origin</param>
        /// <param name="zDoubler">Z Scale converter at 2147483647 origin</param>
        /// <returns></returns>
        public static ISpatialReference ConvertSpatialReferenceFromLowToHighPrecision(this ISpatialReference lowSpatialReference, int xyDoubler, int mDoubler, int zDoubler)
        {
            if (lowSpatialReference.IsHighPrecisionSpatialReference())
                throw new ArgumentException("The SpatialReference specified is not high precision yet.", "lowSpatialReference");
            return ((ISpatialReferenceFactory3)CreateFactory()).ConstructHighPrecisionSpatialReference(
                lowSpatialReference, xyDoubler, zDoubler, mDoubler);
        }

        /// <summary>
        /// Converts a high precision SpatialReference into a low precision SpatialReference
        /// </summary>
        /// <param name="highSpatialReference"></param>
        /// <param name="dataExtent">A simple geometric domain (envelope) within which all features of interest will be contained.</param>
        /// <returns></returns>
        public static ISpatialReference ConvertSpatialReferenceFromHighToLowPrecision(this ISpatialReference highSpatialReference, IEnvelope dataExtent)
        {
            if (!highSpatialReference.IsHighPrecisionSpatialReference())
                throw new ArgumentException("The SpatialReference specified is not high precision.", "highSpatialReference");

            ISpatialReference returnSR = null;
            ISpatialReferenceFactory3 factory = (ISpatialReferenceFactory3)CreateFactory();

            try
            {
                returnSR = factory.ConstructLowPrecisionSpatialReference(true, highSpatialReference, dataExtent);
            }
            catch (COMException ex)
            {
                if ((ex.ErrorCode & 0xFFFF) == 518)
                    returnSR = factory.ConstructLowPrecisionSpatialReference(false, highSpatialReference, dataExtent);
                else
                    throw;
            }
            return returnSR;
        }

        /// <summary>
        /// Checks if the spatial reference precision has to be converted for the specified workspace.
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <param name="destinationWorkspace"></param>
        /// <returns></returns>
        public static bool ShouldConvertSpatialReferencePrecisionFor(this ISpatialReference spatialReference, IWorkspace destinationWorkspace)
        {
            if (spatialReference == null)
                throw new ArgumentNullException("spatialReference");

            if (destinationWorkspace == null)
                throw new ArgumentNullException("destinationWorkspace");

            return destinationWorkspace.SupportsHighPrecision() ^ spatialReference.IsHighPrecisionSpatialReference();
        }

        /// <summary>
        /// Exports the specified spatial reference to a well known text string.
        /// Returns an empty string if the export is not possible.
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        public static string ToWellKnownText(this ISpatialReference spatialReference)
        {
            if (spatialReference == null)
                throw new ArgumentNullException("spatialReference");

            try
            {
                if (spatialReference is IESRISpatialReferenceGEN ipESRISpatialReferenceGEN)
                {
                    ipESRISpatialReferenceGEN.ExportToESRISpatialReference(out string refStr, out int unused);
                    return refStr;
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Creates a SpatialReference form a WKT  (Well Known Text)
        /// </summary>
        /// <param name="wkt"></param>
        /// <returns></returns>
        public static ISpatialReference FromWellKnownText(string wkt)
        {
            if (wkt == null)
                throw new ArgumentNullException("wkt");

            ISpatialReference newSpatialRef = null;
            try
            {
                CreateFactory().CreateESRISpatialReference(wkt, out newSpatialRef, out int bytesRead);
            }
            catch { }
            return newSpatialRef;
        }

        /// <summary>
        /// Gets the domain/envelope of the specified spatial reference
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        public static IEnvelope GetDomain(this ISpatialReference spatialReference)
        {
            if (spatialReference != null)
            {
                spatialReference.GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);
                return EnvelopeBuilder.CreateEnvelope(xMin, yMin, xMax, yMax, spatialReference);
            }
            return null;
        }

        /// <summary>
        /// Gets the encapsulated GCS if the specified SpatialReference is Projected or returns the
        /// original object if it's Geographic
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        public static IGeographicCoordinateSystem GetGcs(this ISpatialReference spatialReference)
        {
            if (spatialReference is IProjectedCoordinateSystem pcs)
                return pcs.GeographicCoordinateSystem;
            else
                return spatialReference as IGeographicCoordinateSystem;
        }
    }
}
