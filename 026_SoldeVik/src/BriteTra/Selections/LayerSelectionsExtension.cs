/*
 * Stores a list of named selection queries for one layer through the COM IPersistStream interface,
 * and lets callers add, find, rename and remove them. The public members change the in-memory list
 * and set a dirty flag, which IsDirty reports and Save clears when asked. Save writes a marker, a
 * flag, the query count and the layer UID, then each query's name, expression, UID, feature count
 * and feature IDs. Load reads that layout back and also accepts a layout without the marker, which
 * starts with the query count and has no per-query feature counts. Each read goes through
 * ReadBytes, which checks the length against the bytes left in the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Common;
using IxdaVan;
using BriteTra.Resources;

namespace BriteTra.Selections
{
    /// <summary>
    /// GetClassID returns the Guid set here through GetType().GUID, and ComVisible and ProgId
    /// expose the class to COM under that identity.
    /// </summary>
    [Guid("1ABDA285-8B14-4DF6-90C5-AE603E0FD6C0")]
    [ComVisible(true)]
    [ProgId("BriteTra.Selections.LayerSelectionsExtension")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class LayerSelectionsExtension : IPersistStream, IPersist, IXtLayerExtensionState
    {
        #region Private Members (Extension fields)

        /// <summary>
        /// Queries in insertion order: Save writes them in this order, Load adds them in this
        /// order, and the indexes taken by get_Name, set_Name, get_Expression, get_UID and the
        /// indexer refer to it.
        /// </summary>
        readonly List<SelectionQueryItem> _queries;
        /// <summary>
        /// Set by every member that changes a query or the list; only Save clears it, and only when
        /// fClearDirty is nonzero, while Load leaves it as it is.
        /// </summary>
        bool _isDirty;
        string _layerUID;

        #endregion

        #region Constructor

        public LayerSelectionsExtension()
        {
            // Each new instance gets a fresh 32-hex-digit UID (format N drops the hyphens); Load
            // replaces it with the stored value.
            this.LayerUID = Guid.NewGuid().ToString("N");
            this._queries = new List<SelectionQueryItem>();
        }

        #endregion

        #region Interface Adapters

        void IPersistStream.GetSizeMax(out _ULARGE_INTEGER pcbSize)
        {
            throw new NotImplementedException();
        }

        void IPersistStream.IsDirty()
        {
            // A clean state is signalled by throwing a COMException whose HRESULT is 1 (S_FALSE),
            // which interop hands back to the COM caller; returning normally yields S_OK, meaning
            // there are unsaved changes.
            if (this._isDirty == false)
                throw new COMException(string.Empty, 1);
        }

        void IPersistStream.Load(IStream pstm)
        {
            int queriesCount, featuresCount;
            string name, id, expression;

            Logger.Info("Loading Saved Queries.");
            
            try
            {
                System.Runtime.InteropServices.ComTypes.IStream stream = (System.Runtime.InteropServices.ComTypes.IStream)pstm;
                // Total stream size minus the current position; each ReadBytes call subtracts from
                // this, so a corrupt length prefix is rejected before any allocation.
                long remaining = GetRemainingBytes(stream);
                IntPtr pcbRead = new IntPtr();
                byte[] array = ReadBytes(stream, 4, pcbRead, ref remaining);

                featuresCount = -1; // Features count is not stored.

                // The first four bytes are either the format marker or, in the unmarked layout,
                // the query count itself; BitConverter uses machine byte order, the same as Save.
                queriesCount = BitConverter.ToInt32(array, 0);

                // Format marker: features count flag and queries count follow.
                if (queriesCount == -0x0F0F0F10)
                {
                    // Marked layout: a flag read into featuresCount (Save writes 2), then the real
                    // query count; any flag other than -1 makes every query carry its own feature
                    // count.
                    array = ReadBytes(stream, 4, pcbRead, ref remaining);
                    featuresCount = BitConverter.ToInt32(array, 0);
                    
                    array = ReadBytes(stream, 4, pcbRead, ref remaining);
                    queriesCount = BitConverter.ToInt32(array, 0);
                }

                // A byte-length prefix, then the UTF-16 layer UID; for example, a 32-character UID
                // has a prefix of 64.
                array = ReadBytes(stream, 4, pcbRead, ref remaining);

                array = ReadBytes(stream, BitConverter.ToInt32(array, 0), pcbRead, ref remaining);
                LayerUID = Encoding.Unicode.GetString(array);

                // Each query is three length-prefixed UTF-16 strings (name, expression, UID), an
                // optional feature count, then a count of feature IDs followed by that many 4-byte
                // IDs.
                for (int index = 0; index < queriesCount; index++)
                {
                    array = ReadBytes(stream, 4, pcbRead, ref remaining);

                    array = ReadBytes(stream, BitConverter.ToInt32(array, 0), pcbRead, ref remaining);
                    name = Encoding.Unicode.GetString(array);

                    array = ReadBytes(stream, 4, pcbRead, ref remaining);

                    array = ReadBytes(stream, BitConverter.ToInt32(array, 0), pcbRead, ref remaining);
                    expression = Encoding.Unicode.GetString(array);

                    array = ReadBytes(stream, 4, pcbRead, ref remaining);

                    array = ReadBytes(stream, BitConverter.ToInt32(array, 0), pcbRead, ref remaining);
                    id = Encoding.Unicode.GetString(array);

                    // Empty strings become null, the reverse of Save, which writes null as an
                    // empty string, so a null field comes back as null; LayerUID gets no such
                    // mapping and loads as an empty string.
                    SelectionQueryItem selq = new SelectionQueryItem((name.Length > 0) ? name : null, (expression.Length > 0) ? expression : null, (id.Length > 0) ? id : null);

                    if (featuresCount != -1)
                    {
                        array = ReadBytes(stream, 4, pcbRead, ref remaining);
                        selq.FeaturesCount = BitConverter.ToInt32(array, 0);
                    }

                    array = ReadBytes(stream, 4, pcbRead, ref remaining);
                    
                    int featuresIDsCount = BitConverter.ToInt32(array, 0);
                    
                    for (int j = 0; j < featuresIDsCount; j++)
                    {
                        array = ReadBytes(stream, 4, pcbRead, ref remaining);
                        int featureId = BitConverter.ToInt32(array, 0);

                        selq.AddFeatureID(featureId);
                    }
                    
                    // A query is added only after all its fields are read, so a failure partway
                    // through drops that query while earlier ones stay in the list.
                    _queries.Add(selq);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including InvalidDataException from ReadBytes, is logged and not
                // rethrown, so the COM caller sees the load return normally.
                Trace.WriteLine(ex.ToString());
                Logger.Error(ex, "Failed to load Saved Queries.");
            }
        }

        void IPersistStream.Save(IStream pstm, int fClearDirty)
        {
            try
            {
                System.Runtime.InteropServices.ComTypes.IStream stream = (System.Runtime.InteropServices.ComTypes.IStream)pstm;
                // Save has only this marked layout, so Load takes the branch that reads per-query
                // feature counts.
                byte[] data = BitConverter.GetBytes((int)-0x0F0F0F10); // Format marker.
                stream.Write(data, data.Length, IntPtr.Zero);

                data = BitConverter.GetBytes(2); // Features count is stored.
                stream.Write(data, data.Length, IntPtr.Zero);

                data = BitConverter.GetBytes(QueriesCount);
                stream.Write(data, data.Length, IntPtr.Zero);

                // A null UID is written as a zero length prefix with no bytes.
                data = Encoding.Unicode.GetBytes(LayerUID ?? string.Empty);
                stream.Write(BitConverter.GetBytes(data.Length), 4, IntPtr.Zero);
                stream.Write(data, data.Length, IntPtr.Zero);

                foreach (SelectionQueryItem selq in _queries)
                {
                    data = Encoding.Unicode.GetBytes(selq.Name ?? string.Empty);
                    stream.Write(BitConverter.GetBytes(data.Length), 4, IntPtr.Zero);
                    stream.Write(data, data.Length, IntPtr.Zero);

                    data = Encoding.Unicode.GetBytes(selq.Expression ?? string.Empty);
                    stream.Write(BitConverter.GetBytes(data.Length), 4, IntPtr.Zero);
                    stream.Write(data, data.Length, IntPtr.Zero);

                    data = Encoding.Unicode.GetBytes(selq.UID ?? string.Empty);
                    stream.Write(BitConverter.GetBytes(data.Length), 4, IntPtr.Zero);
                    stream.Write(data, data.Length, IntPtr.Zero);

                    // Written for every query because the flag above is not -1; Load expects it
                    // between the UID and the ID count.
                    data = BitConverter.GetBytes(selq.FeaturesCount);
                    stream.Write(data, data.Length, IntPtr.Zero);

                    // Count() enumerates FeatureIDs, and the IDs follow as 4-byte values in the
                    // same enumeration order.
                    data = BitConverter.GetBytes(selq.FeatureIDs.Count());
                    stream.Write(data, data.Length, IntPtr.Zero);

                    foreach (int fid in selq.FeatureIDs)
                    {
                        data = BitConverter.GetBytes(fid);
                        stream.Write(data, data.Length, IntPtr.Zero);
                    }
                }

                // The dirty flag clears only when the caller asks and only after every write has
                // succeeded; an exception skips this step and leaves the flag set.
                if (Convert.ToBoolean(fClearDirty))
                    this._isDirty = false;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so bytes already written stay in the stream.
                Trace.WriteLine(ex.ToString());
                Logger.Error(ex, "Failed to save Saved Queries.");
            }
        }

        public void GetClassID(out Guid pClassID)
        {
            pClassID = this.GetType().GUID;
        }

        #endregion

        #region Public Members
        /// <summary>
        /// Gets queries count.
        /// </summary>
        public int QueriesCount
        {
            get
            { 
                return this._queries.Count;
            }
        }

        /// <summary>
        /// Gets or sets layer unique identifier.
        /// </summary>
        public string LayerUID
        {
            get
            {
                return this._layerUID;
            }
            set
            {
                this._layerUID = value;
            }
        }

        /// <summary>
        /// Checks if queries list is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return _queries == null || _queries.Count == 0;
            }
        }
        /// <summary>
        /// Add new query.
        /// </summary>
        /// <param name="name">Query name.</param>
        /// <param name="expression">Query expression.</param>
        /// <param name="uid">Query unique identifier.</param>
        public SelectionQueryItem Add(string name, string expression, string uid)
        {
            // UIDs are compared case-insensitively, so "AB" and "ab" clash, and two null UIDs also
            // count as equal; a clash returns null and leaves both the list and the dirty flag
            // unchanged.
            SelectionQueryItem selq;

            // Error: Duplicate query
            if (this._queries.Any(x => string.Equals(x.UID, uid, StringComparison.InvariantCultureIgnoreCase)))
                selq = null;
            else
            {
                selq = new SelectionQueryItem(name, expression, uid);
                this._isDirty = true;
                this._queries.Add(selq);
            }

            return selq;
        }
        public void Remove(string uid)
        {
            // Only the first case-insensitive UID match is removed. The method returns at once
            // because changing the list would make the foreach enumerator throw on its next step.
            // If nothing matches, the dirty flag is left alone.
            foreach (SelectionQueryItem selq in _queries)
            {
                if (string.Equals(selq.UID, uid, StringComparison.InvariantCultureIgnoreCase))
                {
                    this._isDirty = true;
                    this._queries.Remove(selq);
                    return;
                }
            }
        }
        public void Clear()
        {
            // Clearing a list that is already empty does not mark the extension dirty.
            if (!(_queries.Count > 0))
                return;

            this._queries.Clear();
            this._isDirty = true;
        }
        public string get_Name(int index)
        {
            CheckQueryIndex(index);
            return this._queries[index].Name;
        }
        public void set_Name(int index, string value)
        {
            CheckQueryIndex(index);
            // string.Equals here is ordinal and case-sensitive, unlike the UID lookups; setting
            // the same name again leaves the dirty flag unchanged.
            if (string.Equals(this._queries[index].Name, value))
                return;

            this._queries[index].Name = value;
            this._isDirty = true;
        }
        public string get_Expression(int index)
        {
            CheckQueryIndex(index);
            return this._queries[index].Expression;
        }
        public string get_UID(int index)
        {
            CheckQueryIndex(index);
            return this._queries[index].UID;
        }

        /* Additional API */
        public SelectionQueryItem this[int index]
        {
            get
            {
                CheckQueryIndex(index);
                return this._queries[index];
            }
        }

        public SelectionQueryItem get_ItemByID(string uid)
        {
            // Linear scan using the same case-insensitive match as Add; returns the first hit, or
            // null if there is none.
            for (int i = 0; i < _queries.Count; i++)
            {
                SelectionQueryItem selq = _queries[i];

                if (string.Equals(selq.UID, uid, StringComparison.InvariantCultureIgnoreCase))
                {
                    return _queries[i];
                }
            }

            return null;
        }

        public IEnumerable<SelectionQueryItem> GetSelectionQueries()
        {
            // Returns the internal list itself, not a copy, so it reflects later Add, Remove and
            // Clear calls.
            return _queries;
        }

        /// <summary>
        /// Create new selection query instance.
        /// </summary>
        /// <returns>New <see cref="SelectionQueryItem"/></returns>
        public SelectionQueryItem CreateSelectionQueryItem()
        {
            // A fresh GUID makes a UID clash in Add practically impossible, so the query is
            // appended with an empty expression and a name generated against the existing names.
            string uid = Guid.NewGuid().ToString("N");

            return Add(SelectionHelpers.GenerateUniqueName(_queries.Select(x => x.Name), Resource.SelectionManagerLayerQueryNameTemplate), string.Empty, uid);
        }

        public void set_Expression(int index, string value)
        {
            CheckQueryIndex(index);
            // The same ordinal no-op check as set_Name.
            if (string.Equals(this._queries[index].Expression, value))
                return;

            this._queries[index].Expression = value;
            this._isDirty = true;
        }

        #endregion

        #region Private Members (Common functions)

        void CheckQueryIndex(int a)
        {
            // Accepts 0 through Count - 1; for a list of 3, an index of 3 or -1 throws
            // ArgumentOutOfRangeException.
            if (a >= 0)
            {
                if (a < _queries.Count)
                    return;
            }
            throw new ArgumentOutOfRangeException(Resource.ErrorArgumentOutOfRange);
        }

        static long GetRemainingBytes(System.Runtime.InteropServices.ComTypes.IStream stream)
        {
            System.Runtime.InteropServices.ComTypes.STATSTG stat;
            // Only cbSize, the total stream length, is used from the statistics.
            stream.Stat(out stat, 1); // STATFLAG_NONAME
            IntPtr position = Marshal.AllocHGlobal(sizeof(long));
            try
            {
                // Seeking 0 bytes from the current position leaves the position unchanged and
                // writes it into the unmanaged buffer; for a 100-byte stream read from position 0
                // the result is 100.
                stream.Seek(0, 1, position); // STREAM_SEEK_CUR
                return stat.cbSize - Marshal.ReadInt64(position);
            }
            finally
            {
                // The buffer is freed even if Seek throws.
                Marshal.FreeHGlobal(position);
            }
        }

        static byte[] ReadBytes(System.Runtime.InteropServices.ComTypes.IStream stream, int length, IntPtr pcbRead, ref long remaining)
        {
            // Rejects negative lengths and any length larger than what is left; with 10 bytes
            // left, a prefix of 40 throws InvalidDataException before the array is allocated.
            if (length < 0 || length > remaining)
                throw new System.IO.InvalidDataException("Invalid data length in stream.");

            byte[] array = new byte[length];
            stream.Read(array, array.Length, pcbRead);
            remaining -= length;
            return array;
        }
        #endregion
    }
}
