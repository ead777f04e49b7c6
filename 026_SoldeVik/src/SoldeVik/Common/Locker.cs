/*
 * Counts outstanding holds with interlocked operations; IsOpen is true only when every AcquireLock
 * has been matched by a ReleaseLock.
 */
using System;
using System.Threading;

namespace SoldeVik.Common
{
	[Serializable]
	public sealed class Locker
	{
		private long _count;

		public bool IsOpen => Interlocked.Read(ref _count) == 0;

		public void AcquireLock()
		{
			Interlocked.Increment(ref _count);
		}

		public void ReleaseLock()
		{
			Interlocked.Decrement(ref _count);
		}
	} 
}
