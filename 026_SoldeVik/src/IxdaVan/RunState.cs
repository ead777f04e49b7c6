/*
 * Run states numbered 0 to 5; None is the default value.
 */
namespace IxdaVan
{
  internal enum RunState
  {
    None = 0,
    Starting = 1,
    Running = 2,
    Paused = 3,
    Stopped = 4,
    Failed = 5
  }
}
