// Stand-in for the host program's templates list (ITemplates): the paths of the normal template and the
// documents opened, the last one the current document; it holds what is added.
using System.Collections.Generic;
using ESRI.ArcGIS.Framework;

namespace IxdaVan.Host
{
    public class HostTemplates : List<string>, ITemplates
    {
    }
}
