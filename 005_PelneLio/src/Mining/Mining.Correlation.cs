using System;
using Bravania.Matrices;

namespace PelneLio.Mining {
  /// <summary>Pair of indexes of feature vectors with their distance</summary>
  /// <remarks>The vectors are given in the context, this index has no meaning without it;
  /// The index pairs are ordered by the first index, then by distance, then by the second index</remarks>
  [Serializable]
  public struct NodesDistance: IComparable {
    private int firstIndex, secondIndex;
    private double distance;

    public NodesDistance(int firstIndex, int secondIndex, double distance) {
      this.firstIndex = firstIndex; this.secondIndex = secondIndex; this.distance = distance;
    }

    public int FirstIndex { get { return firstIndex; } }
    public int SecondIndex { get { return secondIndex; } }
    public double Distance { get { return distance; } }

    /// <summary>
    /// Orders by first index, then distance, then second index. Math.Sign maps any distance
    /// difference to -1, 0 or 1, and a NaN distance makes Math.Sign throw ArithmeticException.
    /// </summary>
    public int CompareTo(object obj) {
      if(!(obj is NodesDistance)) throw new ArgumentException("Object is not NodesDistance");
      NodesDistance that = (NodesDistance)obj;
      int result;
      if((result = firstIndex - that.firstIndex) != 0) return result;
      double dist;
      if((dist = distance - that.distance) == 0) return secondIndex - that.secondIndex;
      return Math.Sign(dist);
    }
    public override bool Equals(object obj) {
      if(obj == null || !(obj is NodesDistance)) return false;
      NodesDistance that = (NodesDistance)obj;
      return firstIndex == that.firstIndex &&
             secondIndex == that.secondIndex &&
             distance == that.distance;
    }
    /// <summary>
    /// Combines all three fields compared in Equals, so equal values have equal hashes.
    /// </summary>
    public override int GetHashCode() {
      return firstIndex ^ secondIndex ^ distance.GetHashCode();
    }
  }
}
