// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IClone): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IClone
    {
        IClone Clone();
        bool IsEqual(IClone other);
        bool IsIdentical(IClone other);
        void Assign(IClone src);
    }
}
