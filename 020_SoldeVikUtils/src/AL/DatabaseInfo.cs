/*
 * Holds optional database limits, such as name lengths, counts and text length, plus a nested set
 * of numeric field precision and scale ranges; setters are internal, so only code in this assembly
 * fills them, and any limit left unset stays null.
 */
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;


namespace SoldeVik.Utils.AL
{
  public class DbInfo
  {

    public int? MaxDatabaseNameLength { get; internal set; }

    public int? MaxTableNameLength { get; internal set; }

    public int? MaxTableAliasLength { get; internal set; }

    public int? MaxFieldNameLength { get; internal set; }

    public int? MaxIndexNameLength { get; internal set; }

    public int? MaxFieldCount { get; internal set; }

    public int? MaxTableCount { get; internal set; }

    public int? MaxRowCount { get; internal set; }

    public int? MaxTextFieldLength { get; internal set; }

    /// <summary>
    /// Null until assigned, including on Empty.
    /// </summary>
    public DbFieldsInfo FieldsInfo { get; internal set; }

    /// <summary>
    /// One shared instance on which every limit and FieldsInfo are null.
    /// </summary>
    public static DbInfo Empty = new DbInfo();

  }

  public class DbFieldsInfo
  {

    /// <summary>
    /// Each numeric field type has a min and max precision; float and double also carry a scale
    /// range.
    /// </summary>
    public int? MinShortFieldPrecision { get; internal set; }

    public int? MaxShortFieldPrecision { get; internal set; }

    public int? MinLongFieldPrecision { get; internal set; }

    public int? MaxLongFieldPrecision { get; internal set; }

    public int? MinFloatFieldPrecision { get; internal set; }

    public int? MaxFloatFieldPrecision { get; internal set; }

    public int? MinDoubleFieldPrecision { get; internal set; }

    public int? MaxDoubleFieldPrecision { get; internal set; }

    public int? MinFloatFieldScale { get; internal set; }

    public int? MaxFloatFieldScale { get; internal set; }

    public int? MinDoubleFieldScale { get; internal set; }

    public int? MaxDoubleFieldScale { get; internal set; }

  }

}
