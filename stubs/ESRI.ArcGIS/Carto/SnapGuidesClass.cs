// Stand-in for the host's API (ESRI.ArcGIS.Carto.SnapGuidesClass): keeps its guides and settings.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Carto
{
    public class SnapGuidesClass : ISnapGuides
    {
        private readonly List<double> guides = new List<double>();

        public bool AreVisible { get; set; }
        public int DrawLevel { get; set; }
        public int GuideCount => guides.Count;
        public double get_Guide(int Index) => guides[Index];
        public void AddGuide(double Guide) => guides.Add(Guide);
        public void RemoveAllGuides() => guides.Clear();
    }
}
