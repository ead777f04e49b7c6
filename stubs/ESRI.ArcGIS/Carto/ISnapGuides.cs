// Stand-in for the host's API (ESRI.ArcGIS.Carto.ISnapGuides): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ISnapGuides
    {
        bool AreVisible { get; set; }
        int DrawLevel { get; set; }
        int GuideCount { get; }
        double get_Guide(int Index);
        void AddGuide(double Guide);
        void RemoveAllGuides();
    }
}
