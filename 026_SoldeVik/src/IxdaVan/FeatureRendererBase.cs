/*
 * Abstract base for renderer checks. Subclasses supply both Validate overloads, one of which also
 * takes table transformation info, and the enabled flag is fixed once in the constructor.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using lib = SoldeVik.Common.Converters;

namespace IxdaVan
{
    internal abstract class FeatureRendererBase
    {
        public abstract bool Validate(IFeatureRenderer renderer);

        public abstract bool Validate(IFeatureRenderer renderer, lib.TableTransformationInfo inInfo);

        protected FeatureRendererBase(bool isEnabled)
        {
          IsEnabled = isEnabled;
        }

        private bool pIsEnabled;
        public bool IsEnabled
        {
            get { return pIsEnabled; }
            private set { pIsEnabled = value; }
        }
    }
}
