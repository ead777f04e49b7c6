#region Using directives

using System;
using System.Collections;
using System.Threading;
using Bravania.Util;

#endregion

namespace PelneLio.Mining
{
   /// <summary>
   /// Stores each node's neighbours within a distance limit in compressed form. Node i's entries
   /// occupy indices and distances from lengths[i-1] (0 for i=0) up to lengths[i], exclusive.
   /// </summary>
   [Serializable]
   public sealed class MeshClassifier: ICloneable
   {
      private Indexer lengths;
      private Indexer indices;
      private RealArray distances;
      private double minDistance, meanDistance, maxDistance;
      private int maxNeighbors;

      [NonSerialized]
      private double[] work;
      [NonSerialized] 
      private RealArray sortedDistances;

      private MeshClassifier(Indexer lengths, Indexer indices,
         RealArray distances, double maxDistance)
      {
         this.lengths = lengths;
         this.indices = indices;
         this.distances = distances;
         this.maxDistance = maxDistance;

         maxNeighbors = 0;
         int d, c = lengths.Length;
         for (int i = 0; i < c; i++)
            maxNeighbors = Math.Max(maxNeighbors, NeighborCount(i, out d));

         c = distances.Length;
         // If there are no distances, MinDistance equals MaxDistance and MeanDistance stays 0.
         minDistance = maxDistance;
         meanDistance = 0;
         for (int i = 0; i < c; i++)
         {
            double dist = distances[i];
            minDistance = Math.Min(minDistance, dist);
            meanDistance += dist;
         }
         if (c > 0) meanDistance /= c;
      }

      private int NeighborCount(int i, out int pos)
      {
         pos = (i == 0? 0: lengths[i-1]);
         return lengths[i]-pos;
      }

      private RealArray SortedDistances
      {
         get 
         {
            if (sortedDistances == null)
            {
               sortedDistances = (RealArray)distances.Clone();
               Array.Sort(sortedDistances.Data);
            }
            return sortedDistances;
         }
      }

      /// <summary>
      /// Counts entries in dists[startIndex, startIndex+count) that are not greater than distance.
      /// That range must be sorted ascending.
      /// </summary>
      private int GetNeighborCountByDistance(
         RealArray dists, int startIndex, int count, double distance)
      {
         if (count == 0) return 0;
         int i = Array.BinarySearch(dists.Data, startIndex, count, distance);
         // A miss yields the first larger element through ~i. A hit may land anywhere in a run of
         // equal values, so the loop steps past all of them and values equal to the limit are
         // counted.
         if (i < 0) 
            i = ~i;
         else // Если несколько расстояний в точности равны distance...
            while (i < startIndex+count && dists[i] <= distance) i++;
         return i-startIndex;
      }

      public int Count
      {
         get {return lengths.Length;}
      }

      public double MinDistance
      {
         get {return minDistance;}
      }
      
      public double MeanDistance
      {
         get {return meanDistance;}
      }
      
      public double MaxDistance
      {
         get {return maxDistance;}
      }

      public int MaxNeighborCount
      {
         get {return maxNeighbors;}
      }
      
      public double MeanNeighborCount
      {
         get {return (double)distances.Length/lengths.Length;}
      }
      
      public int GetNeighborCount(int i)
      {
         int pos;
         return NeighborCount(i, out pos);
      }

      public int GetNeighborCount(int i, double distance)
      {
         int pos;
         int c = NeighborCount(i, out pos);
         return GetNeighborCountByDistance(distances, pos, c, distance);
      }
      
      public double GetDistanceByMeanNeighborCount(double meanNeighborCount)
      {
         // The mean per node is turned into a total count, and that many-th smallest distance is
         // returned; 4 nodes with mean 1.5 give the 6th smallest. Math.Round rounds halves to
         // even.
         meanNeighborCount *= lengths.Length;
         if (meanNeighborCount <= 0)
            return 0;
         else if (meanNeighborCount >= distances.Length+1)
            return maxDistance;
         else
         {
            int i = (int)Math.Round(meanNeighborCount)-1;
            return (i < 0? 0: i < distances.Length? SortedDistances[i]: maxDistance);
         }
      }
      
      public double GetMeanNeighborCountByDistance(double distance)
      {
         return (lengths.Length == 0? 0.0:
            (double)GetNeighborCountByDistance(
               SortedDistances, 0, distances.Length, distance)/lengths.Length);
      }

      /// <summary>
      /// pos is counted from the start of node i's neighbour list.
      /// </summary>
      public NodesDistance GetDistance(int i, int pos)
      {
         int dummy;
         NeighborCount(i, out dummy);
         pos += dummy;

         return new NodesDistance(i, indices[pos], distances[pos]);
      }

      #region ICloneable Members

      public object Clone()
      {
         MeshClassifier clone = (MeshClassifier)MemberwiseClone();
         // Each instance locks itself while it uses work, so a clone gets its own buffer rather
         // than sharing one under a different lock.
         clone.work = null;
         return clone; 
      }

      #endregion

      public static MeshClassifier Build(IRealMesh mesh, double distanceThreshold)
      {
         return Build(mesh, distanceThreshold, mesh.Epsilon);
      }

      public static MeshClassifier Build(
         IRealMesh mesh, double distanceThreshold, double epsilon)
      {
         // A negative threshold is clamped to 0, which keeps only coincident points.
         distanceThreshold = Math.Max(distanceThreshold, 0);
         double epsilon2 = distanceThreshold*distanceThreshold;

         int count = mesh.Count;
         ArrayList dists = new ArrayList(2*count);

         // Вычисляем расстояния между всеми точками при условии, что они не больше
         // distanceThreshold. Все расстояния складываются в dists, но не сортируются.
         // Каждое расстояние представлено объектом класса NodesDistance
         double[] buffer = new double[mesh.Dimension];   // Vertex coordinates
         // Each pair is visited once and stored in both directions, so every node lists all of its
         // neighbours.
         for (int i = 0; i < count-1; i++)
         {
            mesh.AssignTo(i, buffer, 0);
            for (int j = i+1; j < count; j++)
            {
               double dist2 = mesh.SquaredDistance(j, buffer, 0); // Квадрат расстояния
               // Written as !(>) so that a squared distance exactly at the limit is kept.
               if (!(dist2 > epsilon2)) 
               {
                  double dist = Math.Sqrt(dist2);
                  dists.Add(new NodesDistance(i, j, dist));
                  dists.Add(new NodesDistance(j, i, dist));
               }
            } // for j
         } // for i

         return PrepareClassifier(dists, count, epsilon, distanceThreshold);
      }

      private static MeshClassifier PrepareClassifier(
         ArrayList dists, int count, double epsilon, double maxDistance)
      {
         int c = dists.Count;                                  // Размер distances
         Indexer lengths = Indexer.NewIndexer(c, count);       // lengths.Length = count
         Indexer indices = Indexer.NewIndexer(count-1, c);     // indices.Length = c
         RealArray distances = RealArray.NewArray(epsilon, c); // distances.Length = c

         // The loop below needs entries grouped by ascending FirstIndex.
         // GetNeighborCountByDistance also needs distances in ascending order within each group.
         dists.Sort(); // Сортируем все расстояния

         // Сортированное расстояние немедленно разносится по индексным массивам.
         // Расстояния, как объекты класса NodesDistance, порядка count*maxNeighbours.
         // Сортировка порядка count*maxNeighbours*log(count*maxNeighbours), что
         // можно переделать на сортировку count*maxNeighbours при помощи
         // BucketSort, если вынести потом разнесение по индексным массивам
         // после проверки на pos < c
         NodesDistance d;
         int index;
         int pos = 0;
         for (int i = 0; i < c; i++)
         {
            d = (NodesDistance)dists[i];
            indices[i] = d.SecondIndex;
            distances[i] = d.Distance;

            // Every node before the current FirstIndex ends at i. For example, first indices 0,0,2
            // give lengths 2,2,3, so node 1 has no neighbours.
            while (pos < (index = d.FirstIndex)) // Заполняем длины до первого
               lengths[pos++] = i;               // попавшегося в расстояниях узла
         }

         // Для всех оставшихся узлов длины равны c
         while (pos < count) lengths[pos++] = c;

         return new MeshClassifier(lengths, indices, distances, maxDistance);
      }

      public MeshClassifier Subclassifier(Indexer indexer)
      {
         return Subclassifier(indexer, indexer.Length);
      }

      public MeshClassifier Subclassifier(Indexer indexer, int count)
      {
         int c = Count;

         // Each entry holds the new index plus 1, so 0 marks a node outside the subset and a
         // repeated index throws.
         Indexer invIndexer = Indexer.NewIndexer(c, c);
         for (int i = 0; i < count; i++)
         {
            int index = indexer[i];
            if (invIndexer[index] != 0)
               throw new ArgumentException("Incorrect submesh indexer");
            else
               invIndexer[index] = i+1;
         }

         ArrayList dists = new ArrayList(distances.Length);
         for (int i = 0; i < c; i++)
         {
            int myi = invIndexer[i]-1;
            if (myi >= 0)
            {
               int pos;
               int c2 = NeighborCount(i, out pos);
               for (int k = 0; k < c2; k++)
               {
                  // Neighbours outside the subset are dropped.
                  int myj = invIndexer[indices[pos]];
                  if (myj != 0) dists.Add(
                     new NodesDistance(myi, myj-1, distances[pos]));
                  pos++;
               }
            }
         }

         return PrepareClassifier(dists, count, distances.Epsilon, maxDistance);
      }

      /// <summary>
      /// Cumulative Student t-distribution with degree degrees of freedom; degree 1 is the Cauchy
      /// distribution. For degree 2 the loop never runs and the result is (1+t/sqrt(2+t*t))/2.
      /// </summary>
      public static double StudentDistribution(double t, int degree)
      {
         if (degree <= 0)
            throw new ArgumentException("Nonpositive degree of freedom");
         else if (degree == 1)
            return 0.5+Math.Atan(t)/Math.PI;
         else
         {
            // При n=2k+1 р-ла [Michael Abramowitz, Irene A. Stegun,
            // HANDBOOK OF MATHEMATICAL FUNCTIONS WITH FORMULAS, GRAPHS,
            // AND MATHEMATICAL TABLES, Dover Publications, Inc., New York,
            // 1965, p.947, 26.7.3 (з), (к)] дает наиболее точные результаты
            // При больших k += a*x^k разумно отложить на конец, а делить
            // сразу.
            double sum = 1, prod = 1, x = (double)degree/(degree+t*t), a = t/Math.Sqrt(degree);
            // The series starts at k=2 for even degrees and at k=3 for odd degrees; each term is
            // the previous one times x*(k-1)/k.
            int oddEven = degree&1;
            for (int k = oddEven+2; k < degree; k += 2)
            {
               sum += (prod *= x*(k-1)/k);
            }

            return oddEven == 0? ((1+a*Math.Sqrt(x)*sum)/2):
               (0.5+(a*x*sum+Math.Atan(a))/Math.PI);
         }
      }

      public static double GrubbsTestProbability(double z, int count)
      {
         // Two values give 0.5 and fewer give 0, the same results OutlierProbability returns for
         // one neighbour and for none.
         if (count < 2)
            return 0;
         else if (count == 2)
            return 0.5;
         else
            return WeightedProbability(z, count, 1.0/count);
      }

      /// <summary>
      /// w is the tested value's share of the total weight. With w=1/count this reduces to the
      /// Grubbs relation t^2 = n(n-2)z^2/((n-1)^2-n*z^2). For count 3 and z 1: t^2 = 3, the
      /// distribution gives 5/6, res is 1 and the result is 0.
      /// </summary>
      private static double WeightedProbability(double z, int count, double w)
      {
         double qw = 1-w;
         qw *= qw;
         double z2 = z*z;

         double den = qw-w*z2;
         // den is at most 0 once z^2 >= (1-w)^2/w, the largest deviation attainable (4/3 for count
         // 3), and 1 is returned.
         if (den <= 0)
            return 1;

         double t2 = Math.Max((qw-w*w)*z2/den, 0);
         // The two-sided tail is multiplied by count, and the result is clamped at 0.
         double res = 2*count*(1-StudentDistribution(Math.Sqrt(t2), count-2));

         return Math.Max(1-res, 0);
      }

      /// <summary>
      /// Computes the outlier probability of screening point.
      /// </summary>
      /// <param name="i">The mesh index of screening point</param>
      /// <param name="values">A vector of data values on the mesh</param>
      /// <param name="metric">The metric applied to hypothetical elementary element</param>
      public double OutlierProbability(int i, IOutlierMetric metric, RealVector values)
      {
         // Ищем хвост списка соседей, начиная с индекса pos
         int pos;
         // The len<2 cases match GrubbsTestProbability for len+1 values.
         int len = NeighborCount(i, out pos);

         // Граничные случаи
         if (len < 2) 
         {
            if (len == 1) 
               return 0.5;
            else
               return 0;
         }

         // Начиная с этой точки работаем с общей памятью
         MeshClassifier syncRoot;
         // The lock on this instance guards the shared work buffer.
         Monitor.Enter(syncRoot = this);
         try
         {
            // Room for (value, weight) pairs for the node itself and up to maxNeighbors
            // neighbours.
            if (work == null) work = new double[(maxNeighbors+1)*2];
            // work - массив пар (v, w), где v - значение в некотором узле
            // (скалярное или проекция на некоторое направление),
            // w - вес, задающий важность этого узла

            // Первая пара - для самого проверяемого узла
            double value, weightValue, wValues, sum;
            work[0] = value = values[i];
            wValues = work[1] = metric.Weight(0);
            weightValue = value*wValues;

            for (int k = 2, m = len; m-- > 0; )
            {
               int j = indices[pos];
               work[k++] = value = values[j];
               // Distances are divided by maxDistance and capped at 1, so the metric only sees
               // values in [0, 1].
               double wValues2 = work[k++] = metric.Weight(
                  Math.Min(distances[pos++]/maxDistance, 1));
               wValues += wValues2;             // Суммируем веса
               weightValue += value*wValues2;   // апроксимация скалярного произведения
            }

            // Weighted mean of the node and its neighbours.
            weightValue /= wValues;
            sum = 0;
            for (int k = 0, m = len+1; m-- > 0; ) 
            {
               value = work[k++]-weightValue; 
               sum += value*value*work[k++]; // Домножаем число слагаемых на вес.
               // Это более правильное обобщение теста Граббса, чем его
               // применение к каждому слагаемому по отдельности (исходный статистик
               // Граббса)
            }
            // The divisor is the total weight minus the tested node's weight, which is n-1 for n
            // values when all weights are 1. In that case work[1]/wValues is 1/(len+1), and the
            // call below matches GrubbsTestProbability.
            sum = Math.Sqrt(sum/(wValues-work[1]));

            // Берем тестируемый узел обратно и нормируем (процедура Граббса)
            // Суммарный вес надо нормировать на 1
            double res = WeightedProbability(
               (work[0]-weightValue)/sum, len+1, work[1]/wValues);
            return res;
         } // try
         finally
         {
            Monitor.Exit(syncRoot);
         }
      }
   }
}
