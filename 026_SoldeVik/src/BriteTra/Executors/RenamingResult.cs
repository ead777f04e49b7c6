/*
 * Two-valued rename outcome; Success is zero, the default value.
 */
namespace BriteTra.Executors
{
  public enum RenamingResult
  {
    Success = 0,
    Error = 1
  }
}
