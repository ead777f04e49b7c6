    namespace IxdaVan
    {
        using System;

        using log4net;

        using ESRI.ArcGIS.Geometry;
        using ESRI.ArcGIS.Geodatabase;
        using SoldeVik.Utils;

        /// <summary>
        /// Takes an exclusive lock on a <see cref="ISchemaLock"/> and returns it to a shared lock
        /// when the scope is disposed.
        /// </summary>
        internal sealed class SchemaLockScope : System.IDisposable
        {

            /// <summary>
            /// Defines the schema lock
            /// </summary>
            private readonly ISchemaLock schemaLock;

            /// <summary>
            /// Initializes a new instance of the <see cref="SchemaLockScope"/> class.
            /// </summary>
            /// <param name="schemaLock">The <see cref="ISchemaLock"/></param>
            public SchemaLockScope(ISchemaLock schemaLock)
            {
                if (schemaLock != null)
                {
                    (this.schemaLock = schemaLock).ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                }
            }

            public void Dispose()
            {
                if (schemaLock != null)
                {
                    schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                }
            }

        }
    }
