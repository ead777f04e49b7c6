// Part of the host API stand-in (no host type): the table look that the stand-in's table property classes share (ITableCharacteristics), keeping what is set.
using ESRI.ArcGIS.Display;
using stdole;

namespace ESRI.ArcGIS.ArcMapUI
{
    public abstract class TableCharacteristicsBase : ITableCharacteristics
    {
        public bool AutoValidateEdits { get; set; }
        public IFontDisp CellFont { get; set; }
        public IColor CellTextColor { get; set; }
        public IFontDisp HeadingFont { get; set; }
        public IColor HeadingTextColor { get; set; }
        public string IndexFieldCharacter { get; set; }
        public bool ShowCodedValueDomainDescriptions { get; set; }
        public bool ShowIndexFieldCharacter { get; set; }
    }
}
