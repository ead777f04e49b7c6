using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    /// <summary>Report page.</summary>
    public class Page : List<ReportItem>
    {
        /// <summary>Offset from the top.</summary>
        public double Top { get; set; }

        /// <summary>Offset from the left.</summary>
        public double Left { get; set; }

        /// <summary>Report.</summary>
        public Report Report { get; set; }

        /// <summary>Page number.</summary>
        public int Number { get; set; }
    }
}
