// Part 026, Tools: the Thiessen polygons' priority queue hands its items back smallest first and keeps its heap order.
using System.Collections.Generic;
using SoldeVik.IxdaVan.Tools.BuildThiessenPolygons;
using Xunit;

namespace IxdaVan.Tests.Tools
{
    public class ThiessenQueueTests
    {
        [Fact]
        public void ItemsComeOutInPriorityOrder()
        {
            var queue = new PriorityQueue<double>();
            foreach (var value in new[] { 5.0, 1.5, 9.0, 3.0, 1.5, 7.0 })
                queue.Enqueue(value);

            Assert.True(queue.IsConsistent());
            Assert.Equal(1.5, queue.Peek());
            var order = new List<double>();
            while (!queue.IsEmpty)
                order.Add(queue.Dequeue());
            Assert.Equal(new[] { 1.5, 1.5, 3.0, 5.0, 7.0, 9.0 }, order);
        }

        [Fact]
        public void AComparerGivesThePriority()
        {
            var queue = new PriorityQueue<int>(Comparer<int>.Create((a, b) => b.CompareTo(a)));
            queue.Enqueue(2);
            queue.Enqueue(8);
            queue.Enqueue(4);
            Assert.Equal(8, queue.Dequeue());
            Assert.Throws<System.ArgumentNullException>(() => new PriorityQueue<int>(null));
        }
    }
}
