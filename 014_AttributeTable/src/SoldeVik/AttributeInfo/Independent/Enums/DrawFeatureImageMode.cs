/*
 * COM-visible choice of how a feature image is drawn: none, symbol or shape.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.AttributeInfo.Independent.Enums
{
    [ComVisible(true)]
    [Guid("C4B4BDF5-B32A-44A0-9F15-88E46C7A5093")]
    public enum DrawFeatureImageMode
    {
        NoPreview = 0,
        ColoredSymbol = 1,
        ShapePicture = 2,
    }
}
