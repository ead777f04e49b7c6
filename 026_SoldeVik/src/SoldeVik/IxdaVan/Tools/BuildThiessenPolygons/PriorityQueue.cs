/*
 * A binary min-heap over a List<T>, ordered by the supplied comparer or Comparer<T>.Default, so
 * Dequeue and Peek return the smallest item. The children of item i sit at 2i+1 and 2i+2. Enqueue
 * sifts the new item up, and Dequeue moves the last item to the root and sifts it down.
 * IsConsistent re-checks that ordering over the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.BuildThiessenPolygons
{
    public sealed class PriorityQueue<T>
    {
        private readonly IComparer<T> _comparer;
        private readonly List<T> list = new List<T>();

        public PriorityQueue()
            : this((IComparer<T>) Comparer<T>.Default)
        {
        }

        public PriorityQueue(IComparer<T> comparer)
        {
            if (comparer == null)
                throw new ArgumentNullException(@"comparer");
            _comparer = comparer;
        }

        public void Enqueue(T item)
        {
            list.Add(item);
            int childIndex = list.Count - 1;
// Example: for heap [2,5,3], enqueuing 1 places it at index 3; its parent (3-1)/2=1 holds 5, so
// they swap to give [2,1,3,5], then parent 0 holds 2, so they swap again to give [1,2,3,5]. An
// equal parent stops the climb.
while (childIndex > 0)
            {
                int parentIndex = (childIndex - 1)/2;
                if (_comparer.Compare(list[childIndex], list[parentIndex]) >= 0)
                    break;
                var temp = list[childIndex];
                list[childIndex] = list[parentIndex];
                list[parentIndex] = temp;
                childIndex = parentIndex;
            }
        }

        /// <summary>
        /// Callers must check IsEmpty first, because list[0] throws on an empty queue.
        /// </summary>
        public T Dequeue()
        {
            int lastIndex = list.Count - 1;
            var frontItem = list[0];
            // The last item fills the root and then sinks by swapping with its smaller child until
            // neither child is smaller or it has no children; with one item, the list simply
            // becomes empty.
            list[0] = list[lastIndex];
            list.RemoveAt(lastIndex);
            lastIndex--;

            int parentIndex = 0;

            while (true)
            {
                int childIndex = parentIndex*2 + 1;
                if (childIndex > lastIndex) break;

                int rightChild = childIndex + 1;

                if (rightChild <= lastIndex && _comparer.Compare(list[rightChild], list[childIndex]) < 0)
                    childIndex = rightChild;

                if (_comparer.Compare(list[parentIndex], list[childIndex]) > 0)
                {
                    var temp = list[parentIndex];
                    list[parentIndex] = list[childIndex];
                    list[childIndex] = temp;
                }

                else
                    break;

                parentIndex = childIndex;
            }
            return frontItem;
        }

        public T Peek()
        {
            // Same precondition as Dequeue: an empty queue throws here.
            return list[0];
        }

        public int Count()
        {
            return list.Count;
        }

        public bool IsEmpty
        {
            get { return (Count() == 0); }
        }

        public override string ToString()
        {
            return string.Join(global::IxdaVan.StringLookup.Decrypt("", 57838), list.Select(x => x.ToString()).ToArray());
        }

        /// <summary>
        /// Checks every parent against both of its children and returns false at the first parent
        /// that compares greater than a child.
        /// </summary>
        public bool IsConsistent()
        {
            if (IsEmpty) return true;

            int lastIndex = list.Count - 1;

for (int parentIndex = 0; parentIndex < list.Count; parentIndex = parentIndex + 1)
            {
                var leftChild = 2*parentIndex + 1;
                var rightChild = 2*parentIndex + 2;

                if (leftChild <= lastIndex && _comparer.Compare(list[parentIndex], list[leftChild]) > 0) return false;
                if (rightChild <= lastIndex && _comparer.Compare(list[parentIndex], list[rightChild]) > 0) return false;
            }
            return true;
        }
    }
}
