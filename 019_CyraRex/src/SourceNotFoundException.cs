using System;

namespace CyraRex
{
    /// <summary>
    /// Thrown by copy and move when their source is neither a folder nor a file.
    /// </summary>
    class SourceNotFoundException : Exception
    {
        public SourceNotFoundException(string path)
            : base(string.Format("Source {0} doesn't exist.", path))
        {
        }
    }
}
