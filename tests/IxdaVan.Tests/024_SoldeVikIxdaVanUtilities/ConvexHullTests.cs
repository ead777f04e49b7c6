using System.Linq;
using SoldeVik.IxdaVan.Utilities.ConvexHull;
using Xunit;

namespace IxdaVan.Tests.Utilities
{
    public class ConvexHullTests
    {
        [Fact]
        public void HullDropsInnerCollinearAndDuplicatePoints()
        {
            var points = new[]
            {
                new XtHullPoint(0, 0), new XtHullPoint(2, 0), new XtHullPoint(4, 0), new XtHullPoint(4, 4),
                new XtHullPoint(4, 4), new XtHullPoint(0, 4), new XtHullPoint(1, 2)
            };

            var hull = ((IHullConstructor)new XtGrahamScan(180)).ConstructHull(points).ToArray();

            Assert.Equal(new[]
            {
                new XtHullPoint(0, 0), new XtHullPoint(0, 4), new XtHullPoint(4, 4), new XtHullPoint(4, 0), new XtHullPoint(0, 0)
            }, hull);
        }
    }
}
