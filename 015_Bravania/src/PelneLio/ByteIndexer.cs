/*
 * Stores integer indices in a byte array, so each entry holds a value from 0 to 255, and hands out
 * views that map a stored index to a position in interleaved multi-component data.
 */
using System;

namespace PelneLio {
	[Serializable]
	public sealed class ByteIndexer : Indexer {
		private byte[] indexer;
		public ByteIndexer(int length) : this(new byte[length]) {
		}
		public ByteIndexer(byte[] indexer) {
			this.indexer = indexer;
		}

		public override int this[int i] {
			get { return indexer[i]; }
			// Unless the code is compiled as checked, the cast keeps only the low eight bits, so
			// 300 is stored as 44.
			set { indexer[i] = (byte) value; }
		}
		public override int Length {
			get { return indexer.Length; }
		}

		public override object Clone() {
			return new ByteIndexer((byte[]) indexer.Clone());
		}
		public override int MinValue {
			get { return Byte.MinValue; }
		}
		public override int MaxValue {
			get { return Byte.MaxValue; }
		}

		public override Array Data {
			get { return indexer; }
		}
		public override void Resize(int length) {
			if (length == indexer.Length)
				return;
			byte[] newIndexer = new byte[length];
			Array.Copy(indexer, newIndexer, Math.Min(indexer.Length, length));
			indexer = newIndexer;
		}

		public override Indexer NewIndexer(int length) {
			return new ByteIndexer(length);
		}

		public override IIndexer ComponentIndexer(int j, int dimension) {
			return new InnerIndexer(indexer, j, dimension);
		}
		/// <summary>
		/// Reads the array it was given, so a later Resize of the owner is not seen; with component
		/// 1 and dimension 3, a stored entry of 4 maps to 13.
		/// </summary>
		private class InnerIndexer : IIndexer {
			byte[] parent;
			int component;
			int dimension;
			public InnerIndexer(byte[] parent, int component, int dimension) {
				this.parent = parent;
				this.component = component;
				this.dimension = dimension;
			}
			public int this[int i] {
				get { return component + parent[i] * dimension; }
			}
			public int Length {
				get { return parent.Length; }
			}
		}
	}
}
