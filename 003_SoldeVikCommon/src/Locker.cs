using System;
using System.Threading;

namespace SoldeVik.Common
{
    /// <summary>
    /// This class is a wrapper around a simple mutex-like lock.
    /// </summary>
    [Serializable]
    public class Locker
    {
        #region Fields

        long _count;
        
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the Locker class 
        /// with default
        /// parameters.
        /// </summary>
        public Locker()
        {
            _count = 0;
        }

        #endregion

        #region Properties - internal state

        /// <summary>
        /// Indicates whether the lock is off.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // Interlocked.Read keeps the 64-bit read atomic in a 32-bit process.
                return Interlocked.Read(ref _count) == 0;
            }
        }

        #endregion

        #region Methods for synchronizing switching of the state

        /// <summary>
        /// This method puts the lock on.
        /// </summary>
        public void AcquireLock()
        {
            // Nested acquires stack; the lock stays closed until each one is released. Nothing
            // here blocks or waits.
            Interlocked.Increment(ref _count);
        }

        /// <summary>
        /// This method puts the lock off.
        /// </summary>
        public void ReleaseLock()
        {
            // Pair each call with AcquireLock. The count is not clamped, so an unmatched release
            // leaves it negative and IsOpen false.
            Interlocked.Decrement(ref _count);
        }

        #endregion
    }
}
