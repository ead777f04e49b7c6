using System;

namespace PelneLio
{
  //  Gives an implementation of IRealData interface.
  //  It uses floats for storage
  //  and accesses the elements using indexer instance.

  [Serializable]
  public sealed class SingleIndexedData : IRealData
  {
    //  Constructors and related methods

    public SingleIndexedData (float[] data, IIndexer indexer)
    {
      this.data = data;
      this.indexer = indexer;
    }

    //  IRealArray implementation
    //  All methods may produce IndexOutOfRangeException

    public double Add (int i, double val)
    {
      // Returns the unrounded double sum, which may differ from the stored value. For example, 1.0
      // + 1e-9 returns 1.000000001 but stores 1.0f.
      i = indexer[i];
      val += data[i];
      data[i] = (float) val;
      return val;
    }
    public double Mul (int i, double val)
    {
      i = indexer[i];
      val *= data[i];
      data[i] = (float) val;
      return val;
    }

    //  IRealData implementation
    //  All methods may produce IndexOutOfRangeException

    public double this [int i]
    {
      get
      {
        return data[indexer[i]];
      }
      set
      {
        data[indexer[i]] = (float) value;
      }
    }

    /// <summary>
    /// The length is the indexer's, not the array's.
    /// </summary>
    public int Length
    {
      get
      {
        return indexer.Length;
      }
    }

    //  Private variables

    float[] data;
    IIndexer indexer;
  }
}
