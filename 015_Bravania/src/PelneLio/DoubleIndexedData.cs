/*
 * Presents a double array through an indexer: logical index i reads and writes data[indexer[i]],
 * and Length is the indexer's length, not the array's.
 */
using System;

namespace PelneLio {
	[Serializable] public sealed class DoubleIndexedData : IRealData, IRealArray {
		public DoubleIndexedData (double[] data, IIndexer indexer) {
			this.data = data; this.indexer = indexer;
		}

		/// <summary>
		/// If two indices map to the same slot, Add accumulates both into that shared value.
		/// </summary>
		public double Add (int i, double val) {
			return data[indexer[i]] += val;
		}

		public double Mul (int i, double val) {
			return data[indexer[i]] *= val;
		}

		public double this [int i] {
			get { return data[indexer[i]]; }
			set { data[indexer[i]] = value; }
		}

		public int Length {
			get { return indexer.Length; }
		}

		#region Attributes

		private double[] data;
		private IIndexer indexer;
		#endregion
	}
}
