using System;
using Bravania.Util;
namespace PelneLio.Mining {
	/// <summary>
	/// <c>MeshFilter</c> represents an algorithm of reduction of noised data using the mesh structure.
	/// </summary>
	[Serializable]
	public class MeshFilter: ICloneable {
		/// <summary>
		/// indices is null when no point was removed; FilterNodes and FilterValues then return
		/// their argument unchanged.
		/// </summary>
		private Indexer indices;
		private Indexer outliers;
		private Indexer nearNodes;
		private MeshClassifier classifier;

		private MeshFilter(Indexer indices, Indexer outliers, Indexer nearNodes, MeshClassifier classifier) {
			this.indices = indices;
			this.outliers = outliers;
			this.nearNodes = nearNodes;
			// Whenever points were removed, the classifier covers only the remaining points.
			this.classifier = classifier;
		}

		/// <value>An indexer containing indices of outliers from a vector of point values.</value>
		public Indexer Outliers {
			get {
				return outliers;
			}
		}

		/// <value>An indexer containing indices of points close to those with lower value.</value>
		public Indexer NearNodes {
			get {
				return nearNodes;
			}
		}

		/// <value>An indexer containing indices of remaining points.</value>
		public Indexer FilteredNodes {
			get {
				return indices;
			}
		}

		/// <value>The classifier used by the filter.</value>
		public MeshClassifier Classifier {
			get {
				return classifier;
			}
		}

		/// <value>The number of points in the classifier of the filter.</value>
		public int Count {
			get {
				return classifier.Count;
			}
		}
		/// <summary>
		/// Creates a subset of specified vectors consisting of points remaining after filtration.
		/// </summary>
		/// <param name="vectors">The vectors to filtrate.</param>
		/// <returns>The vector container with vectors specified by the <c>FilteredNodes</c> indexer.</returns>
		/// <remarks>
		/// If all points are remaining, then the original vector container is returned.
		/// </remarks>
		public RealVectors FilterNodes(RealVectors vectors) {
			return indices == null ? vectors : vectors.Vectors(indices);
		}
		/// <summary>
		/// Creates a subset of specified vector consisting of point values remaining after filtration.
		/// </summary>
		/// <param name="values">The vector to filtrate.</param>
		/// <returns>The vector with values of points specified by the <c>FilteredNodes</c> indexer.</returns>
		/// <remarks>
		/// If all points are remaining, then the original vector is returned.
		/// </remarks>
		public RealVector FilterValues(RealVector values) {
			return indices == null ? values : values.Subvector(indices);
		}
		/// <summary>
		/// Clones the filter.
		/// </summary>
		/// <returns>A shallow copy of this mesh filter.</returns>
		public object Clone() {
			// The indexers and the classifier are shared with the clone.
			return (MeshFilter)MemberwiseClone();
		}

		/// <summary>
		/// Creates the mesh filter by vectors of mesh points and their values.
		/// </summary>
		/// <param name="mesh">The mesh of filtered points.</param>
		/// <param name="threshold">The threshold for classifier construction.</param>
		/// <param name="values">The point values.</param>
		/// <param name="outlierThreshold">The maximum allowed probability of the distribution function to the left of the outlier in the corresponding mesh node.</param>
		/// <param name="minDistance">The maximal distance a noised point can move after filtration.</param>
		/// <returns>A new instance of <c>MeshFilter</c>.</returns>
		public static MeshFilter Build(IRealMesh mesh, double threshold, RealVector values, double outlierThreshold, double minDistance) {
			var builder = new Builder(mesh, threshold, values);
			// Outliers are marked before merging, so Build never pairs an outlier with a
			// neighbour.
			builder.MarkOutliers(outlierThreshold);
			return builder.Build(minDistance);
		}

		/// <summary>
		/// Creates the mesh filter by mesh classifier and point values.
		/// </summary>
		/// <param name="classifier">The classifier of filtered points.</param>
		/// <param name="values">The point values.</param>
		/// <param name="outlierThreshold">The maximum allowed probability of the distribution function to the left of the outlier in the corresponding mesh node.</param>
		/// <param name="minDistance">The maximal distance a noised point can move after filtration.</param>
		/// <returns>A new instance of <c>MeshFilter</c>.</returns>
		public static MeshFilter Build(MeshClassifier classifier, RealVector values, double outlierThreshold, double minDistance) {
			var builder = new Builder(classifier, values);
			builder.MarkOutliers(outlierThreshold);
			return builder.Build(minDistance);
		}

		/// <summary>
		/// Creates the mesh filter by mesh classifier, outlier metric and point values.
		/// </summary>
		/// <param name="classifier">The classifier of filtered points.</param>
		/// <param name="metric">The outlier metric.</param>
		/// <param name="values">The point values.</param>
		/// <param name="outlierThreshold">The maximum allowed probability of the distribution function to the left of the outlier in the corresponding mesh node.</param>
		/// <param name="minDistance">The maximal distance a noised point can move after filtration.</param>
		/// <returns>A new instance of <c>MeshFilter</c>.</returns>
		public static MeshFilter Build(MeshClassifier classifier, IOutlierMetric metric, RealVector values, double outlierThreshold, double minDistance) {
			var builder = new Builder(classifier, values, metric);
			builder.MarkOutliers(outlierThreshold);
			return builder.Build(minDistance);
		}

		/// <summary>
		/// Auxiliary class which helps to build filters.
		/// </summary>
		[Serializable]
		public sealed class Builder {
			/// <summary>
			/// filteredFlag must stay 0. A new mask is all zero, so every point starts as kept, and
			/// Build detects already marked points with mask != 0.
			/// </summary>
			private const byte filteredFlag = 0;
			private const byte nearFlag = 1;
			private const byte outlierFlag = 2;

			private MeshClassifier classifier;
			private double[] probabilities;
			private byte[] mask;

			/// <summary>
			/// Constructs a <c>Builder</c> instance.
			/// </summary>
			/// <param name="mesh">The set of points to filtrate.</param>
			/// <param name="threshold">The threshold for <a href="MESHCLASSIFIER.html">MeshClassifier</a> construction.</param>
			/// <param name="values">The values of points.</param>
			/// <remarks>
			/// The default metric is used by the filter.
			/// </remarks>
			public Builder(IRealMesh mesh, double threshold, RealVector values) : this(MeshClassifier.Build(mesh, threshold), values) {
			}

			/// <summary>
			/// Constructs a <c>Builder</c> instance.
			/// </summary>
			/// <param name="classifier">The <c>MeshClassifier</c> of points to filtrate.</param>
			/// <param name="values">The values of points.</param>
			/// <remarks>
			/// The default metric is used by the filter.
			/// </remarks>
			public Builder(MeshClassifier classifier, RealVector values) : this(classifier, values, new OutlierMetric()) {
			}

			/// <summary>
			/// Constructs a <c>Builder</c> instance.
			/// </summary>
			/// <param name="classifier">The <c>MeshClassifier</c> of points to filtrate.</param>
			/// <param name="values">The values of points.</param>
			/// <param name="metric">The outlier detection metric.</param>
			public Builder(MeshClassifier classifier, RealVector values, IOutlierMetric metric) {
				this.classifier = classifier;
				var count = classifier.Count;
				probabilities = new double[count];
				for (var i = 0; i < count; ++i)
					probabilities[i] = classifier.OutlierProbability(i, metric, values);
				mask = new byte[count];
			}

			/// <value>The classifier used for construction of the filter.</value>
			public MeshClassifier Classifier {
				get {
					return classifier;
				}
			}
			/// <summary>
			/// Gets the probability for the point to be outlier.
			/// </summary>
			/// <param name="i">The index of mesh node.</param>
			/// <returns>The probability for the node to be outlier.</returns>
			public double OutlierProbability(int i) {
				return probabilities[i];
			}
			/// <summary>
			/// Unconditionally marks a point as outlier.
			/// </summary>
			/// <param name="i">The index of point.</param>
			public void MarkOutlier(int i) {
				mask[i] = outlierFlag;
			}
			/// <summary>
			/// Marks as outliers all points whose outlier probability is greater than or equal to the specified threshold.
			/// </summary>
			/// <param name="threshold">The probability of outlier appearance.</param>
			public void MarkOutliers(double threshold) {
				var count = mask.Length;
				// Marks are only set, never cleared, so calls with different thresholds
				// accumulate. A probability equal to threshold counts as an outlier.
				while (--count >= 0)
					if (probabilities[count] >= threshold)
						mask[count] = outlierFlag;
			}
			/// <summary>
			/// Builds the filter.
			/// </summary>
			/// <param name="minDistance">The the maximal distance a noised point can move after filtration.</param>
			/// <returns>The filter with the given minimal distance.</returns>
			public MeshFilter Build(double minDistance) {
				var count = mask.Length;
				int i, j, k, l;
				double p, q;
				int nOutliers, nNear;
				// For each still-kept node, only the lowest outlier probability survives among it
				// and its unmarked neighbours within minDistance; the others become near nodes.
				// Marked nodes are never revisited or restored.
				for (l = 0; l < count; ++l) {
					if (mask[l] != 0)
						continue;
					nNear = classifier.GetNeighborCount(l, minDistance);
					if (nNear == 0)
						continue;
					k = l;
					p = probabilities[l];
					for (j = 0; j < nNear; ++j) {
						i = classifier.GetDistance(l, j).SecondIndex;
						if (mask[i] != 0)
							continue;
						// A neighbour with equal or higher probability is dropped, so ties keep
						// the current best. With l at 0.3 and neighbours at 0.5, 0.1 and 0.2: 0.5
						// is dropped, 0.1 displaces l, then 0.2 is dropped, leaving only 0.1.
						if ((q = probabilities[i]) >= p)
							mask[i] = nearFlag;
						else {
							// The displaced best may be l itself; once marked, it is skipped by
							// the outer loop.
							mask[k] = nearFlag;
							k = i;
							p = q;
						}
					}
				}
				// A counting pass sizes the indexers before they are filled.
				nNear = nOutliers = 0;
				for (j = 0; j < count; ++j)
					switch (mask[j]) {
					case nearFlag:
						++nNear;
						continue;
					case outlierFlag:
						++nOutliers;
						continue;
					}
				var nearJ = Indexer.NewIndexer(count - 1, nNear);
				var outliersJ = Indexer.NewIndexer(count - 1, nOutliers);
				MeshFilter filter;
				// When nothing is removed, FilteredNodes is null and the original classifier is
				// kept, while the outlier and near indexers are empty.
				if (nOutliers + nNear == 0)
					filter = new MeshFilter(null, outliersJ, nearJ, classifier);
				else {
					var indJ = Indexer.NewIndexer(count - 1, count - nNear - nOutliers);
					k = nOutliers = nNear = 0;
					// Each indexer receives its indices in ascending order.
					for (l = 0; l < count; ++l)
						switch (mask[l]) {
						case filteredFlag:
							indJ[k++] = l; break;
						case nearFlag:
							nearJ[nNear++] = l; break;
						case outlierFlag:
							outliersJ[nOutliers++] = l; break;
						}
					// The subclassifier is restricted to the kept nodes, so Count then refers only
					// to them.
					filter = new MeshFilter(indJ, outliersJ, nearJ, classifier.Subclassifier(indJ));
				}
				// The builder releases its arrays, so Build can run only once per builder, and no
				// marking can follow it.
				probabilities = null;
				mask = null;
				return filter;
			}
		}
	}
}
