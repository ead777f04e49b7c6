/*
 * Keeps a most-recent-first list of favorite items and saves it as XML under the user's roaming
 * application data folder. LoadFromXml reads a named file, or creates and saves an empty list when
 * that file is missing or unreadable. The returned object keeps the file name in XmlFile, and
 * SaveToXml writes to that name. Add, Remove and Resize rewrite the file after changing Items,
 * while Clear only changes the list in memory. Read and write failures are logged rather than
 * thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    [XmlRoot("Tools")]
    public class FavoritesItems
    {
        public FavoritesItems()
        {
            Items = new ObservableCollection<FavoriteItem>();
            // Size is not serialized, so a list read back from XML starts again at this default of
            // 50.
            Size = 50;
            this.Version = @"1.0";
        }

        [XmlIgnore]
        public string XmlFile { get; set; }

        [XmlIgnore]
        public int Size { get; set; }

        [XmlAttribute("Version")]
        public string Version { get; set; }

        /// <summary>
        /// Container for Items.
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem("Item", typeof(FavoriteItem))]
        public ObservableCollection<FavoriteItem> Items { get; set; }

        public void Add(FavoriteItem newItem, bool autoSave = true)
        {
            if (newItem == null)
                return;

            // An item with the same Guid, compared case-insensitively, is removed first so the new
            // one moves to the front instead of appearing twice; on a full list this drops the
            // count below Size, so nothing else is trimmed. Example: with 50 of 50 and a new Guid,
            // index 49, the oldest at the end, is removed and the new item goes to index 0,
            // leaving 50.
            var o = Items.FirstOrDefault(a => string.Compare(a.Guid, newItem.Guid,
                    StringComparison.CurrentCultureIgnoreCase) == 0);
            if (o != null)
                Items.Remove(o);
            if (Items.Count >= Size && Items.Count > 0)
            {
                Items.RemoveAt(Size - 1);
            }
            Items.Insert(0, newItem);
            if (autoSave)
                SaveToXml();
        }

        public void Remove(FavoriteItem item)
        {
            if (item == null)
                return;
            Items.Remove(item);
            SaveToXml();
        }

        public void Resize(int newSize)
        {
            if(newSize >= Items.Count) return;
            while (Items.Count > newSize )
            {
                // Index 0 holds the item that Add inserted most recently.
                Items.RemoveAt(0);
            }
            this.Size = newSize;
            SaveToXml();
        }

        public void Clear() { Items.Clear(); }

        public bool IsEmpty
        {
            get { return Items.Count == 0; }
        }
        #region Private Methods

        private static string GetFolderPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SoldeVik", "IxdaVan", "ARCGIS_ONLINE");
        }

        #endregion Private Methods

        #region Public Methods

        public void SaveToXml()
        {
            string saveFile = null;
            try
            {
                string path = GetFolderPath();
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                // XmlFile must be set first; a null name makes Path.Combine throw, and the catch
                // below logs it.
                saveFile = Path.Combine(path, XmlFile);
                // FileMode.OpenOrCreate does not truncate, so the old file is deleted first and no
                // bytes from a longer earlier file are left at the end.
                if (File.Exists(saveFile))
                    File.Delete(saveFile);

                XmlSerializer ser = new XmlSerializer(typeof(FavoritesItems));
                using (FileStream fs = new FileStream(saveFile, FileMode.OpenOrCreate))
                {
                    ser.Serialize(fs, this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error writing Tools to file: {0}", saveFile);
            }
        }

        public static FavoritesItems LoadFromXml(string filename)
        {
            string loadFile = Path.Combine(GetFolderPath(), filename);
            FavoritesItems items = null;
            if (File.Exists(loadFile))
            {
                try
                {
                    using (var xmlReader = XmlReader.Create(loadFile))
                    {
                        var ns = new XmlSerializerNamespaces();
                        ns.Add(string.Empty, string.Empty);
                        XmlSerializer ser = new XmlSerializer(typeof(FavoritesItems));
                        items = (FavoritesItems) ser.Deserialize(xmlReader);
                        items.XmlFile = filename;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error reading Tools from file: {0}", loadFile);
                }
            }
            if (items == null)
            {
                // A missing or unreadable file gives an empty list with default settings, which is
                // written at once so the file exists on the next load.
                items = new FavoritesItems() { XmlFile = filename };
                items.SaveToXml();
     
            }
            return items;
        }
        #endregion
    }
}
