/*
 * Measures the user-mode CPU time of the current process since construction or the last Restart,
 * and formats it as seconds with millisecond precision.
 */
using System;
using System.Diagnostics;

namespace Bravania.Util
{
  //  Usefull utility to measure CPU time elapsed.

  public sealed class TimeCounter
  {	  
    public TimeCounter ()
    {
      Restart ();
    }
    public void Restart ()
    {
      startTime = Process.GetCurrentProcess().UserProcessorTime;
    }
    public TimeSpan Time ()
    {
      return Process.GetCurrentProcess().UserProcessorTime - startTime;    
    }
    public override string ToString ()
    {
      return ToString (Time());
    }
    public string ToString (int n)
    {
      return ToString (Time(), n);
    }
    public static string ToString (TimeSpan t)
    {
      // A tick is 100 ns, so adding 5000 and dividing by 10000 rounds to whole milliseconds. The
      // format puts a literal dot before the last three digits, so 1234 ms gives 1.234.
      return ((t.Ticks + 5000L) / 10000L).ToString ("0'.'000");
    }
    public static string ToString (TimeSpan t, int n)
    {
      // This also divides by n, giving the rounded time of one of n repetitions.
      return ((t.Ticks + 10000L * n / 2) / (10000L * n)).ToString ("0'.'000");
    }
    
    //  Private variables
     
    TimeSpan startTime;
  }
}
