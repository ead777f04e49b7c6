using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Common
{
    /// <summary>
    /// An expression of the suite's native library (IxdaVan.dll, made by <see cref="TRExpressionFactory"/>) that a
    /// field mapping evaluates on each input row: written from its callers, the first commit holds no such type.
    /// </summary>
    public interface ITRExpression2
    {
        object Eval(IRow row);
    }
}
