/*
 * Provides a one-holder lock over a SemaphoreSlim of count one, taken either by blocking or by
 * awaiting. Each acquire returns a disposable whose Dispose releases the semaphore, so the held
 * section belongs in a using block. The lock is not reentrant: acquiring again before disposing
 * waits forever.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Threading;

namespace IxdaVan
{
    class AsyncLock
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        public IDisposable Acquire()
        {
            var releaser = new LockReleaser(this);
            _semaphore.Wait();
            return releaser;
        }

        public async Task<IDisposable> AcquireAsync()
        {
            var releaser = new LockReleaser(this);
            await _semaphore.WaitAsync();
            return releaser;
        }

        public TaskAwaiter<IDisposable> GetAcquireAwaiter()
        {
            return AcquireAsync().GetAwaiter();
        }

        private class LockReleaser : IDisposable
        {
            private AsyncLock _owner;

            public LockReleaser(AsyncLock toRelease)
            {
                _owner = toRelease;
            }

            /// <summary>
            /// Call this once per acquisition, because it clears _owner after releasing.
            /// </summary>
            public void Dispose()
            {
                _owner._semaphore.Release();
                _owner = null;
            }
        }
    }
}
