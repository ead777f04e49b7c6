/*
 * Refreshes gmd/gco-namespaced metadata XML held in an ArcGIS property set with facts read from
 * the map, dataset or layer it describes. Synchronize pulls the XML, wraps it in XmlUpdater and
 * stops unless the root is gmd:MD_Metadata. It then runs a fixed series of static Update helpers,
 * each of which inspects the item through ArcObjects interfaces and writes values by
 * slash-separated paths relative to the root. DatasetFileInfo subclasses, picked by workspace
 * type, measure location, format name and size in megabytes, and SystemInfo reads Windows version
 * data through native calls for the environment text. All edits collect in one XDocument that goes
 * back into the property set only after every step has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.AL;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Synchronizer that fills NAP metadata fields from the described item; every helper is static
    /// and the instance holds no state, so one instance can serve any number of Synchronize calls.
    /// </summary>
    internal class NAPCustomSynchronizer : CustomSynchronizer
    {
        /// <summary>
        /// Needs no setup; all work happens inside each Synchronize call.
        /// </summary>
        public NAPCustomSynchronizer()
        {

        }

        /// <summary>
        /// Runs the whole refresh for one item: read XML, check the root, apply the update helpers
        /// in order, write the XML back. Any exception from ArcObjects, file access or XML handling
        /// is caught and logged, and because SetXml is the last step the property set then keeps
        /// its previous XML untouched.
        /// </summary>
        public override void Synchronize(object item, IPropertySet propertySet)
        {
            // Only the XML flavour of the property set carries a document; any other property set
            // is left alone silently.
            var _xmlPropertySet = propertySet as IXmlPropertySet2;
            if (_xmlPropertySet == null) return;
            try
            {
                // The "/" path asks for the whole document, which XmlUpdater parses into an
                // XDocument.
                var xmlContents = _xmlPropertySet.GetXml("/");

                // Parsing happens in the constructor, so malformed XML throws here and ends up in
                // the catch block below.
                var xmlUpdater = new XmlUpdater(xmlContents);
                // Non-NAP documents, whose root is anything other than gmd:MD_Metadata, pass
                // through unchanged and are never written back.
                if (!xmlUpdater.IsNapMetadata) return;//the xml is not NAP metadata

                // Root-level language and character set are only defaults: an existing non-empty
                // value survives. The language comes from the current culture's three-letter code,
                // for example "eng" under an English culture.
                xmlUpdater.SetDefaultValue("gmd:language/gco:CharacterString", CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);
                xmlUpdater.SetDefaultValue("gmd:characterSet/gmd:MD_CharacterSetCode", "utf8");
                
                // Hierarchy level is written before the rest so the scope code sits near the top
                // of the document when the elements are new.
                UpdateHierarchyLevel(item, xmlUpdater);

                // HasProperty searches the whole document, so a gco:DateTime date stamp anywhere
                // keeps the DateTime form and is refreshed to the current local time in the
                // sortable "s" pattern; otherwise a gco:Date is written from DateTime.Today, which
                // in "s" form still carries a T00:00:00 time part.
                if (xmlUpdater.HasProperty("gmd:dateStamp/gco:DateTime")) xmlUpdater.AddOrReplaceValue("gmd:dateStamp/gco:DateTime", DateTime.Now.ToString("s"));
                else xmlUpdater.AddOrReplaceValue("gmd:dateStamp/gco:Date", DateTime.Today.ToString("s"));

                // Standard name and version are overwritten on every run, so manual edits to them
                // do not persist.
                xmlUpdater.AddOrReplaceValue("gmd:metadataStandardName/gco:CharacterString", "NAP - Metadata");
                xmlUpdater.AddOrReplaceValue("gmd:metadataStandardVersion/gco:CharacterString", "1.0");

                // The remaining helpers each cover one metadata section and ignore items they
                // cannot handle, so their order only affects where newly created elements land
                // under the root.
                UpdateIdentificationInfo(item, xmlUpdater);

                UpdateDistributionInfo(item, xmlUpdater);

                UpdateSpatialRepresentationInfo(item, xmlUpdater);

                UpdateReferenceSystemInfo(item, xmlUpdater);

                // Serialized without formatting; the parsed document already dropped insignificant
                // whitespace, so output is compact.
                _xmlPropertySet.SetXml(xmlUpdater.OuterXml);
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so a bad item never interrupts the caller's
                // synchronization.
                SoldeVik.Utils.Logging.Logger.Error(ex, "Failed to update metadata xml in NAP custom synchronizer");
            }
        }

        /// <summary>
        /// Ensures a scope code matching the item's kind exists and overwrites the hierarchy level
        /// name.
        /// </summary>
        private static void UpdateHierarchyLevel(object item, XmlUpdater xmlUpdater)
        {
            MD_ScopeCode.Codes hierarchyLevel = MD_ScopeCode.Codes.dataset;
            // Any item that does not expose IGeoDataset, such as a standalone table, counts as a
            // non-geographic dataset.
            if (item as IGeoDataset == null) hierarchyLevel = MD_ScopeCode.Codes.nonGeographicDataset;
            // HasValue searches every matching element in the document and parses its text
            // case-insensitively; text that is not a known scope code yields null and never
            // matches, so for example "Dataset" matches dataset while "unknown" does not.
            if (!xmlUpdater.HasValue("gmd:hierarchyLevel/gmd:MD_ScopeCode", (value) => ParseEnum<MD_ScopeCode.Codes>(value) == hierarchyLevel))
            {
                // AddValue always appends a fresh gmd:hierarchyLevel chain under the root instead
                // of reusing an existing one, so a document whose scope code differs ends up with
                // both the old and the new level.
                xmlUpdater.AddValue("gmd:hierarchyLevel/gmd:MD_ScopeCode", hierarchyLevel.ToString());
            }

            string hierarchyLevelName = "dataset";
            // Only TIN layers receive the name "non-geographic dataset"; every other item,
            // including tables, gets "dataset".
            if (item as ITinLayer != null) hierarchyLevelName = "non-geographic dataset";
            xmlUpdater.AddOrReplaceValue("gmd:hierarchyLevelName/gco:CharacterString", hierarchyLevelName);
        }

        /// <summary>
        /// Writes the citation title, presentation form, language, character set, environment and
        /// representation type, then a geographic bounding box when the item has a usable extent.
        /// </summary>
        private static void UpdateIdentificationInfo(object item, XmlUpdater xmlUpdater)
        {
            // GetName returns an empty string for unrecognised items, which AddOrReplaceValue
            // still writes, leaving an empty title element.
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:citation/gmd:CI_Citation/gmd:title/gco:CharacterString", GetName(item));
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:citation/gmd:CI_Citation/gmd:presentationForm/gmd:CI_PresentationFormCode", GetPresentationFormCode(item));
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:language/gco:CharacterString", CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);
            xmlUpdater.SetDefaultValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:characterSet/gmd:MD_CharacterSetCode", "utf8");
            // Environment text is rebuilt each run from the live operating system and ArcGIS
            // runtime, for example "Microsoft Windows 7 Version 6.1 (Build 7601) Service Pack 1;
            // ESRI ArcGIS 10.1".
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:environmentDescription/gco:CharacterString", GetEnvironment());

            // Raster layers become grid and everything else vector, including maps and tables.
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:spatialRepresentationType/gmd:MD_SpatialRepresentationTypeCode", GetSpatialRepresentationCode(item));

            // The bounding box needs an extent, so items without IGeoDataset stop after the
            // descriptive fields.
            IGeoDataset geoDataset = item as IGeoDataset;
            if (geoDataset == null) return;

            IEnvelope extent = geoDataset.Extent;
            // An empty envelope has no meaningful corners, so no extent block is written or
            // changed.
            if (!extent.IsEmpty)
            {
                ISpatialReference geoDatasetSR = geoDataset.SpatialReference;
                // An unknown coordinate system cannot be converted to geographic degrees, so the
                // bounding box is skipped rather than filled with raw coordinates.
                if (geoDatasetSR is IUnknownCoordinateSystem) return;

                // Projected extents are projected in place onto their underlying geographic system
                // so the box is expressed in longitude and latitude; extents already in a
                // geographic system are used as they are.
                if (geoDatasetSR is IProjectedCoordinateSystem)
                {
                    IGeographicCoordinateSystem gcs = ((IProjectedCoordinateSystem)geoDatasetSR).GeographicCoordinateSystem;
                    if (gcs != null)
                    {
                        extent.Project(gcs);
                    }
                }
                // Receives the envelope after any projection, so its X and Y are read as longitude
                // and latitude.
                UpdateGeographicBoundingBox(extent, xmlUpdater);
            }
        }

        /// <summary>
        /// Writes the EX_GeographicBoundingBox and, for Z-aware envelopes, the vertical extent, all
        /// under the first extent element found along the path.
        /// </summary>
        private static void UpdateGeographicBoundingBox(IEnvelope envelope, XmlUpdater xmlUpdater)
        {
            if (envelope == null) return;
            IPoint lowerLeft = envelope.LowerLeft;
            IPoint upperRight = envelope.UpperRight;
            // Both corners are required because each bound is read straight from one of them.
            if (lowerLeft == null || upperRight == null) return;

            // The extent type code is always set to the NapBoolean form of true before the four
            // bounds.
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:extent/gmd:EX_Extent/gmd:geographicElement/gmd:EX_GeographicBoundingBox/gmd:extentTypeCode/gco:Boolean", new NapBoolean(true).ToString());

            double westBoundLongitude = lowerLeft.X;
            // West and south come from the lower-left corner, east and north from the upper-right.
            // Values are rounded to six decimals and printed with the invariant culture so the
            // decimal separator is always a dot, for example -73.98765432 becomes "-73.987654".
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:extent/gmd:EX_Extent/gmd:geographicElement/gmd:EX_GeographicBoundingBox/gmd:westBoundLongitude/gco:Decimal", Math.Round(westBoundLongitude, 6).ToString(NumberFormatInfo.InvariantInfo));
            double eastBoundLongitude = upperRight.X;
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:extent/gmd:EX_Extent/gmd:geographicElement/gmd:EX_GeographicBoundingBox/gmd:eastBoundLongitude/gco:Decimal", Math.Round(eastBoundLongitude, 6).ToString(NumberFormatInfo.InvariantInfo));
            double southBoundLatitude = lowerLeft.Y;
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:extent/gmd:EX_Extent/gmd:geographicElement/gmd:EX_GeographicBoundingBox/gmd:southBoundLatitude/gco:Decimal", Math.Round(southBoundLatitude, 6).ToString(NumberFormatInfo.InvariantInfo));
            double northBoundLatitude = upperRight.Y;
            xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:extent/gmd:EX_Extent/gmd:geographicElement/gmd:EX_GeographicBoundingBox/gmd:northBoundLatitude/gco:Decimal", Math.Round(northBoundLatitude, 6).ToString(NumberFormatInfo.InvariantInfo));

            // The vertical element is added only when the envelope reports Z awareness; otherwise
            // any existing vertical extent is left as it was.
            if (envelope as IZAware != null && ((IZAware)envelope).ZAware)
            {
                xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:extent/gmd:EX_Extent/gmd:verticalElement/gmd:EX_VerticalExtent/gmd:minimumValue/gco:Real", Math.Round(envelope.ZMin, 6).ToString(NumberFormatInfo.InvariantInfo));
                xmlUpdater.AddOrReplaceValue("gmd:identificationInfo/gmd:MD_DataIdentification/gmd:extent/gmd:EX_Extent/gmd:verticalElement/gmd:EX_VerticalExtent/gmd:maximumValue/gco:Real", Math.Round(envelope.ZMax, 6).ToString(NumberFormatInfo.InvariantInfo));
            }
        }

        /// <summary>
        /// Case-insensitive, whitespace-trimmed enum parse that returns null instead of throwing,
        /// so callers can compare the result directly with an enum value.
        /// </summary>
        private static TEnum? ParseEnum<TEnum>(string value) where TEnum : struct
        {
            if (!String.IsNullOrEmpty(value))
            {
                try
                {
                    // Enum.Parse also accepts numeric strings, so "1" parses to whichever member
                    // has that value.
                    return (TEnum)Enum.Parse(typeof(TEnum), value.Trim(), true);
                }
                catch (Exception)
                {
                }
            }
            // Null, empty and unparseable text all end up here.
            return null;
        }

        /// <summary>
        /// Name lookup in priority order: map name, dataset name, then the dataset behind a TIN
        /// layer; anything else gets an empty string.
        /// </summary>
        private static string GetName(object item)
        {
            IMap map = item as IMap;
            if (map != null) return map.Name;

            IDataset dataset = item as IDataset;
            if (dataset != null) return dataset.Name;

            ITinLayer tinLayer = item as ITinLayer;
            // A TIN layer's dataset is used only when it exposes IDataset, otherwise the method
            // falls through to the empty result.
            if (tinLayer != null && tinLayer.Dataset is IDataset) return ((IDataset)tinLayer.Dataset).Name;

            return String.Empty;
        }

        /// <summary>
        /// Standalone tables are tabular, TIN layers are models, and every other item, including
        /// maps, feature layers and rasters, is reported as a digital map.
        /// </summary>
        private static string GetPresentationFormCode(object item)
        {
            if (item is IStandaloneTable) return CI_PresentationFormCode.Codes.tableDigital.ToString();

            if (item is ITinLayer) return CI_PresentationFormCode.Codes.modelDigital.ToString(); // modelDigital

            return CI_PresentationFormCode.Codes.mapDigital.ToString(); // mapDigital 
        }

        /// <summary>
        /// Only raster layers are reported as grids; TINs and tables fall into vector.
        /// </summary>
        private static string GetSpatialRepresentationCode(object item)
        {
            if (item is IRasterLayer) return MD_SpatialRepresentationTypeCode.Codes.grid.ToString(); // grid;
            return MD_SpatialRepresentationTypeCode.Codes.vector.ToString(); // vector
        }

        /// <summary>
        /// Builds a readable operating system description from SystemInfo and appends the ArcGIS
        /// runtime version when it is known.
        /// </summary>
        private static string GetEnvironment()
        {
            string systemVersion = String.Empty;

            // PlatformID is nullable; when SystemInfo could not read version data it is null, no
            // case matches and the fallback text below is used.
            switch (SystemInfo.PlatformID)
            {
                case PlatformID.Win32S:
                    systemVersion = "Microsoft Windows 3.1 ";
                    break;
                case PlatformID.Win32Windows:
                    // On the Win32Windows platform, versions above 4.0, such as 4.10, are labelled
                    // 98 and exactly 4.0 is labelled 95.
                    if (SystemInfo.Version.Major > 4 || (SystemInfo.Version.Major == 4 && SystemInfo.Version.Minor > 0))
                    {
                        systemVersion = "Microsoft Windows 98 ";
                    }
                    else
                    {
                        systemVersion = "Microsoft Windows 95 ";
                    }
                    break;
                // NT-family naming is keyed on major and minor version; combinations without a
                // branch, such as 6.2 or 10.0, leave the text empty and fall back to the
                // framework's version string.
                case PlatformID.Win32NT:
                    {
                        if (SystemInfo.Version.Major <= 4)
                        {
                            systemVersion = "Microsoft Windows NT ";
                        }
                        else if (SystemInfo.Version.Major == 5)
                        {
                            if (SystemInfo.Version.Minor == 0)
                            {
                                systemVersion = "Microsoft Windows 2000 ";
                            }
                            else if (SystemInfo.Version.Minor == 1)
                            {
                                systemVersion = "Microsoft Windows XP ";
                            }
                            else if (SystemInfo.Version.Minor == 2)
                            {
                                // Version 5.2 covers three products: the R2 server flag wins
                                // first, then a 64-bit workstation means XP x64, and anything else
                                // is Server 2003.
                                if (SystemInfo.IsServer2003R2)
                                {
                                    systemVersion = "Microsoft Windows Server 2003 R2 ";
                                }
                                else if (SystemInfo.ProductType == SystemInfo.NTProductType.Workstation && SystemInfo.Architecture == SystemInfo.ProcessorArchitecture.x64)
                                {
                                    // Architecture is null when the native value is not one of the
                                    // three known members, so the comparison fails and the Server
                                    // 2003 text is chosen.
                                    systemVersion = "Microsoft Windows XP Professional x64 Edition ";
                                }
                                else
                                {
                                    systemVersion = "Microsoft Windows Server 2003 ";
                                }
                            }
                        }
                        else if (SystemInfo.Version.Major == 6)
                        {
                            // For versions 6.0 and 6.1 the workstation product type selects the
                            // client name; any other or unknown product type selects the server
                            // name.
                            if (SystemInfo.Version.Minor == 0)
                            {
                                systemVersion = SystemInfo.ProductType == SystemInfo.NTProductType.Workstation
                                    ? "Microsoft Windows Vista "
                                    : "Microsoft Windows Server 2008 ";
                            }
                            else if (SystemInfo.Version.Minor == 1)
                            {
                                systemVersion = SystemInfo.ProductType == SystemInfo.NTProductType.Workstation
                                    ? "Microsoft Windows 7 "
                                    : "Microsoft Windows Server 2008 R2 ";
                            }
                        }
                        break;
                    }
            }

            // Version and build are appended only when a product name was chosen, so the fallback
            // string is never given them a second time.
            if (systemVersion.Length > 0)
            {
                var version = String.Format("Version {0}.{1} ", SystemInfo.Version.Major, SystemInfo.Version.Minor);
                // On the Win32Windows platform only the low 16 bits of the build are shown, for
                // example 0x040A08AE prints as 2222; NT builds are printed whole.
                var build = String.Format("Build {0}", (SystemInfo.PlatformID == PlatformID.Win32Windows) ? SystemInfo.Version.Build & 0xFFFF : SystemInfo.Version.Build);

                // The service pack text follows the build only when present, giving either
                // "Version 5.1 (Build 2600)" or "Version 5.1 (Build 2600) Service Pack 3".
                if (String.IsNullOrEmpty(SystemInfo.ServicePack))
                {
                    systemVersion += version + "(" + build + ")";
                }
                else
                {
                    systemVersion += version + "(" + build + ") " + SystemInfo.ServicePack;
                }
            }
            else
            {
                // Framework fallback for unknown platforms, unmatched versions or when the native
                // query failed.
                systemVersion = Environment.OSVersion.VersionString;
            }

            // A runtime version of 0.0 means the document version was not recognised, and the
            // ArcGIS suffix is then omitted.
            var arcGISVersion = GetArcGISVersion();
            if (arcGISVersion.Major > 0)
            {
                systemVersion += "; ESRI ArcGIS " + arcGISVersion.ToString(2);
            }
            return systemVersion;
        }

        /// <summary>
        /// Derives the ArcGIS runtime version from the document version that a fresh
        /// MemoryBlobStream reports, mapping each known value to a major.minor pair.
        /// </summary>
        private static Version GetArcGISVersion()
        {
            // A new COM object is created on every call, including each
            // GetSpatialReferenceAuthority call, so the version is never cached.
            IDocumentVersion document = new MemoryBlobStreamClass();
            switch (document.DocumentVersion)
            {
                case esriDocumentAccessVersion.esriDocumentAccessVersion83:
                    return new Version(8, 3);
                case esriDocumentAccessVersion.esriDocumentAccessVersion90:
                    return new Version(9, 0);
                case esriDocumentAccessVersion.esriDocumentAccessVersion92:
                    return new Version(9, 2);
                case esriDocumentAccessVersion.esriDocumentAccessVersion93:
                    return new Version(9, 3);
                case esriDocumentAccessVersion.esriDocumentAccessVersion100:
                    return new Version(10, 0);
                case esriDocumentAccessVersion.esriDocumentAccessVersion101:
                    return new Version(10, 1);
                // Document versions not listed here map to 0.0, which GetEnvironment treats as
                // unknown and GetSpatialReferenceAuthority writes as "0.0".
                default:
                    return new Version(0, 0);
            }
        }

        /// <summary>
        /// Fills the distribution format and, when measurable, the transfer size in megabytes from
        /// the item's workspace files.
        /// </summary>
        private static void UpdateDistributionInfo(object item, XmlUpdater xmlUpdater)
        {
            IMap map = item as IMap;
            if (map != null)
            {
                // Maps have no file to inspect, so a fixed "Map" format with an "unknown" version
                // is written; a map that is not also a dataset stops at the next check.
                xmlUpdater.AddOrReplaceValue("gmd:distributionInfo/gmd:MD_Distribution/gmd:distributionFormat/gmd:MD_Format/gmd:name/gco:CharacterString", "Map");
                xmlUpdater.AddOrReplaceValue("gmd:distributionInfo/gmd:MD_Distribution/gmd:distributionFormat/gmd:MD_Format/gmd:version/gco:CharacterString", "unknown");
            }

            // TIN layers are resolved to their dataset so their files can be measured like any
            // other dataset.
            IDataset dataset = item as IDataset;
            if (dataset == null)
            {
                ITinLayer tinLayer = item as ITinLayer;
                if (tinLayer != null) dataset = tinLayer.Dataset as IDataset;
            }
            // Items that are neither datasets nor TIN layers, such as plain maps, get no file
            // information.
            if (dataset == null) return;

            DatasetFileInfo fileInfo;
            // Each workspace type has its own measuring class; other workspace types produce no
            // distribution info.
            switch (dataset.Workspace.Type)
            {
                case esriWorkspaceType.esriFileSystemWorkspace:
                    fileInfo = new FileSystemWorkspaceDatasetFileInfo();
                    break;
                case esriWorkspaceType.esriLocalDatabaseWorkspace:
                    fileInfo = new LocalDatabaseWorkspaceDatasetFileInfo();
                    break;
                case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                    fileInfo = new RemoteDatabaseWorkspaceDatasetFileInfo();
                    break;
                default:
                    fileInfo = null;
                    break;
            }
            // Reached only for workspace types without a measuring class.
            if (fileInfo == null) return;

            // Process may leave FormatName null, which AddOrReplaceValue writes as an empty
            // string, and Size at zero, which skips the transfer size.
            fileInfo.Process(dataset);
            xmlUpdater.AddOrReplaceValue("gmd:distributionInfo/gmd:MD_Distribution/gmd:distributionFormat/gmd:MD_Format/gmd:name/gco:CharacterString", fileInfo.FormatName);
            xmlUpdater.AddOrReplaceValue("gmd:distributionInfo/gmd:MD_Distribution/gmd:distributionFormat/gmd:MD_Format/gmd:version/gco:CharacterString", "unknown");
            // Size is already in megabytes and is rounded to three decimals, for example 5,000,000
            // bytes gives 4.768372 MB and is written as "4.768".
            if (fileInfo.Size > 0)
            {
                xmlUpdater.AddOrReplaceValue("gmd:distributionInfo/gmd:MD_Distribution/gmd:transferOptions/gmd:MD_DigitalTransferOptions/gmd:transferSize/gco:Real", Math.Round(fileInfo.Size, 3).ToString(NumberFormatInfo.InvariantInfo));
            }
        }

        /// <summary>
        /// Dispatches by layer kind in a fixed order: raster layers get grid details, valid feature
        /// layers and valid TIN layers get vector details, and any other item is ignored.
        /// </summary>
        private static void UpdateSpatialRepresentationInfo(object item, XmlUpdater xmlUpdater)
        {
            // Raster layers are checked first, so an item that also matched a later type still
            // gets grid information only.
            if (item is IRasterLayer)
            {
                UpdateGridSpatialRepresentation(item as IRasterLayer, xmlUpdater);
                return;
            }

            // An invalid feature layer has a broken data source, so its feature class is not
            // consulted.
            IFeatureLayer featureLayer = item as IFeatureLayer;
            if (featureLayer != null && featureLayer.Valid)
            {
                UpdateVectorSpatialRepresentation(featureLayer.FeatureClass as IDataset, xmlUpdater);
                return;
            }

            // For a TIN the dataset is not a feature class, so only the topology level gets
            // written.
            ITinLayer tinLayer = item as ITinLayer;
            if (tinLayer != null && tinLayer.Valid)
            {
                UpdateVectorSpatialRepresentation(tinLayer.Dataset as IDataset, xmlUpdater);
            }
        }

        /// <summary>
        /// Describes a raster layer as a two-dimensional grid of columns and rows with cell area
        /// geometry.
        /// </summary>
        private static void UpdateGridSpatialRepresentation(IRasterLayer rasterLayer, XmlUpdater xmlUpdater)
        {
            if (rasterLayer == null) return;

            int numberOfDimensions = 2;
            // Dimensions are written under fixed positions [1] and [2], which select existing axis
            // entries by position or create new ones at the end.
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:numberOfDimensions/gco:Integer", numberOfDimensions.ToString(NumberFormatInfo.InvariantInfo));

            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:axisDimensionProperties[1]/gmd:MD_Dimension/gmd:dimensionName/gmd:MD_DimensionNameTypeCode", MD_DimensionNameTypeCode.Codes.column.ToString());
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:axisDimensionProperties[1]/gmd:MD_Dimension/gmd:dimensionSize/gco:Integer", rasterLayer.ColumnCount.ToString(NumberFormatInfo.InvariantInfo));
            // Column resolution is the area-of-interest width divided by the column count, for
            // example 1000 map units over 400 columns gives 2.5; a zero count makes the double
            // division non-finite, and that value is written as its invariant text.
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:axisDimensionProperties[1]/gmd:MD_Dimension/gmd:resolution/gco:Measure", (rasterLayer.AreaOfInterest.Width / rasterLayer.ColumnCount).ToString(NumberFormatInfo.InvariantInfo));

            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:axisDimensionProperties[2]/gmd:MD_Dimension/gmd:dimensionName/gmd:MD_DimensionNameTypeCode", MD_DimensionNameTypeCode.Codes.row.ToString());
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:axisDimensionProperties[2]/gmd:MD_Dimension/gmd:dimensionSize/gco:Integer", rasterLayer.RowCount.ToString(NumberFormatInfo.InvariantInfo));
            // Row resolution uses height over row count in the same way as the column axis.
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:axisDimensionProperties[2]/gmd:MD_Dimension/gmd:resolution/gco:Measure", (rasterLayer.AreaOfInterest.Height / rasterLayer.RowCount).ToString(NumberFormatInfo.InvariantInfo));

            // Cell geometry is always area and the transformation parameter flag is always true
            // for rasters.
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:cellGeometry/gmd:MD_CellGeometryCode", MD_CellGeometryCode.Codes.area.ToString());
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_GridSpatialRepresentation/gmd:transformationParameterAvailability/gco:Boolean", new NapBoolean(true).ToString());
        }

        /// <summary>
        /// Writes the geometric object type and count for feature classes and a topology level for
        /// any dataset.
        /// </summary>
        private static void UpdateVectorSpatialRepresentation(IDataset dataset, XmlUpdater xmlUpdater)
        {
            if (dataset == null) return;

            IFeatureClass featureClass = dataset as IFeatureClass;
            if (featureClass != null)
            {
                esriGeometryType shapeType = featureClass.ShapeType;
                esriFeatureType featureType = featureClass.FeatureType;
                // Stays null when no branch matches, in which case the existing geometric object
                // type is left unchanged.
                string geometricObjectType = null;
                // Branches are tested in order, so a class whose shape type matches an earlier
                // test never reaches the annotation or dimension feature-type tests.
                if (shapeType == esriGeometryType.esriGeometryMultipoint)
                {
                    geometricObjectType = MD_GeometricObjectTypeCode.Codes.complex.ToString();
                }
                else if (shapeType == esriGeometryType.esriGeometryPolygon || shapeType == esriGeometryType.esriGeometryPolyline)
                {
                    geometricObjectType = MD_GeometricObjectTypeCode.Codes.composite.ToString();
                }
                else if (shapeType == esriGeometryType.esriGeometryLine || featureType == esriFeatureType.esriFTDimension)
                {
                    geometricObjectType = MD_GeometricObjectTypeCode.Codes.curve.ToString();
                }
                else if (shapeType == esriGeometryType.esriGeometryPoint || featureType == esriFeatureType.esriFTAnnotation || featureType == esriFeatureType.esriFTCoverageAnnotation)
                {
                    geometricObjectType = MD_GeometricObjectTypeCode.Codes.point.ToString();
                }
                else if (shapeType == esriGeometryType.esriGeometryMultiPatch)
                {
                    geometricObjectType = MD_GeometricObjectTypeCode.Codes.surface.ToString();
                }

                if (!String.IsNullOrEmpty(geometricObjectType))
                {
                    xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_VectorSpatialRepresentation/gmd:geometricObjects/gmd:MD_GeometricObjects/gmd:geometricObjectType/gmd:MD_GeometricObjectTypeCode", geometricObjectType);
                }

                // A null filter counts every feature in the class; the count is printed with the
                // current culture, which for an integer only matters if the culture's negative
                // sign is unusual.
                int featureCount = featureClass.FeatureCount(null);
                xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_VectorSpatialRepresentation/gmd:geometricObjects/gmd:MD_GeometricObjects/gmd:geometricObjectCount", featureCount.ToString());
            }

            // Geometry-only is the default for plain feature classes outside any topology or
            // network.
            MD_TopologyLevelCode.Codes topologyLevel = MD_TopologyLevelCode.Codes.geometryOnly;
            bool isInTopology = dataset is ITopologyClass && ((ITopologyClass)dataset).IsInTopology;
            // Networks take precedence over topology membership, and TINs and terrains are only
            // reached when neither of the earlier branches applies.
            if (dataset.Type == esriDatasetType.esriDTGeometricNetwork || dataset.Type == esriDatasetType.esriDTNetworkDataset)
            {
                topologyLevel = MD_TopologyLevelCode.Codes.planarGraph;
            }
            else if (isInTopology || dataset.Type == esriDatasetType.esriDTCadastralFabric)
            {
                topologyLevel = MD_TopologyLevelCode.Codes.fullPlanarGraph;
            }
            else if (dataset.Type == esriDatasetType.esriDTTin || dataset.Type == esriDatasetType.esriDTTerrain)
            {
                topologyLevel = MD_TopologyLevelCode.Codes.surfaceGraph;
            }
            xmlUpdater.AddOrReplaceValue("gmd:spatialRepresentationInfo/gmd:MD_VectorSpatialRepresentation/gmd:topologyLevel/gmd:MD_TopologyLevelCode", topologyLevel.ToString());
        }

        private static void UpdateReferenceSystemInfo(object item, XmlUpdater xmlUpdater)
        {
            // Reference systems are written only for feature, raster and TIN layers; maps, tables
            // and bare datasets are skipped.
            if (!(item is IFeatureLayer) && !(item is IRasterLayer) && !(item is ITinLayer)) return;

            // The layer is used as a geodataset only when it also exposes IGeoDataset.
            IGeoDataset geoDataset = item as IGeoDataset;
            if (geoDataset != null)
            {
                UpdateSpatialReference(geoDataset.SpatialReference, xmlUpdater);
            }
        }

        /// <summary>
        /// Writes the horizontal reference system into referenceSystemInfo[1] and, when present,
        /// the vertical one into referenceSystemInfo[2], each with name, alternate titles and an
        /// ESRI code.
        /// </summary>
        private static void UpdateSpatialReference(ISpatialReference spatialReference, XmlUpdater xmlUpdater)
        {
            if (spatialReference == null) return;

            // The coordinate system name goes into the authority citation title.
            xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:title/gco:CharacterString", spatialReference.Name);
            // Alias is kept in alternateTitle[2] and abbreviation in alternateTitle[1]; an empty
            // value removes the first matching stale title anywhere in the document instead of
            // writing a blank.
            if (String.IsNullOrEmpty(spatialReference.Alias))
            {
                xmlUpdater.RemoveProperty("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[2]");
            }
            else
            {
                xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[2]/gco:CharacterString", spatialReference.Alias);
            }
            // Abbreviation is handled the same way as the alias but in the first alternate title
            // slot.
            if (String.IsNullOrEmpty(spatialReference.Abbreviation))
            {
                xmlUpdater.RemoveProperty("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[1]");
            }
            else
            {
                xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[1]/gco:CharacterString", spatialReference.Abbreviation);
            }

            // The same three variables are reused for the vertical system below, so each write
            // uses the values from the latest GetSpatialReferenceAuthority call.
            string code, codeSpace, version;
            GetSpatialReferenceAuthority(spatialReference, out code, out codeSpace, out version);
            xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:code/gco:CharacterString", code);
            xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:codeSpace/gco:CharacterString", codeSpace);
            xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[1]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:version/gco:CharacterString", version);

            // Only spatial references exposing ISpatialReference3 can carry a vertical coordinate
            // system.
            if (spatialReference is ISpatialReference3)
            {
                IVerticalCoordinateSystem verticalCoordinateSystem = ((ISpatialReference3)spatialReference).VerticalCoordinateSystem;
                if (verticalCoordinateSystem != null)
                {
                    // The vertical system follows the same layout as the horizontal one but under
                    // the second referenceSystemInfo.
                    xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:title/gco:CharacterString", verticalCoordinateSystem.Name);
                    if (String.IsNullOrEmpty(verticalCoordinateSystem.Alias))
                    {
                        xmlUpdater.RemoveProperty("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[2]");
                    }
                    else
                    {
                        xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[2]/gco:CharacterString", verticalCoordinateSystem.Alias);
                    }
                    if (String.IsNullOrEmpty(verticalCoordinateSystem.Abbreviation))
                    {
                        xmlUpdater.RemoveProperty("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[1]");
                    }
                    else
                    {
                        xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:authority/gmd:CI_Citation/gmd:alternateTitle[1]/gco:CharacterString", verticalCoordinateSystem.Abbreviation);
                    }

                    // ISpatialReferenceInfo is shared by horizontal and vertical systems, so one
                    // helper fills the code for both.
                    GetSpatialReferenceAuthority(verticalCoordinateSystem, out code, out codeSpace, out version);
                    xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:code/gco:CharacterString", code);
                    xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:codeSpace/gco:CharacterString", codeSpace);
                    xmlUpdater.AddOrReplaceValue("gmd:referenceSystemInfo[2]/gmd:MD_ReferenceSystem/gmd:referenceSystemIdentifier/gmd:RS_Identifier/gmd:version/gco:CharacterString", version);
                }
            }
        }

        /// <summary>
        /// Returns the numeric factory code, the fixed "ESRI" code space and the runtime version as
        /// text.
        /// </summary>
        private static void GetSpatialReferenceAuthority(ISpatialReferenceInfo spatialReferenceInfo, out string code, out string codeSpace, out string version)
        {
            // Custom systems without a registered factory code produce whatever FactoryCode
            // reports, printed with invariant digits.
            code = spatialReferenceInfo.FactoryCode.ToString(NumberFormatInfo.InvariantInfo);
            codeSpace = "ESRI";
            // The version is the ArcGIS runtime as major.minor, for example "10.1", or "0.0" when
            // the runtime is not recognised.
            version = GetArcGISVersion().ToString(2);
        }

        /// <summary>
        /// Static helper that reads operating system version, product type and processor
        /// architecture through Win32 calls; it cannot be instantiated.
        /// </summary>
        private class SystemInfo
        {
            public enum NTProductType : byte
            {
                Workstation = 0x1,
                DomainController = 0x2,
                Server = 0x3,
            }

            public enum ProcessorArchitecture : ushort
            {
                x86 = 0,
                x64 = 6,
                IA64 = 9, //Intel Itanium Processor Family
            }

            /// <summary>
            /// GetSystemMetrics index whose non-zero result marks the R2 server edition.
            /// </summary>
            private const int SM_SERVERR2 = 89;
            /// <summary>
            /// Filled once by the static constructor and left null when the native query fails,
            /// which makes ProductType, PlatformID and ServicePack return null.
            /// </summary>
            private static readonly OSVERSIONINFOEX _versionInfo;
            private static readonly Version _version;

            /// <summary>
            /// Runs once before first use; any failure is swallowed so SystemInfo never throws from
            /// initialisation and callers see null properties instead.
            /// </summary>
            static SystemInfo()
            {
                try
                {
                    var osVersion = new OSVERSIONINFOEX();
                    if (!GetVersionEx(osVersion))
                    {
                        // Retries with the smaller OSVERSIONINFO size so systems that reject the
                        // extended layout can still fill the basic fields of the same object.
                        osVersion.OSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
                        if (!GetVersionEx(osVersion))
                        {
                            // Thrown only when both sizes are rejected, and then caught below,
                            // leaving the static fields unset.
                            throw new InvalidOperationException("Can't obtain operating system version info");
                        }
                    }
                    _versionInfo = osVersion;
                    // The revision packs the service pack numbers as major in the high 16 bits and
                    // minor in the low, for example Service Pack 3.0 gives 3 << 16 = 196608.
                    _version = new Version(_versionInfo.MajorVersion, _versionInfo.MinorVersion, _versionInfo.BuildNumber, (_versionInfo.ServicePackMajor << 16) | _versionInfo.ServicePackMinor);
                }
                catch (Exception)
                {
                }
            }

            private SystemInfo()
            {
            }
            
            /// <summary>
            /// Get a value indicating whether the current instance is the server version of the Windows 2003.
            /// </summary>
            public static bool IsServer2003R2
            {
                // All three conditions beyond the platform check must hold: NT platform, version
                // 5.2 and the server R2 metric set.
                get
                {
                    var platformID = PlatformID;
                    // HasValue is checked after the equality test; the equality already fails for
                    // null, so the order does not change the result.
                    return platformID == System.PlatformID.Win32NT && platformID.HasValue && Version.Major == 5 && Version.Minor == 2 && GetSystemMetrics(SM_SERVERR2) != 0;
                }
            }

            [DllImport("kernel32.dll")]
            private static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);
            [DllImport("kernel32.dll")]
            private static extern void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo);

            /// <summary>
            /// Gets the processor architecture.
            /// </summary>
            public static ProcessorArchitecture? Architecture
            {
                // Reads the processor architecture of the system, mapping unknown codes to null.
                get
                {
                    SYSTEM_INFO systemInfo = new SYSTEM_INFO();

                    // From version 5.1 onward the native call is used, so a 32-bit process on
                    // 64-bit Windows still reports x64; earlier systems only offer GetSystemInfo.
                    if (Version.Major > 5 || (Version.Major == 5 && Version.Minor >= 1))
                    {
                        GetNativeSystemInfo(ref systemInfo);
                    }
                    else
                    {
                        GetSystemInfo(ref systemInfo);
                    }

                    // Only codes defined in ProcessorArchitecture (0, 6, 9) are returned; anything
                    // else becomes null.
                    if (Enum.IsDefined(typeof(ProcessorArchitecture), systemInfo.wProcessorArchitecture))
                    {
                        return (ProcessorArchitecture)systemInfo.wProcessorArchitecture;
                    }

                    return null;
                }
            }

            /// <summary>
            /// Get the product type of the operating system: server or workstation.
            /// </summary>
            public static NTProductType? ProductType
            {
                // The native byte 1, 2 or 3 maps to workstation, domain controller or server;
                // other values and a failed query give null.
                get
                {
                    if (_versionInfo != null && Enum.IsDefined(typeof(NTProductType), _versionInfo.ProductType)) return (NTProductType)_versionInfo.ProductType;
                    return null;
                }
            }

            /// <summary>
            /// Gets a value identifying the operating system platform.
            /// </summary>
            public static PlatformID? PlatformID
            {
                // The native platform number is cast to the framework PlatformID, for example 2
                // becomes Win32NT; undefined numbers and a failed query give null.
                get
                {
                    if (_versionInfo != null && Enum.IsDefined(typeof(PlatformID), _versionInfo.PlatformId)) return (PlatformID)_versionInfo.PlatformId;
                    return null;
                }
            }

            /// <summary>
            /// Gets an object that identifies the operating system, including version number and platform identifier.
            /// </summary>
            public static Version Version { get { return _version; } }

            /// <summary>
            /// Gets a string containing the most recent service pack installed on the operating system.
            /// </summary>
            public static string ServicePack
            {
                // Returns the native service pack text, which is empty when none is installed and
                // null when the query failed.
                get
                {
                    if (_versionInfo == null) return null;
                    return _versionInfo.CSDVersion;
                }
            }
            #region --- OSVERSIONINFO --

            /// <summary>
            /// Contains operating system version information. The information includes major and minor version numbers, a build number, a platform identifier, 
            /// and information about product suites and the latest Service Pack installed on the system.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            private class OSVERSIONINFO
            {
                // The size of this data structure, in bytes. Set this member to sizeof(OSVERSIONINFOEX) before calling the GetVersionEx function.
                internal int OSVersionInfoSize;

                // The major version number of the operating system. For more information, see Remarks.
                internal int MajorVersion;

                // The minor version number of the operating system. For more information, see Remarks.
                internal int MinorVersion;

                // The build number of the operating system.
                internal int BuildNumber;

                // The operating system platform. This member can be VER_PLATFORM_WIN32_NT.
                internal int PlatformId;

                // A null-terminated string, such as "Service Pack 3", that indicates the latest Service Pack installed on the system. 
                // If no Service Pack has been installed, the string is empty.
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
                internal string CSDVersion;

                /// <summary>
                /// The size field tells the native call which layout it received, so it must equal
                /// the marshalled size of this class.
                /// </summary>
                internal OSVERSIONINFO()
                {
                    OSVersionInfoSize = Marshal.SizeOf(this);
                }
            }


            /// <summary>
            /// Extended version record that the native call fills in place; declared as a class so
            /// it is passed by reference and written back through the [In, Out] parameter.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            private class OSVERSIONINFOEX
            {
                // The size of this data structure, in bytes. Set this member to sizeof(OSVERSIONINFOEX) before calling the GetVersionEx function.
                internal int OSVersionInfoSize;

                // The major version number of the operating system. For more information, see Remarks.
                internal int MajorVersion;

                // The minor version number of the operating system. For more information, see Remarks.
                internal int MinorVersion;

                // The build number of the operating system.
                internal int BuildNumber;

                // The operating system platform. This member can be VER_PLATFORM_WIN32_NT.
                internal int PlatformId;

                // A null-terminated string, such as "Service Pack 3", that indicates the latest Service Pack installed on the system. 
                // If no Service Pack has been installed, the string is empty.
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
                internal string CSDVersion;

                // The major version number of the latest Service Pack installed on the system. 
                // For example, for Service Pack 3, the major version number is 3. If no Service Pack has been installed, the value is zero.
                internal ushort ServicePackMajor;

                // The minor version number of the latest Service Pack installed on the system. 
                // For example, for Service Pack 3, the minor version number is 0.
                internal ushort ServicePackMinor;

                // A bit mask that identifies the product suites available on the system. This member can be a combination of the following values.
                // 
                // Windows 2000: This member is not supported.
                internal short SuiteMask;

                // Any additional information about the system. This member can be one of the following values.
                internal byte ProductType;

                // Reserved for future use.
                internal byte Reserved;

                /// <summary>
                /// Presets the size to the extended layout, which the static constructor overrides
                /// only when retrying with the basic layout.
                /// </summary>
                public OSVERSIONINFOEX()
                {
                    OSVersionInfoSize = Marshal.SizeOf(this);
                }
            }
            #endregion

            #region --- SYSTEM_INFO ---

            /// <summary>
            /// Sequential layout that the native system-info calls fill; only
            /// wProcessorArchitecture is read.
            /// </summary>
            private struct SYSTEM_INFO
            {
                public ushort wProcessorArchitecture;
                public ushort wReserved;
                public uint dwPageSize;
                public IntPtr lpMinimumApplicationAddress;
                public IntPtr lpMaximumApplicationAddress;
                public UIntPtr dwActiveProcessorMask;
                public uint dwNumberOfProcessors;
                public uint dwProcessorType;
                public uint dwAllocationGranularity;
                public ushort wProcessorLevel;
                public ushort wProcessorRevision;
            }
            #endregion

            #region --- Native methods ---

            /// <summary>
            /// Returns false when the size field does not match a layout the system accepts, which
            /// triggers the retry in the static constructor.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
            private static extern bool GetVersionEx([In, Out] OSVERSIONINFOEX ver);

            /// <summary>
            /// Returns a system metric value selected by index; SM_SERVERR2 is the only index used.
            /// </summary>
            [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
            private static extern int GetSystemMetrics(int nIndex);
            #endregion
        }


        /// <summary>
        /// Base for per-workspace measurement: Process fills Location, FormatName and Size, and the
        /// caller reads them afterwards; unset properties stay null or zero.
        /// </summary>
        private abstract class DatasetFileInfo
        {
            public double Size { get; protected set; }
            public string Location { get; protected set; }
            public string FormatName { get; protected set; }

            /// <summary>
            /// Resolves a COM ProgID to its class id; an unregistered ProgID gives a null type
            /// whose GUID access throws, which is caught and turned into Guid.Empty.
            /// </summary>
            protected static Guid GetTypeGuid(string progId)
            {
                try
                {
                    // Because a real factory class id never equals Guid.Empty, a factory whose
                    // ProgID is unregistered simply never matches its branch in Process.
                    return Type.GetTypeFromProgID(progId).GUID;
                }
                catch
                {
                    return Guid.Empty;
                }
            }

            /// <summary>
            /// Each subclass first checks that the dataset belongs to its workspace type and throws
            /// ArgumentException otherwise.
            /// </summary>
            public abstract void Process(IDataset dataset);

            /// <summary>
            /// Prefers the native type description from the dataset's full name and falls back to
            /// the dataset category when that is missing or empty.
            /// </summary>
            protected virtual string RetrieveFormatName(IDataset dataset)
            {
                string formatName = null;
                var nativeTypeInfo = dataset.FullName as INativeTypeInfo;
                if (nativeTypeInfo != null && nativeTypeInfo.NativeType != null)
                {
                    formatName = nativeTypeInfo.NativeType.Description;
                }

                if (String.IsNullOrEmpty(formatName))
                {
                    formatName = dataset.Category;
                }

                return formatName;
            }

            /// <summary>
            /// Converts bytes to megabytes with 2^20 = 1048576, for example 2,097,152 bytes gives
            /// 2.0.
            /// </summary>
            protected static double ToMegabytes(long size)
            {
                return size / 1048576d;
            }
        }

        /// <summary>
        /// Remote databases have no local files, so only the format name is recorded and Size stays
        /// zero.
        /// </summary>
        private class RemoteDatabaseWorkspaceDatasetFileInfo : DatasetFileInfo
        {
            internal static readonly Guid AMSWorkspaceFactoryGuid;
            internal static readonly Guid IMSWorkspaceFactoryGuid;
            internal static readonly Guid OLEDBWorkspaceFactoryGuid;
            internal static readonly Guid SdeWorkspaceFactoryGuid;

            /// <summary>
            /// Class ids are resolved once per type, the first time this class is used.
            /// </summary>
            static RemoteDatabaseWorkspaceDatasetFileInfo()
            {
                AMSWorkspaceFactoryGuid = GetTypeGuid("esriTrackingAnalyst.AMSWorkspaceFactory");
                IMSWorkspaceFactoryGuid = GetTypeGuid("esriGISClient.IMSWorkspaceFactory");
                OLEDBWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesOleDB.OLEDBWorkspaceFactory");
                SdeWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesGDB.SdeWorkspaceFactory");
            }

            public override void Process(IDataset dataset)
            {
                // Guards against being given a dataset from another workspace type.
                if (dataset.Workspace.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace) throw new ArgumentException("The dataset is not contained in remote database", "dataset");

                FormatName = RetrieveFormatName(dataset);
            }
        }

        /// <summary>
        /// Measures personal and file geodatabases, choosing file or folder sizing by the workspace
        /// factory's class id.
        /// </summary>
        private class LocalDatabaseWorkspaceDatasetFileInfo : DatasetFileInfo
        {
            internal static readonly Guid AccessWorkspaceFactoryGuid;
            internal static readonly Guid FileGDBScratchWorkspaceFactoryGuid;
            internal static readonly Guid FileGDBWorkspaceFactoryGuid;
            internal static readonly Guid ScratchWorkspaceFactoryGuid;

            static LocalDatabaseWorkspaceDatasetFileInfo()
            {
                AccessWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesGDB.AccessWorkspaceFactory");
                FileGDBScratchWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesGDB.FileGDBScratchWorkspaceFactory");
                FileGDBWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesGDB.FileGDBWorkspaceFactory");
                ScratchWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesGDB.ScratchWorkspaceFactory");
            }

            public override void Process(IDataset dataset)
            {
                if (dataset.Workspace.Type != esriWorkspaceType.esriLocalDatabaseWorkspace) throw new ArgumentException("The dataset is not contained in local database", "dataset");

                // The factory's class id arrives as a UID whose value text is parsed into a Guid
                // for comparison with the resolved ids.
                Guid classId = new Guid(dataset.Workspace.WorkspaceFactory.GetClassID().Value.ToString());

                // Access and scratch workspaces are single files, so their size is the length of
                // the workspace path itself.
                if (classId.Equals(AccessWorkspaceFactoryGuid) || classId.Equals(ScratchWorkspaceFactoryGuid))
                {
                    if (File.Exists(dataset.Workspace.PathName))
                    {
                        Location = dataset.Workspace.PathName;
                        Size = ToMegabytes(new FileInfo(dataset.Workspace.PathName).Length);
                        FormatName = RetrieveFormatName(dataset);
                    }
                }
                else if (classId.Equals(FileGDBScratchWorkspaceFactoryGuid) || classId.Equals(FileGDBWorkspaceFactoryGuid))
                {
                    // File geodatabases are folders, so every file beneath them, in all
                    // subfolders, is summed.
                    if (Directory.Exists(dataset.Workspace.PathName))
                    {
                        Location = dataset.Workspace.PathName;
                        FormatName = RetrieveFormatName(dataset);

                        long totalLength = 0;
                        // Searching all subfolders means nested content counts towards the total.
                        foreach (var filePath in Directory.GetFiles(dataset.Workspace.PathName, "*.*", SearchOption.AllDirectories))
                        {
                            // Hidden, system and temporary files are left out of the total, so
                            // lock and scratch files do not inflate the size.
                            if ((File.GetAttributes(filePath) & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) == 0)
                            {
                                totalLength += new FileInfo(filePath).Length;
                            }
                        }
                        Size = ToMegabytes(totalLength);
                    }
                }
            }
        }

        /// <summary>
        /// Measures file-based formats by inspecting the files that make up each dataset,
        /// dispatching on the workspace factory class id.
        /// </summary>
        private class FileSystemWorkspaceDatasetFileInfo : DatasetFileInfo
        {
            internal static readonly Guid ArcInfoWorkspaceFactoryGuid;
            internal static readonly Guid CadWorkspaceFactoryGuid;
            internal static readonly Guid PCCoverageWorkspaceFactoryGuid;
            internal static readonly Guid SDCWorkspaceFactoryGuid;
            internal static readonly Guid ShapefileWorkspaceFactoryGuid;
            internal static readonly Guid TinWorkspaceFactoryGuid;
            internal static readonly Guid VpfWorkspaceFactoryGuid;
            internal static readonly Guid NetCDFWorkspaceFactoryGuid;
            internal static readonly Guid ExcelWorkspaceFactoryGuid;
            internal static readonly Guid TextFileWorkspaceFactoryGuid;
            internal static readonly Guid RasterWorkspaceFactoryGuid;

            /// <summary>
            /// Resolves every file-based factory class id once per type.
            /// </summary>
            static FileSystemWorkspaceDatasetFileInfo()
            {
                ArcInfoWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesFile.ArcInfoWorkspaceFactory");
                CadWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesFile.CadWorkspaceFactory");
                PCCoverageWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesFile.PCCoverageWorkspaceFactory");
                SDCWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesFile.SDCWorkspaceFactory");
                ShapefileWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesFile.ShapefileWorkspaceFactory");
                TinWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesFile.TinWorkspaceFactory");
                VpfWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesFile.VpfWorkspaceFactory");
                NetCDFWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesNetCDF.NetCDFWorkspaceFactory");
                ExcelWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesOleDB.ExcelWorkspaceFactory");
                TextFileWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesOleDB.TextFileWorkspaceFactory");
                RasterWorkspaceFactoryGuid = GetTypeGuid("esriDataSourcesRaster.RasterWorkspaceFactory");
            }

            /// <summary>
            /// Unrecognised factories fall through with nothing set, as do the factories that
            /// return early.
            /// </summary>
            public override void Process(IDataset dataset)
            {
                if (dataset.Workspace.Type != esriWorkspaceType.esriFileSystemWorkspace) throw new ArgumentException("The dataset is not contained in file system workspace", "dataset");

                // Same class id parsing as in the local database case.
                Guid classId = new Guid(dataset.Workspace.WorkspaceFactory.GetClassID().Value.ToString());

                // ArcInfo, PC coverage, VPF and text file workspaces are recognised but left
                // unmeasured, so they get no location, format or size.
                if (classId.Equals(ArcInfoWorkspaceFactoryGuid))
                {
                    return;
                }
                if (classId.Equals(CadWorkspaceFactoryGuid))
                {
                    RetrieveCadFileInfo(dataset);
                }
                else if (classId.Equals(PCCoverageWorkspaceFactoryGuid))
                {
                    return;
                }
                else if (classId.Equals(SDCWorkspaceFactoryGuid))
                {
                    RetrieveSDCFileInfo(dataset);
                }
                else if (classId.Equals(ShapefileWorkspaceFactoryGuid))
                {
                    RetrieveShapefileInfo(dataset);
                }
                else if (classId.Equals(TinWorkspaceFactoryGuid))
                {
                    RetrieveTinFileInfo(dataset);
                }
                else if (classId.Equals(VpfWorkspaceFactoryGuid))
                {
                    return;
                }
                else if (classId.Equals(NetCDFWorkspaceFactoryGuid))
                {
                    RetrieveNetCDFFileInfo(dataset);
                }
                else if (classId.Equals(ExcelWorkspaceFactoryGuid))
                {
                    RetrieveExcelFileInfo(dataset);
                }
                else if (classId.Equals(TextFileWorkspaceFactoryGuid))
                {
                    return;
                }
                else if (classId.Equals(RasterWorkspaceFactoryGuid))
                {
                    RetrieveRasterFileInfo(dataset);
                }
            }

            /// <summary>
            /// NetCDF datasets take their location from the workspace folder plus dataset name and
            /// their size from the name object when available.
            /// </summary>
            private void RetrieveNetCDFFileInfo(IDataset dataset)
            {
                if (dataset.Workspace.IsDirectory() && dataset.Workspace.Exists())
                {
                    Location = Path.Combine(dataset.Workspace.PathName, dataset.Name);
                    FormatName = RetrieveFormatName(dataset);
                    // Without IDatasetNameFileSize the size stays zero and no transfer size is
                    // written.
                    var nameFileSize = dataset.FullName as IDatasetNameFileSize;
                    if (nameFileSize != null)
                    {
                        // Size64 is converted through Convert.ToInt64 before the megabyte
                        // division.
                        Size = ToMegabytes(Convert.ToInt64(nameFileSize.Size64));
                    }
                }
            }

            /// <summary>
            /// CAD data is measured through the drawing file behind the feature dataset that
            /// contains the feature class.
            /// </summary>
            private void RetrieveCadFileInfo(IDataset dataset)
            {
                if (dataset.Workspace.IsDirectory() && dataset.Workspace.Exists())
                {
                    IFeatureClass featureClass;
                    var featureLayer = dataset as IFeatureLayer;
                    if (featureLayer != null && featureLayer.Valid)
                    {
                        featureClass = featureLayer.FeatureClass;
                    }
                    else
                    {
                        featureClass = dataset as IFeatureClass;
                    }
                    // A feature class outside any feature dataset has no drawing file to locate,
                    // so nothing is set.
                    if (featureClass != null && featureClass.FeatureDataset != null)
                    {
                        // The drawing file is assumed to sit in the workspace folder under the
                        // feature dataset's browse name; it is measured only if that file exists.
                        var filePath = Path.Combine(dataset.Workspace.PathName, featureClass.FeatureDataset.BrowseName);
                        if (File.Exists(filePath))
                        {
                            FormatName = RetrieveFormatName(featureClass.FeatureDataset);
                            Location = filePath;
                            Size = ToMegabytes(new FileInfo(Location).Length);
                        }
                    }
                }
            }

            /// <summary>
            /// TIN datasets are folders named after the dataset; only the .adf files directly
            /// inside the folder are summed.
            /// </summary>
            private void RetrieveTinFileInfo(IDataset dataset)
            {
                if (dataset.Workspace.IsDirectory() && dataset.Workspace.Exists())
                {
                    var folder = Path.Combine(dataset.Workspace.PathName, dataset.Name);
                    if (Directory.Exists(folder))
                    {
                        Location = folder;
                        FormatName = RetrieveFormatName(dataset);

                        long totalLength = 0;
                        // The search is not recursive, so files in subfolders are not counted.
                        foreach (var filePath in Directory.GetFiles(folder, "*.adf"))
                        {
                            if (File.Exists(filePath))
                            {
                                totalLength += new FileInfo(filePath).Length;
                            }
                        }
                        Size = ToMegabytes(totalLength);
                    }
                }
            }

            /// <summary>
            /// Raster size comes from the name object when it exposes IDatasetNameFileSize,
            /// otherwise from the file at workspace folder plus dataset name.
            /// </summary>
            private void RetrieveRasterFileInfo(IDataset dataset)
            {
                if (dataset.Workspace.IsDirectory() && dataset.Workspace.Exists())
                {
                    Location = Path.Combine(dataset.Workspace.PathName, dataset.Name);
                    FormatName = RetrieveFormatName(dataset);
                    // The size interface is tried first because a raster's file name may not match
                    // the dataset name exactly.
                    var nameFileSize = dataset.FullName as IDatasetNameFileSize;
                    if (nameFileSize != null)
                    {
                        Size = ToMegabytes(Convert.ToInt64(nameFileSize.Size64));
                    }
                    else
                    {
                        // Rasters stored as folders rather than single files fail this check and
                        // keep a zero size.
                        if (File.Exists(Location))
                        {
                            Size = ToMegabytes(new FileInfo(Location).Length);
                        }
                    }
                }
            }

            /// <summary>
            /// Excel workbooks are found by trying each extension in order; the first existing file
            /// wins and the loop stops.
            /// </summary>
            private void RetrieveExcelFileInfo(IDataset dataset)
            {
                // .xls is checked before .xlsx, so a legacy workbook of the same name takes
                // precedence.
                string[] extensions = { ".xls", ".xlsx" };
                foreach (var extension in extensions)
                {
                    var filePath = Path.Combine(dataset.Workspace.PathName, dataset.Name + extension);
                    if (File.Exists(filePath))
                    {
                        Location = filePath;
                        Size = ToMegabytes(new FileInfo(filePath).Length);
                        FormatName = RetrieveFormatName(dataset);
                        break;
                    }
                }
            }

            /// <summary>
            /// SDC data needs the main .sdc file to exist; the size then sums every same-named file
            /// except XML metadata.
            /// </summary>
            private void RetrieveSDCFileInfo(IDataset dataset)
            {
                if (dataset.Workspace.IsDirectory() && dataset.Workspace.Exists())
                {
                    var filePath = Path.Combine(dataset.Workspace.PathName, dataset.Name + ".sdc");
                    if (File.Exists(filePath))
                    {
                        Location = filePath;
                        FormatName = RetrieveFormatName(dataset);

                        long totalLength = 0;
                        // The pattern name.* gathers all companion files of the dataset in the
                        // workspace folder.
                        foreach (var file in Directory.GetFiles(dataset.Workspace.PathName, dataset.Name + ".*"))
                        {
                            // The extension test ignores case, so ".XML" is excluded as well.
                            if (!String.Equals(Path.GetExtension(file), ".xml", StringComparison.OrdinalIgnoreCase))
                            {
                                totalLength += new FileInfo(file).Length;
                            }
                        }
                        Size = ToMegabytes(totalLength);
                    }
                }
            }

            /// <summary>
            /// Shapefiles need the .shp file to exist; the size sums whichever listed companion
            /// files are present.
            /// </summary>
            private void RetrieveShapefileInfo(IDataset dataset)
            {
                if (dataset.Workspace.IsDirectory() && dataset.Workspace.Exists())
                {
                    // The first extension is the main file whose existence gates everything; the
                    // others are companions added only when present.
                    string[] extensions = { ".shp", ".shx", ".dbf", ".sbn", ".sbx", ".fbn", ".fbx", ".ain", ".aih", ".ixs", ".mxs", ".cpg" };
                    var filePath = Path.Combine(dataset.Workspace.PathName, dataset.Name + extensions[0]);
                    if (File.Exists(filePath))
                    {
                        Location = filePath;
                        FormatName = RetrieveFormatName(dataset);

                        // Missing companion files are skipped, so a shapefile with only .shp, .shx
                        // and .dbf is measured from those three.
                        long totalLength = 0;
                        foreach (var extension in extensions)
                        {
                            string file = Path.Combine(dataset.Workspace.PathName, dataset.Name + extension);
                            if (File.Exists(file))
                            {
                                totalLength += new FileInfo(file).Length;
                            }
                        }
                        Size = ToMegabytes(totalLength);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the metadata XDocument and edits it through slash-separated prefixed paths; add
        /// and replace operations walk from the root, while lookups and removals search the whole
        /// document.
        /// </summary>
        private class XmlUpdater
        {
            /// <summary>
            /// The name table backs the namespace manager and is not used elsewhere.
            /// </summary>
            private XmlNameTable _nameTable;
            private XmlNamespaceManager _xmlNamespaceManager;
            /// <summary>
            /// The single document that every update edits and that OuterXml serializes at the end.
            /// </summary>
            private XDocument _xDoc;

            /// <summary>
            /// Registers the prefixes used in all property paths, then parses the XML text into the
            /// document.
            /// </summary>
            public XmlUpdater(string xmlContents)
            {
                _nameTable = new NameTable();
                _xmlNamespaceManager = new XmlNamespaceManager(_nameTable);
                // Prefixes registered here are the only ones ToXName and the XPath calls can
                // resolve; a path using any other prefix fails to resolve.
                _xmlNamespaceManager.AddNamespace("gmd", "http://www.isotc211.org/schemas/2005/gmd");
                _xmlNamespaceManager.AddNamespace("gco", "http://www.isotc211.org/schemas/2005/gco");
                _xmlNamespaceManager.AddNamespace("gml", "http://www.opengis.net/gml");
                _xmlNamespaceManager.AddNamespace("gts", "http://www.isotc211.org/schemas/2005/gts");
                _xmlNamespaceManager.AddNamespace("srv", "http://www.isotc211.org/schemas/2005/srv");
                _xmlNamespaceManager.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
                // Whitespace-only text is dropped while reading, so the serialized output carries
                // no original indentation.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null, IgnoreWhitespace = true, MaxCharactersFromEntities = 10000000 };
                using (var reader = XmlReader.Create(new StringReader(xmlContents), readerSettings))
                {
                    _xDoc = XDocument.Load(reader);
                }
            }

            /// <summary>
            /// True only when the root is MD_Metadata in the gmd namespace; a different namespace
            /// with the same local name does not count.
            /// </summary>
            public bool IsNapMetadata
            {
                get
                {
                    var rootName = XName.Get("MD_Metadata", "http://www.isotc211.org/schemas/2005/gmd");
                    return rootName.Equals(_xDoc.Root.Name);
                }
            }

            /// <summary>
            /// Writes the default only when the element's combined text is empty, creating the path
            /// first if needed, so an element that exists with text is never changed.
            /// </summary>
            public void SetDefaultValue(string propertyName, string deafultValue)
            {
                var element = SelectOrCreateElement(propertyName);
                // Value joins the text of all descendants, so an element whose only content sits
                // in children counts as non-empty.
                if (element != null && String.IsNullOrEmpty(element.Value))
                {
                    element.SetValue(deafultValue);
                }
            }

            /// <summary>
            /// Always appends a complete new chain of elements under the root, never reusing
            /// existing ones, and sets the value on the last element.
            /// </summary>
            public void AddValue(string propertyName, string value)
            {
                var element = AddElement(propertyName);
                if (element != null)
                {
                    element.SetValue(value);
                }
            }

            /// <summary>
            /// Finds or creates the element chain and overwrites its content; a null value becomes
            /// an empty string so the element is emptied rather than removed.
            /// </summary>
            public void AddOrReplaceValue(string propertyName, string value)
            {
                var element = SelectOrCreateElement(propertyName);
                if (element != null)
                {
                    // SetValue replaces every child node, so any nested elements under the target
                    // are removed as well.
                    element.SetValue(value ?? String.Empty);
                }
            }

            /// <summary>
            /// Removes the first element matching the path anywhere in the document, since the path
            /// is prefixed with the descendant axis; nothing happens when no element matches.
            /// </summary>
            public void RemoveProperty(string propertyName)
            {
                var element = _xDoc.XPathSelectElement("//" + propertyName, _xmlNamespaceManager);
                if (element != null) element.Remove();
            }

            /// <summary>
            /// Looks up the first match anywhere in the document; false means no element exists,
            /// while true with an empty string means the element exists without text.
            /// </summary>
            public bool TryGetValue(string propertyName, out string value)
            {
                var element = _xDoc.XPathSelectElement("//" + propertyName, _xmlNamespaceManager);
                if (element != null)
                {
                    value = element.Value;
                    return true;
                }
                value = null;
                return false;
            }

            /// <summary>
            /// True when the path matches at any depth, not just under the root.
            /// </summary>
            public bool HasProperty(string propertyName)
            {
                return _xDoc.XPathSelectElements("//" + propertyName, _xmlNamespaceManager).Any();
            }

            /// <summary>
            /// True when at least one matching element anywhere in the document satisfies the
            /// predicate on its text.
            /// </summary>
            public bool HasValue(string propertyName, Func<string, bool> predicate)
            {
                return _xDoc.XPathSelectElements("//" + propertyName, _xmlNamespaceManager).Any(element => predicate(element.Value));
            }

            /// <summary>
            /// Turns one path segment into an XName and strips its position suffix, for example
            /// "gmd:alternateTitle[2]" gives name alternateTitle in the gmd namespace with index 2.
            /// </summary>
            private XName ToXName(string name, out int index)
            {
                index = -1;
                XNamespace xNamespace = "http://www.isotc211.org/schemas/2005/gmd";
                int indexOf = name.IndexOf(':');
                // Segments without a usable prefix, meaning no colon or a colon at the start or
                // end, keep the whole text as the local name in the default gmd namespace.
                if (indexOf != -1 && indexOf != 0 && name.Length - 1 != indexOf)
                {
                    xNamespace = _xmlNamespaceManager.LookupNamespace(name.Substring(0, indexOf));
                    name = name.Substring(indexOf + 1);
                    int open = name.IndexOf('[');
                    if (open >= 0)
                    {
                        // The number between the first brackets is parsed as an integer;
                        // non-numeric content makes Int32.Parse throw.
                        index = Int32.Parse(name.Substring(open + 1, name.IndexOf(']', open + 1) - open - 1));
                        name = name.Substring(0, open);
                    }
                }
                XName xName = xNamespace + name;
                return xName;
            }

            /// <summary>
            /// Walks the path one segment at a time from the root, reusing the first existing child
            /// for each segment and creating it when absent, and returns the last element.
            /// </summary>
            private XElement SelectOrCreateElement(string propertyName)
            {
                XElement parentElement = _xDoc.Root;

                foreach (var name in propertyName.Split('/'))
                {
                    // Each segment is evaluated as XPath relative to the current element, so a
                    // position predicate like [2] selects the second matching child.
                    var targetElement = parentElement.XPathSelectElement(name, _xmlNamespaceManager);
                    if (targetElement == null)
                    {
                        int index;
                        // When a segment with a position predicate finds fewer matching children,
                        // the new element is simply appended after the existing ones under its
                        // bare name.
                        XName xName = ToXName(name, out index);
                        targetElement = new XElement(xName);
                        parentElement.Add(targetElement);
                    }
                    parentElement = targetElement;
                }
                // Returns null only when the walk never moved below the root.
                if (parentElement == _xDoc.Root)
                {
                    return null;
                }
                return parentElement;
            }

            /// <summary>
            /// Builds a brand new element for every segment, so the whole chain is duplicated even
            /// when part of the path already exists.
            /// </summary>
            private XElement AddElement(string propertyName)
            {
                XElement parentElement = _xDoc.Root;

                foreach (var name in propertyName.Split('/'))
                {
                    int index;
                    XName xname = ToXName(name, out index);
                    var xElement = new XElement(xname);
                    parentElement.Add(xElement);
                    parentElement = xElement;
                }
                if (parentElement == _xDoc.Root)
                {
                    return null;
                }
                return parentElement;
            }

            /// <summary>
            /// Compact serialization of the edited document; XDocument.ToString leaves out the XML
            /// declaration.
            /// </summary>
            public string OuterXml
            {
                get { return _xDoc.ToString(SaveOptions.DisableFormatting); }
            }
        }
    }
}
