/*
 * Gives a file path a persistable name object. The path is written to and read from a stream as
 * one string, and each subclass supplies Open to load it.
 */
using System;
using System.IO;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop
{
    public abstract class BaseObjectName : IName, IPersistStream, IPersist
    {
        protected string _path;

        public BaseObjectName() { }

        public BaseObjectName(string path)
        {
            _path = path;
        }

        public string NameString
        {
            // Combining with an empty string yields the stored path unchanged; the setter discards
            // its value.
            get { return Path.Combine(_path, "");  }
            set { }
        }

        public void GetClassID(out Guid pClassID)
        {
            // Uses the runtime type, so each subclass reports the Guid from its own attribute.
            pClassID = GetType().GUID;
        }

        public void IsDirty() { }

        public void Load(IStream pstm)
        {
            // Must read exactly what Save writes, one string, in the same order.
            _path = pstm.ReadString();
        }

        public void Save(IStream pstm, int fClearDirty)
        {
            pstm.WriteString(_path);
        }

        public abstract object Open();

        public void GetSizeMax(out _ULARGE_INTEGER pcbSize)
        {
            // Reports a fixed 1024-byte bound regardless of path length.
            pcbSize = new _ULARGE_INTEGER { QuadPart = 1024 };
        }
    }
}
