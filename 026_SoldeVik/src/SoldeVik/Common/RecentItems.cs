/*
 * Holds a capped, most-recent-first list of items and persists it as XML under the user's
 * application data folder. LoadFromXml builds the instance from the file, or creates and saves an
 * empty one when the file is missing or unreadable. Each change through Add, Remove, Clear or a
 * shrinking Resize rewrites the whole file through SaveToXml. XmlFile must be set before saving,
 * because it names the file and is not itself serialized.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using SoldeVik.Utils.Attributes;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.Common
{
    /// <summary>
    /// Represents a list of Recent items.
    /// </summary>
    [NotInternalized]
    [XmlRoot("Tools")]
    public class RecentItems
    {
        /// <summary>
        /// Initialize recent items list.
        /// </summary>
        public RecentItems()
        {
            // Version is written as the root's Version attribute.
            Version = global::IxdaVan.StringLookup.Decrypt("", 58302);
            // Size is not serialized, so a loaded list starts with this limit of 25 as well.
            Size = 25;
            Items = new ObservableCollection<RecentItem>();
        }

        /// <summary>
        /// Get/Set XML file name.
        /// </summary>
        [XmlIgnore]
        public string XmlFile { get; set; }

        /// <summary>
        /// Get/Set list limit size.
        /// </summary>
        [XmlIgnore]
        public int Size { get; set; }

        /// <summary>
        /// Get/Set list version.
        /// </summary>
        [XmlAttribute("Version")]
        public string Version { get; set; }

        /// <summary>
        /// Get/Set items list.
        /// </summary>
        [XmlArrayItem("Item", Type = typeof(RecentItem))]
        [XmlArray("Items")]
        public ObservableCollection<RecentItem> Items { get; set; }

        /// <summary>
        /// Add recent item.
        /// </summary>
        /// <param name="newItem"></param>
        public void Add(RecentItem newItem)
        {
            if (newItem == null)
                return;

            // Items match by Value, ignoring case under the current culture. A match is removed
            // first, so re-adding an existing value moves it to the front instead of duplicating
            // it.
            RecentItem removalCandidate = Items.FirstOrDefault(a => string.Compare(a.Value, newItem.Value, StringComparison.CurrentCultureIgnoreCase) == 0);
            if (removalCandidate != null)
                Items.Remove(removalCandidate);

            // Makes room before inserting. With Size 25 and 25 items, index 24 (the oldest) is
            // removed, and the insert brings the count back to 25.
            if (Items.Count >= Size)
            {
                if (Items.Count > 0)
                    Items.RemoveAt(Size - 1);
            }

            // Index 0 is the newest item, so trimming from the end always drops the oldest.
            Items.Insert(0, newItem);
            SaveToXml();
        }

        /// <summary>
        /// Remove recent item.
        /// </summary>
        /// <param name="item">Recent item.</param>
        public void Remove(RecentItem item)
        {
            if (item == null)
                return;

            Items.Remove(item);
            SaveToXml();
        }

        /// <summary>
        /// Resize recent item list.
        /// </summary>
        /// <param name="newSize"></param>
        public void Resize(int newSize)
        {
            // Growing or keeping the limit changes no items, so nothing is saved. Size is not in
            // the file anyway.
            if (newSize >= Items.Count)
            {
                Size = newSize;
                return;
            }

            // Shrinking drops the oldest items from the end. For example, 10 items resized to 6
            // removes indexes 9 down to 6.
            while (Items.Count > newSize)
                Items.RemoveAt(Items.Count - 1);
            Size = newSize;
            SaveToXml();
        }

        /// <summary>
        /// Clear recent item list.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            SaveToXml();
        }

        /// <summary>
        /// Indicate whether the item list is empty or not.
        /// </summary>
        public bool IsEmpty
        {
            get { return Items.Count == 0; }
        }

        /// <summary>
        /// Identify application data directory and return it as a string.
        /// </summary>
        /// <returns></returns>
        private static string GetFolderPath()
        {
            // The folder is the roaming application data directory plus three subfolder names
            // returned by StringLookup.Decrypt.
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                global::IxdaVan.StringLookup.Decrypt("", 61686), global::IxdaVan.StringLookup.Decrypt("", 58550), global::IxdaVan.StringLookup.Decrypt("", 57443));
        }

        /// <summary>
        /// Write recent items.xml file.
        /// </summary>
        public void SaveToXml()
        {
            string filename = null;
            try
            {
                string path = GetFolderPath();
                if (Directory.Exists(path) == false)
                    Directory.CreateDirectory(path);

                filename = Path.Combine(path, XmlFile);
                // The old file is deleted because FileMode.OpenOrCreate does not truncate. Writing
                // a shorter document over a longer one would otherwise leave trailing bytes and
                // break the XML.
                if (File.Exists(filename))
                    File.Delete(filename);

                XmlSerializer mySerializer = new XmlSerializer(typeof(RecentItems));
                using (System.IO.FileStream myWriter = new System.IO.FileStream(filename, System.IO.FileMode.OpenOrCreate))
                {
                    mySerializer.Serialize(myWriter, this);
                }
            }
            catch (Exception ex)
            {
                // A failed save is only logged, and the in-memory list stays changed. filename is
                // still null if the failure came before it was built.
                Logger.Error(ex, global::IxdaVan.StringLookup.Decrypt("", 62629), filename);
            }
        }

        /// <summary>
        /// Read recent items.xml file.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static RecentItems LoadFromXml(string filename)
        {
            string path = Path.Combine(GetFolderPath(), filename);
            RecentItems item = null;

            if (File.Exists(path))
            {
                try
                {
                    using (XmlReader reader = XmlReader.Create(path))
                    {
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        ns.Add(string.Empty, string.Empty);
                        item = (RecentItems)XmlSerializer.FromTypes(new[] { typeof(RecentItems) }).First().Deserialize(reader);
                        // XmlFile is ignored by the serializer, so it must be restored after
                        // reading.
                        item.XmlFile = filename;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, global::IxdaVan.StringLookup.Decrypt("", 59040), path);
                }
            }

            // A missing file or a failed read both fall back to a new empty list, which is saved
            // at once so the file exists for later loads.
            if (item == null)
            {
                item = new RecentItems()
                {
                    XmlFile = filename
                };
                item.SaveToXml();
            }

            return item;
        }
    }
}
