/*
 * Pairs a scale type with its new coefficient value; both are set only in the constructor and are
 * read-only outside this class.
 */
namespace SoldeVik.IxdaVan.UI.Common
{
    public sealed class UICoefficientChangedArgs
    {
        public UICoefficientChangedArgs(XtUIScaleType scaleType, double value)
        {
            ScaleType = scaleType;
            Value = value;
        }

        public XtUIScaleType ScaleType { get; private set; }

        public double Value { get; private set; }
    }
}
