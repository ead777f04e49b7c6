using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;

namespace BriteTra.LayerInterpolation.Parameters
{
    /// <summary>
    /// The point feature class that <see cref="LayerInterpolator"/> interpolates, and the field holding its nodes' values.
    /// </summary>
    [ComVisible(true)]
    public interface IInterpolationSourceParameters
    {
        IFeatureClass Fc { get; }

        string ValueFieldName { get; }
    }
}
