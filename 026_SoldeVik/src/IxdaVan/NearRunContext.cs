/*
 * Holds the state that NearTableBuilder reads for one near run: the layer whose attribute table is
 * processed, whether only its selection is used, the other feature layers, the output table name
 * and workspace, and the options. Every property is a plain field wrapper with no validation.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Carto;

    internal sealed class NearRunContext
    {
        private IFeatureLayer m_FeatureLayer;
        private bool m_UseSelection;
        private IFeatureLayer[] m_InputLayer;
        private string m_OutFeatureClass;
        /// <summary>
        /// Typed as object. NearTableBuilder casts it to IWorkspace when it creates the output
        /// table, so a value of any other type fails there with an invalid cast.
        /// </summary>
        private object m_OutWorkspace;
        private NearOptions m_holder;

        public IFeatureLayer FeatureLayer
        {
            get
            {
                return this.m_FeatureLayer;
            }
            set
            {
                this.m_FeatureLayer = value;
            }
        }

        public bool UseSelection
        {
            get
            {
                return this.m_UseSelection;
            }
            set
            {
                this.m_UseSelection = value;
            }
        }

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

        /// <summary>
        /// NearTableBuilder trims this name and corrects it for the workspace before use, so a null
        /// value fails when Trim is called.
        /// </summary>
        public string OutputName
        {
            get
            {
                return this.m_OutFeatureClass;
            }
            set
            {
                this.m_OutFeatureClass = value;
            }
        }

        public object Workspace
        {
            get
            {
                return this.m_OutWorkspace;
            }
            set
            {
                this.m_OutWorkspace = value;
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
