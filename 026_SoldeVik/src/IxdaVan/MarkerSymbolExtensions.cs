/*
 * Converts a CIM 3D object marker into an ArcObjects simple 3D marker symbol. The marker's model
 * URI is searched with a pattern of shape names. The matched name is looked up in a table that
 * maps many shape names onto the few simple 3D marker styles, so NailedCone, LongCone and Cone all
 * become the cone style. Size, offsets, anchor, color and rotation are then copied onto a new
 * SimpleMarker3DSymbolClass. A failed match, an unknown name or any exception gives null instead
 * of a symbol, so callers must handle null.
 */
using System.Text.RegularExpressions;
using log4net;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.Geometry;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    using System.Collections.Generic;

    using ESRI.ArcGIS.Analyst3D;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Geometry;

    internal static class MarkerSymbolExtensions
    {
        //marker path rex
        private static readonly string MarkerPattern = @"PolySmoothedArrow|Heart|Pyramid|NailedBox|StarCornerCone|NailedCone|Diamond|WonkySphere|Cube|RoundedCylinder|NailedCylinder|LongCone|Cone|StarCone|(Caltrops)?(Tetrahedral|Tetra|Tetra|Caltrop)|Hemisphere|Cylinder|Shpere|Dodecahedron|Ring|Sphere|Star|Cross|X|Tetragonal|Tetrahedron|CornerCone";

        //marker 3d styles by name
        private static IDictionary<string, esriSimple3DMarkerStyle> MarkerStyles = new Dictionary<string, esriSimple3DMarkerStyle>
        {
            { "Cone", esriSimple3DMarkerStyle.esriS3DMSCone },
            { "Cube", esriSimple3DMarkerStyle.esriS3DMSCube },
            { "Cylinder", esriSimple3DMarkerStyle.esriS3DMSCylinder },
            { "Diamond", esriSimple3DMarkerStyle.esriS3DMSDiamond },
            { "Sphere", esriSimple3DMarkerStyle.esriS3DMSSphere },
            { "Tetra", esriSimple3DMarkerStyle.esriS3DMSTetra },
            { "NailedCone", esriSimple3DMarkerStyle.esriS3DMSCone },
            { "NailedBox", esriSimple3DMarkerStyle.esriS3DMSCube },
            { "NailedCylinder", esriSimple3DMarkerStyle.esriS3DMSCylinder },
            { "Tetragonal", esriSimple3DMarkerStyle.esriS3DMSDiamond },
            { "WonkySphere", esriSimple3DMarkerStyle.esriS3DMSSphere },
            { "Tetrahedron", esriSimple3DMarkerStyle.esriS3DMSTetra },
            { "Ring", esriSimple3DMarkerStyle.esriS3DMSSphereFrame },
            { "LongCone", esriSimple3DMarkerStyle.esriS3DMSCone },
            { "Cross", esriSimple3DMarkerStyle.esriS3DMSCube },
            { "RoundedCylinder", esriSimple3DMarkerStyle.esriS3DMSCylinder },
            { "Heart", esriSimple3DMarkerStyle.esriS3DMSDiamond },
            { "Hemisphere", esriSimple3DMarkerStyle.esriS3DMSSphere },
            { "Tetrahedral", esriSimple3DMarkerStyle.esriS3DMSTetra },
            { "PolySmoothedArrow", esriSimple3DMarkerStyle.esriS3DMSSphereFrame }
        }; 

        //Convert a CIM Object 3D marker to an ArcGIS marker
        internal static IMarkerSymbol CreateMarkerSymbol(this CIMObjectMarker3D cMarker)
        {
            try
            {
                //start with path only
                var oldMarker = cMarker.ModelURI;
                // Regex.Match returns the leftmost match, and at one start position the first
                // listed alternative wins, so "StarCone" yields StarCone rather than Star because
                // it comes earlier in the pattern; the match is case-sensitive, and a null
                // ModelURI throws, which the catch below turns into null.
                var markerMatch = Regex.Match(oldMarker, MarkerPattern);

                // if we find a match
                if (markerMatch.Success)
                {
                    // get the current match value
                    var markerValue = markerMatch.Groups["Value"].Value;

                    // find out the marker style
                    esriSimple3DMarkerStyle markerType;
                    // The lookup uses the default case-sensitive comparer, and the pattern accepts
                    // names that have no entry here (Star, X, Dodecahedron, StarCone and others),
                    // so those markers produce null.
                    if (!MarkerStyles.TryGetValue(markerValue, out markerType))
                        return null;

                    // Aspect ratio is kept only when all three dimensions are exactly equal, e.g.
                    // 10, 10, 10 gives true while 10, 10, 5 gives false.
                    bool maintainAspectRatio;
                    // arc 3d does not insert z-offset
                    var pSize = cMarker.Size;
                    var pWidth = cMarker.Width;
                    var pDepth = cMarker.Depth;
                    if ((pSize == pWidth)
                        && (pSize == pDepth))
                        maintainAspectRatio = true;
                    else
                        maintainAspectRatio = false;

                    IMarkerSymbol marker;
                    // create the marker initializing it
                    var arcMarker =
                        new SimpleMarker3DSymbolClass()
                        {
                            Style = markerType,
                            MaintainAspectRatio = maintainAspectRatio,
                            Size = pSize,
                            Width = pWidth,
                            Depth = pDepth,
                            XOffset = cMarker.OffsetX,
                            YOffset = cMarker.OffsetY,
                            ZOffset = cMarker.OffsetZ,
                        };

                    // special for CIM ArcGIS Pro uses the center of the marker
                    // as the anchorpoint
                    arcMarker.NormalizedOriginOffset = new Vector3DClass
                    {
                        XComponent = 0.5,
                        YComponent = 0.5,
                        ZComponent = 0.5
                    };

                    // Without an anchor point the origin stays at the centre (0.5, 0.5, 0.5); with
                    // one, its components are added on top of that centre.
                    if (cMarker.UseAnchorPoint)
                    {
                        var mapPt = cMarker.AnchorPoint;
                        if (mapPt != null)
                        {
                            var width = mapPt.X;
                            var height = mapPt.Y;
                            var depth = mapPt.Z;
                            // Absolute anchor values are normalized by dividing each component by
                            // a marker dimension, e.g. X = 2 with width 10 becomes 0.2, which
                            // moves the X origin from 0.5 to 0.7.
                            if (cMarker.AnchorPointUnits == SymbolUnits.Absolute)
                            {
                                width /= pWidth;
                                height /= pDepth;
                                depth /= pSize;
                            }
                            var offset = new Vector3DClass()
                            {
                                XComponent = width,
                                YComponent = height,
                                ZComponent = depth
                            };
                            // AddVector returns a new vector, so the sum has to be cast and
                            // assigned back to take effect.
                            arcMarker.NormalizedOriginOffset = (IVector3D)arcMarker.NormalizedOriginOffset.AddVector(offset);
                        }
                    }
                    //set the color
                    var color = cMarker.Color;
                    // A null CIM color leaves the symbol's default color in place.
                    if (color != null)
                        arcMarker.Color = ColorConversionExtensions.ToEsriColor(color);

                    //we're writing out in ArcGIS Pro's angle so we reverse that 
                    //to get an ArcGIS angle
                    var angZ = cMarker.Rotation;
                    // Only the Z angle is sign-flipped for clockwise rotation, e.g. 30 clockwise
                    // becomes -30; the X and Y angles pass through unchanged.
                    arcMarker.SetRotationAngles(cMarker.AngleX, cMarker.AngleY, cMarker.RotateClockwise ? -angZ : angZ);

                    marker = arcMarker;
                    return marker;
                }
            }
            catch (System.Exception exc)
            {
                // Any exception during conversion is logged and swallowed, so the caller sees the
                // same null as for an unmatched marker.
                Logger.Error(exc, "There was a problem converting the CIM Object Marker. Returning null.");
                return null;
            }

            // Reached when the pattern finds no shape name in the model URI.
            return null;
        }
    }
}
