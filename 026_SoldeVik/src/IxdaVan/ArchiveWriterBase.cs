/*
 * Abstract base for archive writers that records whether the object is disposed and checks that a
 * directory or file exists, throwing ObjectDisposedException once disposed and the not-found
 * exceptions otherwise.
 */
using System;
using System.IO;

namespace IxdaVan
{
    internal abstract class ArchiveWriterBase : IDisposable {
        internal const string ArchiveExtension = ".zip";
        private bool isDisposed;

        protected bool IsDisposed {
            get { return isDisposed; }
            private set { isDisposed = value; }
        }

        ~ArchiveWriterBase() {
            Dispose(false);
        }

        /// <summary>
        /// The disposed check runs first, so a disposed writer reports that before any missing
        /// path.
        /// </summary>
        public virtual void EnsureDirectoryExists(string path) {

            ThrowIfDisposed();
            if (!Directory.Exists(path)) throw new DirectoryNotFoundException();

        }

        public virtual void EnsureFileExists(string path) {

            ThrowIfDisposed();
            if (!File.Exists(path)) throw new FileNotFoundException();

        }

        public void Dispose(){
            // Suppressing finalization stops the finalizer from calling Dispose(false) again.
            Dispose(true); GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false and Dispose() passes true.
        /// </summary>
        protected virtual void Dispose(bool disposing) {

            if (!IsDisposed) IsDisposed = true;

        }

        private void ThrowIfDisposed(){
            if (IsDisposed) throw new ObjectDisposedException(GetType().FullName);
        }
    }
}
