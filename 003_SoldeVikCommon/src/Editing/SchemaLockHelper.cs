using System;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Common.Editing
{
    /// <summary>
    /// This class provides a simple means for obtaining an exclusive schema lock on an
    /// object using a C#/C++ <c>using</c> (or VB.NET <c>With</c>) block and automatically
    /// returning to a shared schema lock when leaving that block.
    /// </summary>
    public sealed class SchemaLockHelper : IDisposable
    {
        private readonly ISchemaLock m_pSchemaLock;

        /// <summary>
        /// Constructor, obtains an exclusive schema lock on the object.
        /// </summary>
        /// <param name="schemaLock"></param>
        public SchemaLockHelper(ISchemaLock schemaLock)
        {
            // Null is rejected up front so that Dispose never works on a missing lock.
            if (null == schemaLock)
            {
                throw new ArgumentNullException("schemaLock");
            }
            m_pSchemaLock = schemaLock;
            // The lock is taken in the constructor. If it fails, the exception is thrown before
            // the using block is entered, so Dispose is never called.
            m_pSchemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
        }

        /// <summary>
        /// Returns the object to a shared schema lock. Place the instance of this
        /// class within a C# <c>using</c> block or VB.NET <c>With</c> block and it will
        /// be called automatically.
        /// </summary>
        public void Dispose()
        {
            // downgrades the exclusive lock to a shared schema lock
            m_pSchemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
        }
    }
}
