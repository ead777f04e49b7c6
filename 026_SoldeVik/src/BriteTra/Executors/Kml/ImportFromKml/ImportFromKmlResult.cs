/*
 * Holds an integer feature count together with an ArcGIS layer and table. All three values are set
 * once by the constructor and returned unchanged by read-only getters, with no validation.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace BriteTra.Executors.Kml.ImportFromKml
{
    public class ImportFromKmlResult
    {
        private readonly int inputFeaturesCount;
        private readonly ILayer layer;
        private readonly ITable table;

        public ImportFromKmlResult(int inputFeaturesCount, ILayer layer, ITable table)
        {
            this.inputFeaturesCount = inputFeaturesCount;
            this.table = table;
            this.layer = layer;
        }

        public int InputFeaturesCount { get { return inputFeaturesCount; } }
        public ILayer Layer { get { return layer; } }
        public ITable Table { get { return table; } }
    }
}
