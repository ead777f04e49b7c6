/*
 * Holds the settings a feature converter reads: the source layer and whether to use its selection,
 * the output name and storage, and whether to add an ID field under a given name.
 */
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Tools {
    /// <summary>
    /// Input parameters for feature conversions.
    /// </summary>
    public abstract class FeatureConversionParameters {
        IFeatureLayer inputLayer;
        bool useInputLayerSelection;
        string outputDatasetName;
        /// <summary>
        /// The converter expects an IWorkspace or an IFeatureDataset here.
        /// </summary>
        object outputStorage;
        bool addIdField;
        /// <summary>
        /// Used only when addIdField is true; the created name may differ after workspace
        /// correction.
        /// </summary>
        string idFieldName;

        protected FeatureConversionParameters() { }

        public IFeatureLayer InputLayer { get { return inputLayer; } set { inputLayer = value; } }
        public bool UseInputLayerSelection { get { return useInputLayerSelection; } set { useInputLayerSelection = value; } }
        public string OutputDatasetName { get { return outputDatasetName; } set { outputDatasetName = value; } }
        public object OutputStorage { get { return outputStorage; } set { outputStorage = value; } }
        public bool AddIdField { get { return addIdField; } set { addIdField = value; } }
        public string IdFieldName { get { return idFieldName; } set { idFieldName = value; } }
    }
}
