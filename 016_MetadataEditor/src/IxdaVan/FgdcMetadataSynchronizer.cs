/*
 * Fills an ArcGIS FGDC metadata property set from the values already in it and from the item it
 * describes. Synchronize copies combined title, abstract and theme-keyword values into their
 * target nodes, and sets defaults for citation title, language and standard date. It maps the
 * processing status to completeness text. It then passes the item's extent and spatial reference
 * to the private Update overloads, and, for a feature layer that passes the layer check, has the
 * stock FGDC synchronizer fill the distribution and linkage nodes. Every write goes straight into
 * the XML property set.
 */
namespace IxdaVan
{
    using MetadataEditor.Common.AL;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.esriSystem;
    using System;
    using SoldeVik.Utils.AL;
    using System.Globalization;

    internal sealed class FgdcMetadataSynchronizer : CustomSynchronizer
    {
        public FgdcMetadataSynchronizer()
        {
        }

        /// <summary>
        /// Runs the steps in a fixed order on one property set. Nodes written with
        /// esriXSPAAddOrReplace are overwritten on every call. Nodes written with
        /// esriXSPAAddIfNotExists keep whatever value is already there.
        /// </summary>
        public override void Synchronize(object item, IPropertySet propertySet)
        {
            // Check for inputs.
            IXmlPropertySet2 targetXmlPT = propertySet as IXmlPropertySet2;
            // Every later write needs the IXmlPropertySet2 view, so any other property set is left
            // untouched, with no spatial or extent data written either.
            if (targetXmlPT == null) return;

            // Get concat title when present.
            object concatTitle;
            if (TryGetFirstNotNullObject(propertySet.GetProperty(Windows.FGDC.FgdcNode.CombinedTitlePath), out concatTitle))
            {
                targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.TitlePath, concatTitle, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
            }

            // Get concat abstract when present.
            object abstractValue;
            if (TryGetFirstNotNullObject(propertySet.GetProperty(Windows.FGDC.FgdcNode.CombinedAbstractPath), out abstractValue))
            {
                targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.AbstractPath, abstractValue, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
            }

            // Get itemName when present.
            object itemName;
            // The item name is read from an attribute of the idinfo node, and the same variable is
            // reused as the output of the not-null check.
            targetXmlPT.GetAttribute(Windows.FGDC.FgdcNode.IdinfoItemXPath, Windows.FGDC.FgdcNode.WordsXMLAttribute, out itemName);
            if (TryGetFirstNotNullObject(itemName, out itemName))
            {
                // AddIfNotExists means a citation title that is already filled in is kept, and the
                // item name only fills an empty slot.
                targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.CitationTitlePath, itemName, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddIfNotExists, true);
            }

            // Set Language.
            targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.Language, Windows.FGDC.FgdcNode.EnglishLangValue, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddIfNotExists, true);

            // Set standard date.
            targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.MetadataStandardDate, DateTime.Today.ToString(Windows.FGDC.FgdcNode.FgdcDateTimeFormat), esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddIfNotExists, true);

            // Set time period.
            object fromDate;
            if (!TryGetFirstNotNullObject(propertySet.GetProperty(Windows.FGDC.FgdcNode.RangeBegin), out fromDate) ||
                TryGetFirstNotNullObject(propertySet.GetProperty(Windows.FGDC.FgdcNode.RangeEnd), out fromDate))
            {
                targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.TimeElementsPath, fromDate, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
            }

            // Set theme keywords when present.
            object xBegin;
            if (TryGetFirstNotNullObject(propertySet.GetProperty(Windows.FGDC.FgdcNode.CombinedThemeKeywordsPath), out xBegin))
            {
                targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.ThemeKeywordsPath, xBegin, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
            }

            // Get processing status.
            object status;
            targetXmlPT.GetAttribute(Windows.FGDC.FgdcNode.StatusPath, Windows.FGDC.FgdcNode.WordsXMLAttribute, out status);
            // If the attribute is not a string, status as string yields null, neither comparison
            // matches and the completeness report is left as it is. Any status other than the two
            // matched selections also leaves it unchanged.
            if (TryGetFirstNotNullObject(status, out status))
            {
                // Component if present.
                if (string.Equals(status as string, Windows.FGDC.FgdcNode.CompleteGbxSelection, StringComparison.OrdinalIgnoreCase))
                {
                    targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.CompletenessReportPath, Windows.FGDC.FgdcNode.CompleteProgressText, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                }
                else if (string.Equals(status as string, Windows.FGDC.FgdcNode.UnderDevelopmentGbxSelection, StringComparison.OrdinalIgnoreCase))
                {
                    targetXmlPT.SetPropertyX(Windows.FGDC.FgdcNode.CompletenessReportPath, Windows.FGDC.FgdcNode.InProgressText, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                }
            }

            // Add Spatial properties.
            Update(item as IGeoDataset, targetXmlPT);

            // Add Extent
            IFeatureLayer targetLayer = item as IFeatureLayer;
            // Both the null check and the layer check must pass before FeatureClass is read.
            if (targetLayer != null && LayerChecker.IsFeatureLayerValid(targetLayer, true))
            {
                IMetadataSynchronizer fgdcSynchronizer = new FGDCSynchronizerClass();
                // The stock synchronizer fills the distribution and online-linkage nodes from the
                // layer's feature class.
                fgdcSynchronizer.Update(propertySet as IXmlPropertySet, Windows.FGDC.FgdcNode.DistributionPath, targetLayer.FeatureClass);
                fgdcSynchronizer.Update(propertySet as IXmlPropertySet, Windows.FGDC.FgdcNode.LinkagePath, targetLayer.FeatureClass);
            }
        }

        /// <summary>
        /// Uses a while loop that runs at most once, so that break acts as an early exit. Items
        /// with no spatial reference or an unknown coordinate system get neither bounding
        /// coordinates nor coordinate-system fields.
        /// </summary>
        private static void Update(IGeoDataset targetDataset, IXmlPropertySet2 targetXmlPT)
        {
            while (targetDataset != null)
            {
                // Get object Spatial reference.
                ISpatialReference spatialReference = targetDataset.SpatialReference;
                if (spatialReference == null || spatialReference is IUnknownCoordinateSystem)
                {
                    break;
                }

                IProjectedCoordinateSystem2 projCSpatialReference = spatialReference as IProjectedCoordinateSystem2;
                // A projected system yields its underlying geographic system, and a geographic one
                // is used as is. Any other kind yields null, so the extent is skipped but the
                // spatial reference is still passed on below.
                IGeographicCoordinateSystem geoCSpatialReference = projCSpatialReference != null
                    ? projCSpatialReference.GeographicCoordinateSystem
                    : spatialReference as IGeographicCoordinateSystem;

                if (geoCSpatialReference != null)
                {
                    IEnvelope geoReferenceEnvelope = targetDataset.Extent;
                    // An empty envelope has no usable corners, so bounding coordinates are written
                    // only for a non-empty extent.
                    if (!geoReferenceEnvelope.IsEmpty)
                    {
                        if (projCSpatialReference != null)
                        {
                            // Project reprojects the envelope in place, so the bounds written
                            // below are in the geographic system's degrees and not in projected
                            // map units.
                            geoReferenceEnvelope.Project(geoCSpatialReference);
                        }

                        Update(targetXmlPT, geoReferenceEnvelope);
                    }
                }

                // Runs whenever the spatial reference is known, even when the extent was empty or
                // skipped.
                Update(targetXmlPT, spatialReference);
                break;
            }
        }

        /// <summary>
        ///  set the bounding envelope.
        /// </summary>
        private static void Update(IXmlPropertySet2 pTargetDatasetXMLPT, IEnvelope pBoundingEnvelope)
        {
            // Uses the same run-at-most-once loop as an early exit when the envelope or either
            // corner is null.
            while (pBoundingEnvelope != null)
            {
                IPoint minLowerLeft = pBoundingEnvelope.LowerLeft;
                IPoint maxUpperRight = pBoundingEnvelope.UpperRight;

                if (minLowerLeft == null || maxUpperRight == null)
                {
                    break;
                }

                double minX = minLowerLeft.X;
                double minY = minLowerLeft.Y;
                double maxX = maxUpperRight.X;
                double maxY = maxUpperRight.Y;

                // Invariant formatting keeps a dot as the decimal separator in every culture. For
                // example, corners (-10.5, 40.25) and (3, 51.75) give west "-10.5", east "3",
                // north "51.75" and south "40.25", where a German culture would have written
                // "-10,5".
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.WestCoordinatePath, minX.ToString(NumberFormatInfo.InvariantInfo), esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.EastCoordinatePath, maxX.ToString(NumberFormatInfo.InvariantInfo), esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.NorthCoordinatePath, maxY.ToString(NumberFormatInfo.InvariantInfo), esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.SouthCoordinatePath, minY.ToString(NumberFormatInfo.InvariantInfo), esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);

                break;
            }
        }

        /// <summary>
        /// Update spatial Reference
        /// </summary>
        private static void Update(IXmlPropertySet2 pTargetDatasetXMLPT, ISpatialReference targetSpatialReference)
        {
            // Uses the same single-pass loop. A reference that is neither projected nor geographic
            // exits at the null check and writes nothing.
            while (targetSpatialReference != null)
            {
                IGeographicCoordinateSystem geographicCS;

                IProjectedCoordinateSystem projectedCS = targetSpatialReference as IProjectedCoordinateSystem;
                if (projectedCS != null)
                {
                    geographicCS = projectedCS.GeographicCoordinateSystem;
                    // Only a projected system writes its own name here. A geographic reference
                    // goes straight to the geographic fields below.
                    pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.GeoCoordinateReferencePath, projectedCS.Name, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                }
                else
                {
                    geographicCS = targetSpatialReference as IGeographicCoordinateSystem;
                }

                if (geographicCS == null)
                {
                    break;
                }

                // The geographic system's name, datum, ellipsoid and semi-major axis are written
                // for both projected and geographic references, and the axis is formatted in the
                // invariant culture like the bounds.
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.CoordinateReferenceSystemPath, geographicCS.Name, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.DatumNamePath, geographicCS.Datum.Name, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.EllipsoidNamePath, geographicCS.Datum.Spheroid.Name, esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                pTargetDatasetXMLPT.SetPropertyX(Windows.FGDC.FgdcNode.SemiMajorAxisPath, geographicCS.Datum.Spheroid.SemiMajorAxis.ToString(NumberFormatInfo.InvariantInfo), esriXmlPropertyType.esriXPTText, esriXmlSetPropertyAction.esriXSPAAddOrReplace, true);
                break;
            }
        }
    }
}
