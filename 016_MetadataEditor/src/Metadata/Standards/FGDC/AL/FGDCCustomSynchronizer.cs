/*
 * Copies a geodatabase dataset's spatial information into the FGDC metadata paths of an XML
 * property set. ExtractSpatialProperties is the entry point. It checks that the dataset has a
 * known coordinate system, works out the geographic coordinate system behind it, and passes the
 * dataset extent in geographic coordinates to UpdateBounding. It then hands the spatial reference
 * to UpdateSpatialReference. That method writes the projected system name, if there is one, and
 * the geographic system, datum and spheroid details.
 */
using System.Globalization;
using Microsoft.Win32;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using MetadataEditor.Common.AL;

namespace Metadata.Standards.FGDC.AL
{
  /// <summary>
  /// Class which provides Synchronize.
  /// </summary>
  internal class FGDCCustomSynchronizer : CustomSynchronizer
  {
    #region CustomSynchronizer Members

    /// <summary>
    /// Initializes a new instance of the synchronizer.
    /// </summary>
    public FGDCCustomSynchronizer()
      : base()
    {
    }

    /// <summary>
    /// Performs custom synchronization.
    /// </summary>
    /// <param name="item">Any ArcMap item which can be cast to IXmlPropertySet.</param>
    /// <param name="propertySet">The synchronization settings.</param>
    public override void Synchronize(object item, IPropertySet propertySet)
    {
    }
    
    #endregion

    #region Private methods

    /// <summary>
    /// Extracts spatial properties from the specified geodatabase dataset.
    /// </summary>
    /// <param name="geoDataset">The geodatabase dataset.</param>
    /// <param name="xmlPropertySet">The XML metadata property set.</param>
    private static void ExtractSpatialProperties(IGeoDataset geoDataset, IXmlPropertySet2 xmlPropertySet)
    {
      // A null dataset writes nothing, neither bounds nor spatial reference.
      if (geoDataset == null)
        return;
            
      ISpatialReference sourceSpatialReference = geoDataset.SpatialReference;

      // Update spatial reference.
      if ((sourceSpatialReference == null) || (sourceSpatialReference is IUnknownCoordinateSystem))
        return;

      // The "as" cast gives null when the reference is geographic, and that null later decides
      // whether the extent is projected.
      IProjectedCoordinateSystem2 projectedCoordinateSystem = sourceSpatialReference as IProjectedCoordinateSystem2;

      // A projected reference gives its underlying geographic system, and a geographic reference
      // is used as it stands. Any other kind gives null, which skips the bounding step below.
      IGeographicCoordinateSystem geographicCoordinateSystem = (projectedCoordinateSystem != null ?
        projectedCoordinateSystem.GeographicCoordinateSystem : sourceSpatialReference as IGeographicCoordinateSystem);

      if (geographicCoordinateSystem != null)
      {
        // Update spatial extent.
        IEnvelope extent = geoDataset.Extent;

        // An empty extent has no corners to write, so the bounding elements are left untouched.
        if (!extent.IsEmpty)
        {
          // Only a projected extent needs converting. Afterwards its coordinates are longitude and
          // latitude in the geographic system, the units the FGDC bounding coordinates use.
          if (projectedCoordinateSystem != null)
            extent.Project(geographicCoordinateSystem);

          UpdateBounding(xmlPropertySet, extent);
        }
      }

      // This runs even when the bounding step was skipped for a missing geographic system or an
      // empty extent.
      UpdateSpatialReference(xmlPropertySet, sourceSpatialReference);
    }

    /// <summary>
    /// Updates spatial extent values in the specified XML metadata property set.
    /// </summary>
    /// <param name="propertySet">The XML metadata property set.</param>
    /// <param name="envelope">The spatial envelope.</param>
    private static void UpdateBounding(IXmlPropertySet2 propertySet, IEnvelope envelope)
    {
      if (envelope == null)
        return;

      // West and south come from the lower-left corner, and east and north from the upper-right
      // corner.
      IPoint lowerLeft = envelope.LowerLeft;
      IPoint upperRight = envelope.UpperRight;

      // If either corner is missing, no bound is written, so the four values are never partly
      // updated by this check.
      if ((lowerLeft == null) || (upperRight == null))
        return;

      // Invariant formatting always uses "." as the decimal separator, whatever the machine
      // culture. For example, a lower-left corner of (-120.5, 35.25) writes westbc "-120.5" and
      // southbc "35.25".
      double west = lowerLeft.X;
      propertySet.SetPropertyX("idinfo/spdom/bounding/westbc", west.ToString(NumberFormatInfo.InvariantInfo),
           esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);

      double east = upperRight.X;
      propertySet.SetPropertyX("idinfo/spdom/bounding/eastbc", east.ToString(NumberFormatInfo.InvariantInfo),
        esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);

      double north = upperRight.Y;
      propertySet.SetPropertyX("idinfo/spdom/bounding/northbc", north.ToString(NumberFormatInfo.InvariantInfo),
        esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);

      double south = lowerLeft.Y;
      propertySet.SetPropertyX("idinfo/spdom/bounding/southbc", south.ToString(NumberFormatInfo.InvariantInfo),
        esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);
    }

    /// <summary>
    /// Updates spatial reference in the specified XML metadata property set.
    /// </summary>
    /// <param name="propertySet">The XML metadata property set.</param>
    /// <param name="spatialReference">The specified spatial reference.</param>
    private static void UpdateSpatialReference(IXmlPropertySet2 propertySet, ISpatialReference spatialReference)
    {
      // A null reference writes nothing.
      if (spatialReference == null)
        return;

      IGeographicCoordinateSystem geographicCoordinateSystem;

      IProjectedCoordinateSystem projectedCoordinateSystem = (spatialReference as IProjectedCoordinateSystem);
      // A projected reference writes its own name under projcsn and then falls through to describe
      // the geographic system it is built on.
      if (projectedCoordinateSystem != null)
      {
        geographicCoordinateSystem = projectedCoordinateSystem.GeographicCoordinateSystem;

        propertySet.SetPropertyX("spref/horizsys/cordsysn/projcsn", projectedCoordinateSystem.Name,
          esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);
      }
      else
      {
        // A reference that is neither projected nor geographic leaves this null, so no geodetic
        // elements are written.
        geographicCoordinateSystem = (spatialReference as IGeographicCoordinateSystem);
      }

      if (geographicCoordinateSystem != null)
      {
        propertySet.SetPropertyX("spref/horizsys/cordsysn/geogcsn", geographicCoordinateSystem.Name,
            esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);

        propertySet.SetPropertyX("spref/horizsys/geodetic/horizdn", geographicCoordinateSystem.Datum.Name,
            esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);

        propertySet.SetPropertyX("spref/horizsys/geodetic/ellips", geographicCoordinateSystem.Datum.Spheroid.Name,
          esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);

        // The semi-major axis is written with invariant formatting so the decimal point does not
        // depend on the current culture.
        propertySet.SetPropertyX("spref/horizsys/geodetic/semiaxis",  geographicCoordinateSystem.Datum.Spheroid.SemiMajorAxis.ToString(NumberFormatInfo.InvariantInfo),
          esriXmlPropertyType.esriXPTDefault, esriXmlSetPropertyAction.esriXSPAOverwriteExistingProperty, true);
      }
    }
    #endregion
  }
}
