/*
 * Carries the extra inputs a feature conversion needs: an array of feature layers and a
 * NearOptions object. Both properties store and return the reference they are given, with no
 * checks or copying.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Carto;
    using SoldeVik.IxdaVan.Tools;

    internal sealed class NearConversionParameters : FeatureConversionParameters
    {
        private IFeatureLayer[] m_InputLayer;
        private NearOptions m_holder;

        public IFeatureLayer[] FeatureLayers
        {
            get
            {
                return this.m_InputLayer;
            }
            set
            {
                this.m_InputLayer = value;
            }
        }

        public NearOptions Settings
        {
            get
            {
                return this.m_holder;
            }
            set
            {
                this.m_holder = value;
            }
        }
    }
}
