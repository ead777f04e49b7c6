using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core {
    /// <summary>
    /// Managed implementation of a single ring (closed path or polygon) and related operations.
    /// </summary>
    public class XtRing : XtGeometry {
        public XtRing(IXtGeometryBridge bridge)
            : base(bridge) {
        }

        public XtRing()
            : base(XtGeometryType.Ring) {
        }

        public new IEnumerable<XtPoint> Points {
            get { return _geometryBridge.Points as IEnumerable<XtPoint>; }
            set { _geometryBridge.Points = value; }
        }
    }
}
