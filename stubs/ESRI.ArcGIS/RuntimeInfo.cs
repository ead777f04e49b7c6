// Stand-in for the host's API (ESRI.ArcGIS.RuntimeInfo): a bound runtime's version, as the stand-in's assembly gives it.
namespace ESRI.ArcGIS
{
    public sealed class RuntimeInfo
    {
        public string Version => typeof(RuntimeInfo).Assembly.GetName().Version.ToString();
    }
}
