using System;
using System.Collections;

namespace PelneLio.Mining
{
	//***********************************************************
	/// <summary>
	/// Few input variables used as a single variable
	/// </summary>
	[Serializable]
	public sealed class CompoundVariable: System.ICloneable
	{
		/// <summary>Indices of variables</summary>
		private Indexer indices;
		/// <summary>Multiples of variables</summary>
		private double[] data;

		//..........................................................

		public CompoundVariable(int index)
			: this(index, 1.0)
		{
		}

		public CompoundVariable(int index, double multiple)
		{
			indices = Indexer.NewIndexer(index, index, 1);
			indices[0] = index;
			data = new double[1] {multiple};
		}


		/// <summary>
		/// General constructor given the length and indices and multiples of
		/// the cells
		/// </summary>
		public CompoundVariable(Indexer indices, double[] data, int count)
		{
			EnsureCount(count);
			// The SortedList is keyed by variable index. Repeated indices merge by summing their
			// multiples, and the keys come out in ascending order. For example, indices {3,1,3}
			// with data {1,2,4} give 1→2 and 3→5.
			SortedList variables = new SortedList(2*count);
			AddVariable(variables, indices, data, 1.0, count);
			PrepareCompoundVariable(variables);
		}


		/// <summary>
		/// Construct the compound variable by the weighted replica of the
		/// argument
		/// </summary>
		public CompoundVariable(CompoundVariable variable, double multiple)
		{
			int L = variable.indices.Length;
			indices = (Indexer)variable.indices.Clone();
			data = new double [L];
			VectorAlgebra.Assign(data, 0, 1, variable.data, 0, 1, multiple, L);
		}


		/// <summary>
		/// Construct the compound variable from given few variables multiplied
		/// by given multiples
		/// </summary>
		public CompoundVariable(CompoundVariable[] variables, double[] data, int count)
		{
			EnsureCount(count);
			SortedList vars = new SortedList(2*count);
			CompoundVariable v;

			for(int i = 0; i < count; i++)
			{
				v = variables[i];
				// Each variable's multiples are scaled by data[i] before merging.
				AddVariable(vars, v.indices, v.data, data[i],
					v.indices.Length);
			}
			PrepareCompoundVariable(vars);
		}

		//..........................................................

		/// <summary>
		/// Indices of variables
		/// </summary>
		public Indexer Indices
		{
			get{return indices;}
		}

		/// <summary>
		/// Multiples of variables
		/// </summary>
		public double[] Data
		{
			get{return data;}
		}

		/// <summary>
		/// How many variables an object use
		/// </summary>
		public int Count
		{
			get{return indices.Length;}
		}

		/// <summary>
		/// Clone this object
		/// </summary>				
		public object Clone()
		{
			CompoundVariable result =  (CompoundVariable)MemberwiseClone();
			result.indices = (Indexer)indices.Clone();
			result.data = (double[])data.Clone();
			return result;
		}

		//..........................................................
		/// <summary>
		/// Update the map of variables by given list of initial variables
		/// to join together
		/// </summary>
		private void AddVariable(SortedList vars, Indexer indices,
								double[] data, double multiple, int count)
		{
			object o;
			int k;

			for(int i = 0; i < count; i++)
			{
				k = indices[i];
				o = vars[k];
				// A missing key reads as null from the SortedList, so its sum starts at zero.
				vars[k] = ((o == null)? 0.0: (double)o) + multiple*data[i];
			}
		}

		/// <summary>
		/// Make the description of variable weights and indices into the
		/// compact representation
		/// </summary>
		private void PrepareCompoundVariable(SortedList vars)
		{
			int count = vars.Count;

			// Since the keys are sorted, the first and last keys are the smallest and largest
			// indices. Entries that merge to zero weight are kept.
			indices = Indexer.NewIndexer((int)vars.GetKey(0),
				(int)vars.GetKey(count-1), count);
			data = new double[count];

			IDictionaryEnumerator dictionaryEnumerator = vars.GetEnumerator();
			for(int i = 0; dictionaryEnumerator.MoveNext(); i++)
			{
				indices[i] = (int)dictionaryEnumerator.Key;
				data[i] = (double)dictionaryEnumerator.Value;
			}
		}

		/// <summary>
		/// Common verification utility
		/// </summary>
		private void EnsureCount(int count)
		{
			// Rejecting zero guarantees that PrepareCompoundVariable sees at least one key.
			if (count <= 0)
				throw new ArgumentException
					("Non-positive count specified: " + count);
		}
	}
}
