using System;
using PelneLio;

namespace Bravania.Matrices
{
  //  Gives an implementation of IRealMatrix interface to represent
  //  a transposed multiplication operator.

  [Serializable]
  public sealed class TransposedMatrix : IRealMatrix
  {
    //  Constructors and related methods

    public TransposedMatrix (IRealMatrix matrix)
    {
      this.matrix = matrix;
    }

    //  IRealMatrix implementation
    //  Methods may produce NullReference and DimensionMismatch exceptions

    public void Multiply (RealVector source, RealVector target)
    {
      matrix.MultiplyT (source, target);
    }
    public void MultiplyT (RealVector source, RealVector target)
    {
      matrix.Multiply (source, target);
    }

    public int NRows
    {
      get
      {
        return matrix.NColumns;
      }
    }
    public int NColumns
    {
      get
      {
	return matrix.NRows;
      }
    }

    //  Private variables

    IRealMatrix matrix;
  }
}
