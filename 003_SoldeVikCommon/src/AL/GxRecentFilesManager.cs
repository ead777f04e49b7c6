/*
 * Keeps a bounded list of catalog object paths as a recent-files history and stores it through
 * ConfigurationManager. The single instance is built on first access and loads the stored depth
 * and entries at that point. Each Add, Remove or Clean that changes the list writes both values
 * back at once. Entries are kept oldest first: new paths go to the end, and once the list is
 * longer than the depth, the oldest are cut from the front. The list is stored in
 * binary-serialized form, and on load a binder admits only a string list or a string array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ESRI.ArcGIS.Catalog;
using SoldeVik.Utils.AL;

namespace SoldeVik.Common.AL
{
    public class GxRecentFilesManager : IEnumerable<string>
    {
        /// <summary>
        /// Built lazily by Instance, since the constructor is private.
        /// </summary>
        private static GxRecentFilesManager s_instance;

        /// <summary>
        /// Maximum number of entries kept; 30 by default, and LoadSettings may replace it with the
        /// stored value.
        /// </summary>
        private int m_historyDeep = 30;
        /// <summary>
        /// Paths in insertion order with the oldest at index 0; Add checks Contains, so a path
        /// never appears twice.
        /// </summary>
        private readonly List<string> m_historyEntries = new List<string>();

        #region Constructor

        private GxRecentFilesManager()
        {
            LoadSettings();
        }

        #endregion

        #region Properties

        public static GxRecentFilesManager Instance
        {
            // The first read builds the instance, which runs LoadSettings; later reads return that
            // same object.
            get { return s_instance ?? (s_instance = new GxRecentFilesManager()); }
        }

        /// <summary>Raised when the history is cleaned.</summary>
        public event EventHandler OnClean;

        public int Count
        {
            get { return m_historyEntries.Count; }
        }

        public string this[int index]
        {
            get { return m_historyEntries[index]; }
        }

        public int HistoryDeep
        {
            get { return m_historyDeep; }
            // Zero or negative values fall back to 30. Setting the depth neither trims existing
            // entries nor saves; trimming happens on the next Add or load.
            set { m_historyDeep = value > 0 ? value : 30; }
        }

        #endregion

        #region Methods

        public void Add(IGxObject obj)
        {
            string path = GxObjectUtils.CreatePath(obj);
            // A path already in the list is neither moved nor saved again, so adding it again does
            // not make it more recent.
            if (!m_historyEntries.Contains(path))
            {
                m_historyEntries.Add(path);
                if (m_historyEntries.Count > m_historyDeep)
                {
                    // Drops the oldest entries from the front; for example, with depth 30 and 31
                    // entries, one entry is removed at index 0.
                    m_historyEntries.RemoveRange(0, m_historyEntries.Count - m_historyDeep);
                }
                SaveSettings();
            }
        }

        public void Add(IEnumGxObject objs)
        {
            // Resets first so every object is visited even if the caller had advanced the
            // enumerator; each new path triggers its own save.
            objs.Reset();
            IGxObject obj = null;
            while ((obj = objs.Next()) != null)
            {
                Add(obj);
            }
        }

        public void Remove(IGxObject obj)
        {
            string path = GxObjectUtils.CreatePath(obj);
            // The list is saved only when the path was actually present.
            if (m_historyEntries.Contains(path))
            {
                m_historyEntries.Remove(path);
                SaveSettings();
            }
        }


        public void Clean()
        {
            m_historyEntries.Clear();
            // The empty list is saved before OnClean is raised, so handlers already see and store
            // an empty history.
            SaveSettings();
            if (OnClean != null)
            {
                OnClean(this, EventArgs.Empty);
            }
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_historyEntries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void SaveSettings()
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, m_historyEntries);
                ms.Flush();
                ConfigurationManager.SaveSettings("GxRecentFilesManager", "historyDeep", m_historyDeep);
                // Depth and serialized entries are saved as two values under the same section
                // name.
                ConfigurationManager.SaveSettings("GxRecentFilesManager", "historyEntries", ms.ToArray());
            }
        }

        public void LoadSettings()
        {
            // Clearing first makes a repeated call replace the history rather than append to it.
            m_historyEntries.Clear();
            // Passes the current depth as the default and goes through the HistoryDeep setter, so
            // a stored non-positive value becomes 30.
            HistoryDeep = (int)ConfigurationManager.LoadSettings("GxRecentFilesManager", "historyDeep", m_historyDeep);
            var bytes = (byte[])ConfigurationManager.LoadSettings("GxRecentFilesManager", "historyEntries");
            // With no stored entries the history stays empty.
            if (bytes != null)
            {
                using (var stream = new MemoryStream(bytes))
                {
                    var formatter = new BinaryFormatter();
                    formatter.Binder = new HistoryEntriesBinder();
                    List<string> entries;
                    try
                    {
                        entries = formatter.Deserialize(stream) as List<string>;
                    }
                    catch (SerializationException)
                    {
                        // Unreadable data, including a type the binder rejects, leaves the history
                        // empty, while the depth read above is kept.
                        return;
                    }
                    // A string array passes the binder but fails the as-cast, so it also leaves
                    // the history empty.
                    if (entries != null)
                    {
                        if (entries.Count > m_historyDeep)
                        {
                            // A stored list longer than the depth keeps only its newest entries;
                            // for example, 40 stored with depth 30 keeps the last 30.
                            entries.RemoveRange(0, entries.Count - m_historyDeep);
                        }
                        m_historyEntries.AddRange(entries);
                    }
                }
            }
        }

        #endregion

        private sealed class HistoryEntriesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matches the generic string list by the start of its type name and ignores
                // whatever follows "mscorlib," in the assembly qualification.
                if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.String, mscorlib,", StringComparison.Ordinal))
                {
                    return typeof(List<string>);
                }
                if (typeName == typeof(string[]).FullName)
                {
                    return typeof(string[]);
                }
                // Any other type name stops deserialization with a SerializationException, which
                // LoadSettings catches.
                throw new SerializationException("Unexpected type in history entries: " + typeName);
            }
        }
    }
}
