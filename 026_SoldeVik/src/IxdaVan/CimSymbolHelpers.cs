using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

namespace IxdaVan
{
    /// <summary>
    /// Helper methods for CIM symbols, colors and layers.
    /// </summary>
    internal static class CimSymbolHelpers
    {
        /// <summary>
        /// Determines whether the marker uses a stroke placement.
        /// </summary>
        /// <param name="marker">The marker.</param>
        /// <returns><c>true</c> if the marker uses a stroke placement; otherwise, <c>false</c>.</returns>
        internal static bool HasStrokePlacement(this CIMMarker marker)
        {
            return (marker?.MarkerPlacement as CIMMarkerStrokePlacement) != null;
        }

        /// <summary>
        /// Determines whether the marker uses a fill placement.
        /// </summary>
        /// <param name="marker">The marker.</param>
        /// <returns><c>true</c> if the marker uses a fill placement; otherwise, <c>false</c>.</returns>
        internal static bool HasFillPlacement(this CIMMarker marker)
        {
            return (marker?.MarkerPlacement as CIMMarkerFillPlacement) != null;
        }

        /// <summary>
        /// Gets the layers by URIs.
        /// </summary>
        /// <param name="layers">The layers.</param>
        /// <param name="uris">The URIs.</param>
        /// <returns>CIMBaseLayer[].</returns>
        internal static CIMBaseLayer[] SelectLayersByUri(CIMBaseLayer[] layers, string[] uris)
        {
            string[] lstrURIs;
            int i;
            CIMBaseLayer current;

            if (!(uris?.Length >= 1))
            {
                return new CIMBaseLayer[0];
            }

            var ps = new List<CIMBaseLayer>(uris.Length);

            i = 0;

            lstrURIs = uris;

            while (i < lstrURIs.Length)
            {
                var uri = lstrURIs[i];

                current = layers.FirstOrDefault(layer => layer.URI == uri);

                if (current != null)
                {
                    var lyrGrp = current as CIMGroupLayer;

                    if (lyrGrp != null)
                    {
                        lyrGrp.LayerDefinitions = SelectLayersByUri(layers, lyrGrp.Layers);
                    }

                    ps.Add(current);
                }

                i++;
            }

            return ps.ToArray();
        }

        /// <summary>
        /// Gets the primary color of the fill.
        /// </summary>
        /// <param name="fill">The fill.</param>
        /// <returns>CIMColor.</returns>
        internal static CIMColor GetFillColor(this CIMFill fill)
        {
            CIMColor color;

            var solidFill = fill as CIMSolidFill;

            if (solidFill != null)
            {
                color = solidFill.Color;
            }
            else if (fill is CIMWaterFill)
            {
                color = ((CIMWaterFill)fill).Color;
            }
            else if (fill is CIMGradientFill)
            {
                color = ((CIMGradientFill)fill).ColorRamp.GetRampColor();
            }
            else
            {
                color = null;
            }

            return color;
        }

        /// <summary>
        /// Gets the primary color of the color ramp.
        /// </summary>
        /// <param name="ramp">The color ramp.</param>
        /// <returns>CIMColor.</returns>
        internal static CIMColor GetRampColor(this CIMColorRamp ramp)
        {
            CIMColor color;

            var continuousRamp = ramp as CIMContinuousColorRamp;
            if (continuousRamp != null)
            {
                color = continuousRamp.FromColor;
            }
            else
            {
                var fixedRamp = ramp as CIMFixedColorRamp;

                if (fixedRamp != null)
                {
                    color = fixedRamp.Colors?.FirstOrDefault();
                }
                else if (!(ramp is CIMRandomHSVColorRamp randomRamp))
                {
                    if (ramp is CIMMultipartColorRamp)
                    {
                        color = ((CIMMultipartColorRamp)ramp).ColorRamps.Select(r => r.GetRampColor()).Where(c => c != null).FirstOrDefault();
                    }
                    else
                    {
                        color = null;
                    }
                }
                else
                {
                    var hsvColor = new CIMHSVColor();

                    hsvColor.Values = new double[] {randomRamp.MinH, randomRamp.MinS, randomRamp.MinV, randomRamp.MinAlpha};

                    color = hsvColor;
                }
            }

            return color;
        }
    }
}
