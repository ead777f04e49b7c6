// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableCharacteristics): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using stdole;
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableCharacteristics
    {
        bool AutoValidateEdits { get; set; }
        IFontDisp CellFont { get; set; }
        IColor CellTextColor { get; set; }
        IFontDisp HeadingFont { get; set; }
        IColor HeadingTextColor { get; set; }
        string IndexFieldCharacter { get; set; }
        bool ShowCodedValueDomainDescriptions { get; set; }
        bool ShowIndexFieldCharacter { get; set; }
    }
}
