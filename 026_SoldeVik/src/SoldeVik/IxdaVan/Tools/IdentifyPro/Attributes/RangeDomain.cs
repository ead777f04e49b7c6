/*
 * Reads a geodatabase range domain's minimum and maximum once, in the constructor, and exposes
 * them unchanged as untyped objects under the shared FieldDomain type.
 */
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
    public class RangeDomain : global::IxdaVan.FieldDomain
    {
        private readonly object minValue;
        private readonly object maxValue;

        public RangeDomain(IRangeDomain domain)
        {
            minValue = domain.MinValue;
            maxValue = domain.MaxValue;
        }

        public object MinValue { get { return minValue; } }
        public object MaxValue { get { return maxValue; } }
    }
}
