using System;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Utils.AL
{
  /// <summary>
  /// Empty cursor.
  /// </summary>
  [Serializable]
  public class EmptyCursor : ICursor
  {
    #region Public methods

    /// <summary>
    /// Returns always -1.
    /// </summary>
    /// <param name="name">Field name.</param>
    /// <returns>Always -1.</returns>
    public int FindField(string name)
    {
      // -1 is the not-found result, so callers treat every field as absent.
      return -1;
    }

    /// <summary>
    /// Returns always null.
    /// </summary>
    /// <returns>Always null.</returns>
    public IRow NextRow()
    {
      // Null ends a row loop at once, so the cursor yields no rows.
      return null;
    }
    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="row">Row.</param>
    public void UpdateRow(IRow row)
    {
    }
    /// <summary>
    /// Does nothing.
    /// </summary>
    public void DeleteRow()
    {
    }
    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="buffer">Row buffer.</param>
    /// <returns>Always null.</returns>
    public object InsertRow(IRowBuffer buffer)
    {
      return null;
    }
    /// <summary>
    /// Does nothing.
    /// </summary>
    public void Flush()
    {
    }
	/// <summary>
	/// Gets the Fields object.
	/// </summary>
	public IFields Fields
	{
	  // A new empty collection on every call; changes made to it are not kept.
	  get { return new Fields(); }
	}

	#endregion
  }
}
