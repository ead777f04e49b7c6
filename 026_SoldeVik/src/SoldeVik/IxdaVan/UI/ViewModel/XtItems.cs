/*
 * Keeps a newest-first list of XtItem entries capped at Size and stores it as XML under the user's
 * application data folder. Add, Remove, Resize and Clear each change Items and then call
 * SaveToXml, which rewrites the file named by XmlFile. LoadFromXml reads that file back and
 * restores XmlFile, or creates and saves an empty list when the file is missing or unreadable.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SoldeVik.Utils.Attributes;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// The root element is UI, Version is written as an attribute, and Items is written as nested
    /// Item elements.
    /// </summary>
    [NotInternalized]
    [XmlRoot(ElementName = "UI")]
    public class XtItems
    {
        /// <summary>
        /// XmlSerializer builds objects through this constructor before it fills serialized
        /// members, so a loaded list also starts with Size 100.
        /// </summary>
        public XtItems()
        {
			Items = new ObservableCollection<XtItem>();
            Version = "1.0";
            Size = 100;
        }

        /// <summary>
        /// Holds a file name only, which is combined with the application data folder; it is not
        /// serialized.
        /// </summary>
        [XmlIgnore]
        public string XmlFile { get; set; }

        [XmlIgnore]
		public int Size { get; set; }

        [XmlAttribute("Version")]
        public string Version { get; set; }

		[XmlArray("Items"), XmlArrayItem("Item", typeof(XtItem))]
        public ObservableCollection<XtItem> Items { get; set; }

        /// <summary>
        /// Adds the specified item
        /// </summary>
        public void Add(XtItem newItem)
        {
            if (newItem == null) return;

            // Remove existing item, if any
			var existing = Items.FirstOrDefault(e => String.Compare(e.Value, newItem.Value, StringComparison.CurrentCultureIgnoreCase) == 0);
            // A duplicate is an item whose Value matches ignoring case under the current culture;
            // removing it lets a re-added item move to the front.
            if (existing != null)
            {
                Items.Remove(existing);
            }

            // Ensure that Items List doesn't exceed size limit
            if (Items.Count >= Size)
            {
                if (Items.Count > 0)
                {
                    // With Size 100 and 100 items, this removes index 99, the oldest entry, and
                    // the insert below keeps the count at 100.
                    Items.RemoveAt(Size - 1);
                }
            }

            Items.Insert(0, newItem);
            SaveToXml();
        }

        /// <summary>
        /// Removes the specified item
        /// </summary>
        public void Remove(XtItem item)
        {
            if (item == null) return;

            Items.Remove(item);
            SaveToXml();
        }

        /// <summary>
        /// Resized the Items list
        /// </summary>
        public void Resize(int newSize)
        {
            // This only shrinks the list: a size at or above the current count returns without
            // changing Size or saving.
            if (newSize >= Items.Count) return;

            //remove only what fit newSize limit
            while (Items.Count > newSize)
            {
                // Items are trimmed from the end, where the oldest ones are; for example, resizing
                // 10 items to 6 drops indexes 9 down to 6.
                Items.RemoveAt(Items.Count - 1);
            }

            Size = newSize;
            SaveToXml();
        }

        /// <summary>
        /// Clears the list
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            SaveToXml();
        }

        public bool IsEmpty => Items.Count == 0;

        private static string GetFolderPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IxdaVan", "Components", "CommonData");
		}

		public void SaveToXml()
        {
            string filename = null;
            try
            {
                string folderPath = GetFolderPath();
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                filename = Path.Combine(folderPath, XmlFile);

                if (File.Exists(filename))
                {
                    // The file is deleted first because FileMode.OpenOrCreate does not truncate,
                    // so a shorter new document would otherwise leave bytes of the old one at the
                    // end.
                    File.Delete(filename);
                }

                XmlSerializer serializer = new XmlSerializer(typeof(XtItems));
                using (FileStream stream = new FileStream(filename, FileMode.OpenOrCreate))
                {
                    serializer.Serialize(stream, this);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers such as Add never see save
                // errors.
                Logger.Error(ex, "Error while saving to {0}", filename);
            }
        }

        public static XtItems LoadFromXml(string filename)
        {
            string file = Path.Combine(GetFolderPath(), filename);
            XtItems item = null;
            if (File.Exists(file))
            {
                try
                {
                    using (XmlReader reader = XmlReader.Create(file))
                    {
                        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                        namespaces.Add(String.Empty, String.Empty);
                        XmlSerializer deserializer = new XmlSerializer(typeof(XtItems));
                        item = (XtItems)deserializer.Deserialize(reader);
                        // The serializer ignores XmlFile, so it is set again from the requested
                        // name.
                        item.XmlFile = filename;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error deserializing {0}", file);
                }
            }

            // This is reached when the file is missing or deserialization failed; the default list
            // is then written so the file exists.
            if (item == null)
            {
                item = new XtItems() { XmlFile = filename };
                item.SaveToXml();
            }

            return item;
        }
    }
    
}
