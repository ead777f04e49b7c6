/*
 * Converts between ArcObjects enums and the project's own Xt enums for geometry type, geometry
 * dimension, segment extension, set operation, selection type, selection option, workspace type,
 * dataset type and feature type. Each conversion is a stateless extension method built on one
 * switch with a fallback default. It also exports a spatial reference to an ESRI string, rebuilds
 * one from such a string through a factory, and maps a geometry-type name to esriGeometryType.
 * Nothing is shared between calls, so order does not matter. Several pairs are exact inverses for
 * their named values, but the defaults and the many-to-one Segment mapping make some round trips
 * lossy.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Being static with `this` parameters, every method in the region below is called as an
    /// extension, for example `layerType.ToXtGeometryType()`, and none of them throws for an
    /// unexpected value: each falls back to a fixed default instead.
    /// </summary>
    public static class XtGeometryUtils
    {
        #region Transforma enums de ESRI en enums de SoldeVik

        /// <summary>
        /// The result comes from a direct case-by-case lookup. ESRI types with no case here, such
        /// as esriGeometryNull, esriGeometryAny, esriGeometryBag, esriGeometryRay or
        /// esriGeometrySphere, fall to Unknown, so callers must treat Unknown as "not modelled"
        /// rather than as an error.
        /// </summary>
        public static XtGeometryType ToXtGeometryType(this esriGeometryType esriGeomType)
        {
            switch (esriGeomType)
            {
                case esriGeometryType.esriGeometryPoint:
                    return XtGeometryType.Point;

                case esriGeometryType.esriGeometryMultipoint:
                    return XtGeometryType.Multipoint;

                // ESRI's multi-part polyline maps to Line, not Segment; a single two-point
                // esriGeometryLine maps to Segment further down, so the similar names must not be
                // swapped.
                case esriGeometryType.esriGeometryPolyline:
                    return XtGeometryType.Line;
                    
                case esriGeometryType.esriGeometryPolygon:
                    return XtGeometryType.Polygon;

                case esriGeometryType.esriGeometryMultiPatch:
                    return XtGeometryType.Multipatch;

                case esriGeometryType.esriGeometryEnvelope:
                    return XtGeometryType.Envelope;
                
                // Four ESRI segment kinds collapse into Segment, which loses the curve kind. For
                // example, esriGeometryCircularArc becomes Segment here and then esriGeometryLine
                // after ToEsriGeometryType, so the arc information does not survive a round trip.
                case esriGeometryType.esriGeometryLine:
                case esriGeometryType.esriGeometryCircularArc:
                case esriGeometryType.esriGeometryBezier3Curve:
                case esriGeometryType.esriGeometryEllipticArc:
                    return XtGeometryType.Segment;

                case esriGeometryType.esriGeometryPath:
                    return XtGeometryType.Path;

                case esriGeometryType.esriGeometryRing:
                    return XtGeometryType.Ring;

                // Any value not listed above lands here, including the ESRI types that
                // String2EsriGeometryType can return without a counterpart in this switch.
                default:
                    return XtGeometryType.Unknown;
            }
        }

        /// <summary>
        /// Reverse of ToXtGeometryType for the nine concrete Xt kinds. Unknown, or any other value,
        /// gives esriGeometryNull, which ToXtGeometryType maps back to Unknown, so that pair does
        /// round-trip.
        /// </summary>
        public static esriGeometryType ToEsriGeometryType(this XtGeometryType xtGeomType)
        {
            switch (xtGeomType)
            {
                case XtGeometryType.Point:
                    return esriGeometryType.esriGeometryPoint;

                case XtGeometryType.Multipoint:
                    return esriGeometryType.esriGeometryMultipoint;

                case XtGeometryType.Line:
                    return esriGeometryType.esriGeometryPolyline;

                case XtGeometryType.Polygon:
                    return esriGeometryType.esriGeometryPolygon;

                case XtGeometryType.Multipatch:
                    return esriGeometryType.esriGeometryMultiPatch;

                case XtGeometryType.Envelope:
                    return esriGeometryType.esriGeometryEnvelope;

                // Segment has four ESRI sources but only this one target. Code that needs to
                // create an arc or a Bezier curve cannot rely on this conversion to restore the
                // original kind.
                case XtGeometryType.Segment:
                    return esriGeometryType.esriGeometryLine;

                case XtGeometryType.Path:
                    return esriGeometryType.esriGeometryPath;

                case XtGeometryType.Ring:
                    return esriGeometryType.esriGeometryRing;

                default:
                    return esriGeometryType.esriGeometryNull;
            }
        }

        /// <summary>
        /// One-way conversion: no Xt-to-ESRI dimension method sits beside it. Both the NoDimension
        /// case and the default give GeometryNoDimension, so a caller cannot tell "no dimension"
        /// apart from an unrecognised value.
        /// </summary>
        public static XtGeometryDimension ToXtGeometryDimension(this esriGeometryDimension esriGeomDimension)
        {
            switch (esriGeomDimension)
            {
                case esriGeometryDimension.esriGeometryNoDimension:
                    return XtGeometryDimension.GeometryNoDimension;

                case esriGeometryDimension.esriGeometry0Dimension:
                    return XtGeometryDimension.Geometry0Dimension;

                case esriGeometryDimension.esriGeometry1Dimension:
                    return XtGeometryDimension.Geometry1Dimension;

                case esriGeometryDimension.esriGeometry2Dimension:
                    // The Xt members for 2, 2.5 and 3 dimensions keep the esri prefix in their own
                    // names, unlike the lower ones, and are used exactly as declared.
                    return XtGeometryDimension.esriGeometry2Dimension;

                case esriGeometryDimension.esriGeometry25Dimension:
                    return XtGeometryDimension.esriGeometry25Dimension;

                case esriGeometryDimension.esriGeometry3Dimension:
                    return XtGeometryDimension.esriGeometry3Dimension;

                default:
                    return XtGeometryDimension.GeometryNoDimension;
            }
        }

        /// <summary>
        /// One-way conversion from the nine named Xt segment-extension values to their ESRI
        /// counterparts. Any other Xt value, such as an integer cast into the enum, yields
        /// esriNoExtension instead of an error.
        /// </summary>
        public static esriSegmentExtension ToEsriSegmentExtension(this XtSegmentExtension segmentExtension)
        {
            switch (segmentExtension)
            {
                case XtSegmentExtension.NoExtension:
                    return esriSegmentExtension.esriNoExtension;

                case XtSegmentExtension.ExtendAtFrom:
                    return esriSegmentExtension.esriExtendAtFrom;

                case XtSegmentExtension.ExtendAtTo:
                    return esriSegmentExtension.esriExtendAtTo;

                case XtSegmentExtension.ExtendEmbedded:
                    return esriSegmentExtension.esriExtendEmbedded;

                case XtSegmentExtension.ExtendEmbeddedAtFrom:
                    return esriSegmentExtension.esriExtendEmbeddedAtFrom;

                case XtSegmentExtension.ExtendEmbeddedAtTo:
                    return esriSegmentExtension.esriExtendEmbeddedAtTo;

                case XtSegmentExtension.ExtendTangentAtFrom:
                    return esriSegmentExtension.esriExtendTangentAtFrom;

                case XtSegmentExtension.ExtendTangentAtTo:
                    return esriSegmentExtension.esriExtendTangentAtTo;

                case XtSegmentExtension.ExtendTangents:
                    return esriSegmentExtension.esriExtendTangents;

                default:
                    return esriSegmentExtension.esriNoExtension;
            }
        }

        /// <summary>
        /// An XtSetOperation outside the four named values becomes esriSetUnion. A bad value
        /// therefore silently selects a union rather than failing, which matters if the result
        /// drives a geometry or selection combine.
        /// </summary>
        public static esriSetOperation ToEsriSetOperation(this XtSetOperation setOp)
        {
            switch (setOp)
            {
                case XtSetOperation.SetDifference:
                    return esriSetOperation.esriSetDifference;

                case XtSetOperation.SetIntersection:
                    return esriSetOperation.esriSetIntersection;

                case XtSetOperation.SetSymDifference:
                    return esriSetOperation.esriSetSymDifference;

                case XtSetOperation.SetUnion:
                    return esriSetOperation.esriSetUnion;

                default:
                    return esriSetOperation.esriSetUnion;
            }
        }

        /// <summary>
        /// Mirror of ToEsriSetOperation with the same union fallback, so the four named values
        /// round-trip in both directions.
        /// </summary>
        public static XtSetOperation ToXtSetOperation(this esriSetOperation setOp)
        {
            switch (setOp)
            {
                case esriSetOperation.esriSetDifference:
                    return XtSetOperation.SetDifference;

                case esriSetOperation.esriSetIntersection:
                    return XtSetOperation.SetIntersection;

                case esriSetOperation.esriSetSymDifference:
                    return XtSetOperation.SetSymDifference;

                case esriSetOperation.esriSetUnion:
                    return XtSetOperation.SetUnion;

                default:
                    return XtSetOperation.SetUnion;
            }
        }

        /// <summary>
        /// Unnamed Xt values default to esriSelectionTypeSnapshot, the same value the Snapshot case
        /// returns, so a caller cannot tell a fallback from an explicit Snapshot.
        /// </summary>
        public static esriSelectionType ToEsriSelectionType(this XtSelectionType selType)
        {
            switch (selType)
            {
                case XtSelectionType.Hybrid:
                    return esriSelectionType.esriSelectionTypeHybrid;

                case XtSelectionType.IDSet:
                    return esriSelectionType.esriSelectionTypeIDSet;

                case XtSelectionType.Snapshot:
                    return esriSelectionType.esriSelectionTypeSnapshot;

                default:
                    return esriSelectionType.esriSelectionTypeSnapshot;
            }
        }

        /// <summary>
        /// Reverse of ToEsriSelectionType with a matching Snapshot default, so Hybrid, IDSet and
        /// Snapshot each round-trip unchanged.
        /// </summary>
        public static XtSelectionType ToXtSelectionType(this esriSelectionType selType)
        {
            switch (selType)
            {
                case esriSelectionType.esriSelectionTypeHybrid:
                    return XtSelectionType.Hybrid;

                case esriSelectionType.esriSelectionTypeIDSet:
                    return XtSelectionType.IDSet;

                case esriSelectionType.esriSelectionTypeSnapshot:
                    return XtSelectionType.Snapshot;

                default:
                    return XtSelectionType.Snapshot;
            }
        }

        /// <summary>
        /// Unnamed Xt values give esriSelectionOptionEmpty, the same result as the Empty case. The
        /// reverse method below uses the same default, so the three named options round-trip.
        /// </summary>
        public static esriSelectionOption ToEsriSelectionOption(this XtSelectionOption selOption)
        {
            switch (selOption)
            {
                case XtSelectionOption.Empty:
                    return esriSelectionOption.esriSelectionOptionEmpty;

                case XtSelectionOption.Normal:
                    return esriSelectionOption.esriSelectionOptionNormal;

                case XtSelectionOption.OnlyOne:
                    return esriSelectionOption.esriSelectionOptionOnlyOne;

                default:
                    return esriSelectionOption.esriSelectionOptionEmpty;
            }
        }

        /// <summary>
        /// Mirror of ToEsriSelectionOption; an unnamed ESRI option becomes Empty.
        /// </summary>
        public static XtSelectionOption ToXtSelectionOption(this esriSelectionOption selOption)
        {
            switch (selOption)
            {
                case esriSelectionOption.esriSelectionOptionEmpty:
                    return XtSelectionOption.Empty;

                case esriSelectionOption.esriSelectionOptionNormal:
                    return XtSelectionOption.Normal;

                case esriSelectionOption.esriSelectionOptionOnlyOne:
                    return XtSelectionOption.OnlyOne;

                default:
                    return XtSelectionOption.Empty;
            }
        }

        /// <summary>
        /// Any unnamed Xt workspace type is treated as a file-system workspace. A bad value is
        /// therefore indistinguishable from FileSystemWorkspace once converted.
        /// </summary>
        public static esriWorkspaceType ToEsriWorkspaceType(this XtWorkspaceType type)
        {
            switch (type)
            {
                case XtWorkspaceType.FileSystemWorkspace:
                    return esriWorkspaceType.esriFileSystemWorkspace;

                case XtWorkspaceType.LocalDatabaseWorkspace:
                    return esriWorkspaceType.esriLocalDatabaseWorkspace;

                case XtWorkspaceType.RemoteDatabaseWorkspace:
                    return esriWorkspaceType.esriRemoteDatabaseWorkspace;

                default:
                    return esriWorkspaceType.esriFileSystemWorkspace;
            }
        }

        /// <summary>
        /// Reverse of ToEsriWorkspaceType; the three ESRI workspace kinds map one to one, and
        /// anything else also becomes FileSystemWorkspace.
        /// </summary>
        public static XtWorkspaceType ToXtWorkspaceType(this esriWorkspaceType type)
        {
            switch (type)
            {
                case esriWorkspaceType.esriFileSystemWorkspace:
                    return XtWorkspaceType.FileSystemWorkspace;

                case esriWorkspaceType.esriLocalDatabaseWorkspace:
                    return XtWorkspaceType.LocalDatabaseWorkspace;

                case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                    return XtWorkspaceType.RemoteDatabaseWorkspace;

                default:
                    return XtWorkspaceType.FileSystemWorkspace;
            }
        }

        /// <summary>
        /// Each named Xt dataset type has its own case. Unnamed values widen to esriDTAny, the same
        /// value as the explicit Any case, so the fallback and an intentional "any" look identical
        /// to the caller.
        /// </summary>
        public static esriDatasetType ToEsriDatasetType(this XtDatasetType type)
        {
            switch (type)
            {
                case XtDatasetType.Any:
                    return esriDatasetType.esriDTAny;

                case XtDatasetType.CadastralFabric:
                    return esriDatasetType.esriDTCadastralFabric;

                case XtDatasetType.CadDrawing:
                    return esriDatasetType.esriDTCadDrawing;

                case XtDatasetType.Container:
                    return esriDatasetType.esriDTContainer;

                case XtDatasetType.FeatureClass:
                    return esriDatasetType.esriDTFeatureClass;

                case XtDatasetType.FeatureDataset:
                    return esriDatasetType.esriDTFeatureDataset;

                case XtDatasetType.Geo:
                    return esriDatasetType.esriDTGeo;

                case XtDatasetType.GeometricNetwork:
                    return esriDatasetType.esriDTGeometricNetwork;

                case XtDatasetType.Layer:
                    return esriDatasetType.esriDTLayer;

                case XtDatasetType.Locator:
                    return esriDatasetType.esriDTLocator;

                case XtDatasetType.Map:
                    return esriDatasetType.esriDTMap;

                case XtDatasetType.MosaicDataset:
                    return esriDatasetType.esriDTMosaicDataset;

                case XtDatasetType.NetworkDataset:
                    return esriDatasetType.esriDTNetworkDataset;

                case XtDatasetType.PlanarGraph:
                    return esriDatasetType.esriDTPlanarGraph;

                case XtDatasetType.RasterBand:
                    return esriDatasetType.esriDTRasterBand;

                case XtDatasetType.RasterCatalog:
                    return esriDatasetType.esriDTRasterCatalog;

                case XtDatasetType.RasterDataset:
                    return esriDatasetType.esriDTRasterDataset;

                case XtDatasetType.RelationshipClass:
                    return esriDatasetType.esriDTRelationshipClass;

                case XtDatasetType.RepresentationClass:
                    return esriDatasetType.esriDTRepresentationClass;

                case XtDatasetType.SchematicDataset:
                    return esriDatasetType.esriDTSchematicDataset;

                case XtDatasetType.Style:
                    return esriDatasetType.esriDTStyle;

                case XtDatasetType.Table:
                    return esriDatasetType.esriDTTable;

                case XtDatasetType.Terrain:
                    return esriDatasetType.esriDTTerrain;

                case XtDatasetType.Text:
                    return esriDatasetType.esriDTText;

                case XtDatasetType.Tin:
                    return esriDatasetType.esriDTTin;

                case XtDatasetType.Tool:
                    return esriDatasetType.esriDTTool;

                case XtDatasetType.Toolbox:
                    return esriDatasetType.esriDTToolbox;

                case XtDatasetType.Topology:
                    return esriDatasetType.esriDTTopology;

                default:
                    return esriDatasetType.esriDTAny;
            }
        }

        /// <summary>
        /// Reverse of ToEsriDatasetType with the same case list. ESRI dataset types missing from it
        /// become Any, so converting such a type back to ESRI gives esriDTAny rather than the
        /// original.
        /// </summary>
        public static XtDatasetType ToXtDatasetType(this esriDatasetType type)
        {
            switch (type)
            {
                case esriDatasetType.esriDTAny:
                    return XtDatasetType.Any;

                case esriDatasetType.esriDTCadastralFabric:
                    return XtDatasetType.CadastralFabric;

                case esriDatasetType.esriDTCadDrawing:
                    return XtDatasetType.CadDrawing;

                case esriDatasetType.esriDTContainer:
                    return XtDatasetType.Container;

                case esriDatasetType.esriDTFeatureClass:
                    return XtDatasetType.FeatureClass;

                case esriDatasetType.esriDTFeatureDataset:
                    return XtDatasetType.FeatureDataset;

                case esriDatasetType.esriDTGeo:
                    return XtDatasetType.Geo;

                case esriDatasetType.esriDTGeometricNetwork:
                    return XtDatasetType.GeometricNetwork;

                case esriDatasetType.esriDTLayer:
                    return XtDatasetType.Layer;

                case esriDatasetType.esriDTLocator:
                    return XtDatasetType.Locator;

                case esriDatasetType.esriDTMap:
                    return XtDatasetType.Map;

                case esriDatasetType.esriDTMosaicDataset:
                    return XtDatasetType.MosaicDataset;

                case esriDatasetType.esriDTNetworkDataset:
                    return XtDatasetType.NetworkDataset;

                case esriDatasetType.esriDTPlanarGraph:
                    return XtDatasetType.PlanarGraph;

                case esriDatasetType.esriDTRasterBand:
                    return XtDatasetType.RasterBand;

                case esriDatasetType.esriDTRasterCatalog:
                    return XtDatasetType.RasterCatalog;

                case esriDatasetType.esriDTRasterDataset:
                    return XtDatasetType.RasterDataset;

                case esriDatasetType.esriDTRelationshipClass:
                    return XtDatasetType.RelationshipClass;

                case esriDatasetType.esriDTRepresentationClass:
                    return XtDatasetType.RepresentationClass;

                case esriDatasetType.esriDTSchematicDataset:
                    return XtDatasetType.SchematicDataset;

                case esriDatasetType.esriDTStyle:
                    return XtDatasetType.Style;

                case esriDatasetType.esriDTTable:
                    return XtDatasetType.Table;

                case esriDatasetType.esriDTTerrain:
                    return XtDatasetType.Terrain;

                case esriDatasetType.esriDTText:
                    return XtDatasetType.Text;

                case esriDatasetType.esriDTTin:
                    return XtDatasetType.Tin;

                case esriDatasetType.esriDTTool:
                    return XtDatasetType.Tool;

                case esriDatasetType.esriDTToolbox:
                    return XtDatasetType.Toolbox;

                case esriDatasetType.esriDTTopology:
                    return XtDatasetType.Topology;

                default:
                    return XtDatasetType.Any;
            }
        }

        /// <summary>
        /// ESRI feature types missing from the cases become Simple. A feature class of an unlisted
        /// kind is then reported as a plain simple one, with no sign that the mapping fell back.
        /// </summary>
        public static XtFeatureType ToXtFeatureType(this esriFeatureType type)
        {
            switch (type)
            {
                case esriFeatureType.esriFTAnnotation:
                    return XtFeatureType.Annotation;

                case esriFeatureType.esriFTComplexEdge:
                    return XtFeatureType.ComplexEdge;

                case esriFeatureType.esriFTComplexJunction:
                    return XtFeatureType.ComplexJunction;

                case esriFeatureType.esriFTCoverageAnnotation:
                    return XtFeatureType.CoverageAnnotation;

                case esriFeatureType.esriFTDimension:
                    return XtFeatureType.Dimension;

                case esriFeatureType.esriFTRasterCatalogItem:
                    return XtFeatureType.RasterCatalogItem;

                case esriFeatureType.esriFTSimple:
                    return XtFeatureType.Simple;

                case esriFeatureType.esriFTSimpleEdge:
                    return XtFeatureType.SimpleEdge;

                case esriFeatureType.esriFTSimpleJunction:
                    return XtFeatureType.SimpleJunction;

                default:
                    return XtFeatureType.Simple;
            }
        }

        /// <summary>
        /// Reverse of ToXtFeatureType with the same Simple fallback, so the nine named kinds
        /// round-trip in both directions.
        /// </summary>
        public static esriFeatureType ToEsriFeatureType(this XtFeatureType type)
        {
            switch (type)
            {
                case XtFeatureType.Simple:
                    return esriFeatureType.esriFTSimple;

                case XtFeatureType.SimpleJunction:
                    return esriFeatureType.esriFTSimpleJunction;

                case XtFeatureType.SimpleEdge:
                    return esriFeatureType.esriFTSimpleEdge;

                case XtFeatureType.ComplexJunction:
                    return esriFeatureType.esriFTComplexJunction;

                case XtFeatureType.ComplexEdge:
                    return esriFeatureType.esriFTComplexEdge;

                case XtFeatureType.Annotation:
                    return esriFeatureType.esriFTAnnotation;

                case XtFeatureType.CoverageAnnotation:
                    return esriFeatureType.esriFTCoverageAnnotation;

                case XtFeatureType.Dimension:
                    return esriFeatureType.esriFTDimension;

                case XtFeatureType.RasterCatalogItem:
                    return esriFeatureType.esriFTRasterCatalogItem;

                default:
                    return esriFeatureType.esriFTSimple;
            }
        }

        #endregion

        /// <summary>
        /// Unwraps the ArcObjects object held by the Xt wrapper and delegates to the overload
        /// below. A null spatialRef throws when OriginalObject is read. A wrapped object that is
        /// not an ISpatialReference becomes null through `as` and yields an empty string.
        /// </summary>
        public static string SpatialReferenceToString(IXtSpatialReference spatialRef)
        {
            return SpatialReferenceToString(spatialRef.OriginalObject as ISpatialReference);
        }
        
        /// <summary>
        /// Exports the reference in ESRI's text form by trying the newer export interface first,
        /// then the older one. A null reference, or one that supports neither interface, gives
        /// String.Empty rather than an exception.
        /// </summary>
        public static string SpatialReferenceToString(ISpatialReference esriSpatialRef)
        {
            string p;
            // The second out value of either export call is received here but never used; only the
            // exported string is returned.
            int pCodeMethod;

            // GEN2 is tested before GEN, so a reference that supports both uses
            // ExportToESRISpatialReference2. Swapping the two tests would change which export form
            // is produced.
            if (esriSpatialRef is IESRISpatialReferenceGEN2)
            {
                (esriSpatialRef as IESRISpatialReferenceGEN2).ExportToESRISpatialReference2(out p, out pCodeMethod);
            }
            else if (esriSpatialRef is IESRISpatialReferenceGEN)
            {
                (esriSpatialRef as IESRISpatialReferenceGEN).ExportToESRISpatialReference(out p, out pCodeMethod);
            }
            else { p = String.Empty; }
                // Callers get an empty string, not null, when no export was possible, so an empty
                // result is the only signal of failure.
                return p;
        }

        /// <summary>
        /// Reverse of SpatialReferenceToString: the string is handed to a freshly created factory,
        /// and the spatial reference it outputs is returned. The factory's behaviour on an empty or
        /// malformed string decides what comes back; this method adds no checks of its own.
        /// </summary>
        public static ISpatialReference String2SpatialReference(string spatialRef)  
        {
            ISpatialReference pSpatialRef;
            int pCodeMethod;
            // A new factory is created on every call and not kept. pCodeMethod, the second out
            // value, is discarded just as in the export method.
            SoldeVik.Utils.AL.SpatialReference.CreateFactory().CreateESRISpatialReference(spatialRef, out pSpatialRef, out pCodeMethod);
            return pSpatialRef;
        }

        /// <summary>
        /// Maps a geometry-type name to esriGeometryType, trying the four literal names first, then
        /// a chain of looked-up names, and returning esriGeometryNull if nothing matches. Matching
        /// uses ordinal string equality, so case and spacing must be exact.
        /// </summary>
        public static esriGeometryType String2EsriGeometryType(string type)
        {
            switch (type)
            {
                // These four literals are compared without any lookup. A null type matches none of
                // them and falls through to the chain below.
                case @"Point":
                    return esriGeometryType.esriGeometryPoint;
                case @"Polyline":
                    return esriGeometryType.esriGeometryPolyline;
                case @"Multipoint":
                    return esriGeometryType.esriGeometryMultipoint;
                case @"Polygon":
                    return esriGeometryType.esriGeometryPolygon;
            }

            // Each remaining candidate name comes from IxdaVan.StringLookup by numeric id and is
            // fetched again on every call. A name matched late in the chain therefore costs up to
            // fourteen lookups, and the first equal string wins.
            if (type == global::IxdaVan.StringLookup.GetMessage("", 60615))
                return esriGeometryType.esriGeometryEnvelope;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 62666))
                return esriGeometryType.esriGeometryLine;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 60965))
                return esriGeometryType.esriGeometryCircularArc;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 58202))
                return esriGeometryType.esriGeometryEllipticArc;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 60413))
                return esriGeometryType.esriGeometryBezier3Curve;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 62188))
                return esriGeometryType.esriGeometryPath;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 63720))
                return esriGeometryType.esriGeometryRing;
            // esriGeometryAny, esriGeometryBag, esriGeometryTriangleStrip,
            // esriGeometryTriangleFan, esriGeometryRay and esriGeometrySphere have no case in
            // ToXtGeometryType. Passing any of these results on to that method gives Unknown.
            if (type == global::IxdaVan.StringLookup.GetMessage("", 58883))
                return esriGeometryType.esriGeometryAny;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 62575))
                return esriGeometryType.esriGeometryBag;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 61354))
                return esriGeometryType.esriGeometryMultiPatch;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 57978))
                return esriGeometryType.esriGeometryTriangleStrip;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 61449))
                return esriGeometryType.esriGeometryTriangleFan;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 57467))
                return esriGeometryType.esriGeometryRay;
            if (type == global::IxdaVan.StringLookup.GetMessage("", 59154))
                return esriGeometryType.esriGeometrySphere;

            // Reached for null, empty or unrecognised names. esriGeometryNull converts to Unknown
            // in ToXtGeometryType, so the failure stays visible downstream.
            return esriGeometryType.esriGeometryNull;
        }
    }
}
