// Stand-in for the host's API (stdole.IPictureDisp): a plain interface written from the suite's calls; no GIS engine.
namespace stdole
{
    public interface IPictureDisp
    {
    }
}
