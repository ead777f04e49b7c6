// Part 026, algorithms: the quad tree that the path orderer and polygon aligner index their geometries in.
using System;
using System.Linq;
using SoldeVik.Algorithms.Core;
using Xunit;

namespace IxdaVan.Tests.Small
{
    public class QuadTreeTests
    {
        private sealed class Box : global::IxdaVan.IBoundsProvider
        {
            public Box(double x, double y, double size) { Bounds = new XtRectangle(x, y, x + size, y + size); }
            public XtRectangle Bounds { get; }
        }

        [Fact]
        public void AQueryFindsExactlyTheItemsItsAreaMeets()
        {
            var tree = new QuadTree<Box>(new XtRectangle(0, 0, 100, 100), 0.001);
            var items = new[] { new Box(1, 1, 2), new Box(60, 60, 5), new Box(45, 45, 10), new Box(90, 5, 1), new Box(20, 70, 3) };
            foreach (var item in items) tree.Insert(item);

            Assert.Equal(5, tree.Count);
            Assert.Equal(new[] { items[1], items[2] }, tree.Query(new XtRectangle(50, 50, 70, 70)).OrderBy(b => b.Bounds.XMin).Reverse());
            Assert.Equal(new[] { items[0] }, tree.Query(new XtRectangle(0, 0, 10, 10)));
            Assert.Equal(items.Length, tree.Query(new XtRectangle(-1, -1, 101, 101)).Count);
            Assert.Empty(tree.Query(new XtRectangle(30, 5, 40, 15)));
        }

        [Fact]
        public void AnItemOutsideTheTreeIsRefused()
        {
            var tree = new QuadTree<Box>(new XtRectangle(0, 0, 10, 10), 0.001);
            Assert.ThrowsAny<Exception>(() => tree.Insert(new Box(9, 9, 5)));
            Assert.Equal(0, tree.Count);
        }
    }
}
