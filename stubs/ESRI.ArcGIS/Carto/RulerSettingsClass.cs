// Stand-in for the host's API (ESRI.ArcGIS.Carto.RulerSettingsClass): keeps its setting.
namespace ESRI.ArcGIS.Carto
{
    public class RulerSettingsClass : IRulerSettings
    {
        public double SmallestDivision { get; set; }
    }
}
