/*
 * Read or write access choice; Read is zero, the default.
 */
namespace BriteTra.ExtractMap
{
  public enum FileAccessMode
  {
    Read,
    Write
  }
}
