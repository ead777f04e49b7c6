/*
 * Name-check outcomes; Valid is zero and so the default value.
 */
namespace BriteTra.Executors
{
  public enum NameValidationState
  {
    Valid = 0,
    TheSame = 1,
    Empty = 2,
    Incorrect = 3
  }
}
