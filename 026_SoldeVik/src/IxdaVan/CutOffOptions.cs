/*
 * Mutable settings bag: Scale starts at 1.1, CutOff at Relative, and Offset and the three flags at
 * zero or false.
 */
using SoldeVik.Algorithms.ArcGIS;

namespace IxdaVan
{
    class CutOffOptions
    {
        public double Offset { get; set; }

        public double Scale { get; set; } = 1.1;


        public CutOffMode CutOff { get; set; } = CutOffMode.Relative;


        public bool ClipStart { get; set; }

        public bool ClipEnd { get; set; }

        public bool KeepOriginal { get; set; }
    }
}
