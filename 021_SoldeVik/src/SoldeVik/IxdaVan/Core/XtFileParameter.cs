using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Core.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// XtFileParameter class definition.
    /// </summary>
    public class XtFileParameter :
        XtBaseParameter<SoldeVikGPFileParameter>,
        IXtFileParameter
    {
        /// <summary>
        /// A list of file filters.
        /// </summary>
        private readonly FileFilterCollection fileFilters;

        /// <summary>
        /// Default value for file extension.
        /// </summary>
        private string desiredExtension;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtFileParameter"/> class.
        /// </summary>
        /// <param name="toolName">Internal name of tool containing the parameter.</param>
        /// <param name="paramName">Internal name of the parameter.</param>
        /// <param name="paramType">Parameter type</param>
        /// <param name="paramDirection">Parameter direction</param>
        public XtFileParameter(string toolName,
                               string paramName,
                               XtParameterType paramType = XtParameterType.Required,
                               XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            fileFilters = new FileFilterCollection();
        }

        /// <summary>
        /// Gets or sets the full path to the file. Include extension.
        /// </summary>
        public string FullName
        {
            get { return ValueAsText; }
            set
            {
                ValueAsText = value;
                OnPropertyChanged(ParameterPropertyNames.File.FullName);
            }
        }

        /// <summary>
        /// Gets the filters of the parameter.
        /// </summary>
        /// <value>The filters.</value>
        public IEnumerable Filters
        {
            get
            {
                return ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, Direction);
            }
        }

        /// <summary>
        /// Gets a collection of file filters.
        /// </summary>
        public IEnumerable<IXtFileFilter> FileFilters
        {
            get { return fileFilters; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to append the "All files" filter.
        /// </summary>
        public bool AppendAllFilesFilter
        {
            get { return fileFilters.AppendAllFiles; }
            set { fileFilters.AppendAllFiles = value; }
        }

        /// <summary>
        /// Adds the filter.
        /// </summary>
        /// <param name="caption">Caption of filter</param>
        /// <param name="extensions">File extensions (without period character) /in lowercase/ to filter (e.g., "txt", "jpg", "bmp", "tiff")</param>
        public void AddFilter(string caption, params string[] extensions)
        {
            var disp = new FileFilter(caption);
            foreach (string ext in extensions)
            {
                // add "extension" to "extension filter list"
                disp.FileExtensions.Add(ext);

                // add file extension as a "type" to GP parameter
                GpParameter.AddType(ext.TrimStart('.'));
            }

            fileFilters.Add(disp);
        }

        /// <summary>
        /// Gets the file filter text converted from "filters" to Windows dialogs.
        /// </summary>
        /// <value>The file filter text.</value>
        public string FileFilterText
        {
            get
            {
                return fileFilters.ToString();
            }
        }

        /// <summary>
        /// Gets the type of the data source.
        /// </summary>
        /// <value>The type of the data source.</value>
        public XtDataSourceDescriptor DataSourceType
        {
            get
            {

                if (GpParameter == null)
                {
                    return null;
                }

                else
                {
                    var descriptor = new XtDataSourceDescriptor();
                    descriptor.Type = XtDatasetType.File;

                    string filePath = ValueAsText;
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        descriptor.Subtypes.Add(DataSourceSubtype.FileType, Path.GetExtension(filePath).Trim('.'));
                    }

                    return descriptor;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified data source descriptor is appropriate for this parameter. The parameter has to be solely of type <see cref="XtDatasetType.File"/>.
        /// </summary>
        /// <param name="dataSourceDescriptor">The data source descriptor.</param>
        /// <returns>
        /// 	<c>true</c> if the specified data source descriptor appropriate; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            if (GpParameter == null)
            {
                return false;
            }

            if (Direction == XtParameterDirection.Output || dataSourceDescriptor.Type == XtDatasetType.Any)
            {
                // ArcGIS only supports specifying single feature type for output feature classes
                return true;
            }
            // supports single and multiple dataset types

            if ((dataSourceDescriptor.Type & XtDatasetType.File) != XtDatasetType.File)
            {
                return false;
            }

            return XtGpUtilities.IsDataSourceInDomain(GpParameter.GpParameter, dataSourceDescriptor.Subtypes);
        }

        /// <summary>
        /// Gets or sets a value indicating that output has to match desired extension (adding this extensin to the string without creating unnecessary duplicates)
        /// </summary>
        public string DesiredExtension
        {
            get { return desiredExtension; }
            set { desiredExtension = value; }
        }

        /// <summary>
        /// A list of file filters.
        /// </summary>
        internal class FileFilterCollection : IList<IXtFileFilter>
        {
            /// <summary>
            /// All list of file filters.
            /// </summary>
            private readonly IList<IXtFileFilter> list = new List<IXtFileFilter>();

            /// <summary>
            /// Gets or sets a value indicating whether to append the "All files" filter.
            /// </summary>
            public bool AppendAllFiles { get; set; }

            /// <summary>
            /// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1"/>.
            /// </summary>
            /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
            /// <returns>
            /// The index of <paramref name="item"/> if found in the list; otherwise, -1.
            /// </returns>
            public int IndexOf(IXtFileFilter item)
            {
                if (AppendAllFiles && item == FileFilter.AllFiles)
                {
                    return list.Count;
                }
                return list.IndexOf(item);
            }

            /// <summary>
            /// Inserts an item to the <see cref="T:System.Collections.Generic.IList`1"/> at the specified index.
            /// </summary>
            /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
            /// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
            /// <exception cref="T:System.ArgumentOutOfRangeException">
            /// 	<paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.</exception>
            /// <exception cref="T:System.NotSupportedException">
            /// The <see cref="T:System.Collections.Generic.IList`1"/> is read-only.</exception>
            public void Insert(int index, IXtFileFilter item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }

                if (item == FileFilter.AllFiles)
                {
                    AppendAllFiles = true;
                    return;
                }

                if (AppendAllFiles && index == list.Count + 1)
                {
                    index--;
                }

                list.Insert(index, item);
            }

            /// <summary>
            /// Removes the item at the specified index.
            /// </summary>
            /// <param name="index">The zero-based index of the item to remove.</param>
            public void RemoveAt(int index)
            {
                if (AppendAllFiles && list.Count == index)
                {
                    AppendAllFiles = false;
                    return;
                }

                list.RemoveAt(index);
            }

            /// <summary>
            /// Gets or sets the <see cref="IXtFileFilter"/> at the specified index.
            /// </summary>
            /// <value>
            /// </value>
            /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.</exception>
            /// <exception cref="T:System.NotSupportedException">The property is set and the <see cref="T:System.Collections.Generic.IList`1"/> is read-only.</exception>
            public IXtFileFilter this[int index]
            {
                get
                {
                    if (AppendAllFiles && list.Count == index)
                    {
                        return FileFilter.AllFiles;
                    }

                    return list[index];
                }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    if (value == FileFilter.AllFiles)
                    {
                        AppendAllFiles = true;
                        return;
                    }

                    if (AppendAllFiles)
                    {
                        if (list.Count == index)
                        {
                            throw new InvalidOperationException(string.Format("Filter \"{0}\" has to be the last item when the {0} filter is appended", FileFilter.AllFiles.Caption));
                        }
                    }

                    list[index] = value;
                }
            }

            /// <summary>
            /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"/>.
            /// </summary>
            /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
            /// <exception cref="T:System.NotSupportedException">
            /// The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.</exception>
            public void Add(IXtFileFilter item)
            {
                Insert(list.Count, item);
            }

            /// <summary>
            /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
            /// </summary>
            /// <exception cref="T:System.NotSupportedException">
            /// The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.</exception>
            public void Clear()
            {
                list.Clear();
            }

            /// <summary>
            /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
            /// </summary>
            /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
            /// <returns>
            /// true if <paramref name="item"/> is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false.
            /// </returns>
            public bool Contains(IXtFileFilter item)
            {
                return item == FileFilter.AllFiles || list.Contains(item);
            }

            /// <summary>
            /// Copies to.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="arrayIndex">Index of the array.</param>
            public void CopyTo(IXtFileFilter[] array, int arrayIndex)
            {
                if (!AppendAllFiles)
                {
                    list.CopyTo(array, arrayIndex);
                    return;
                }

                for (int i = 0, max = Count; i < max && arrayIndex < array.Length; i++, arrayIndex++)
                {
                    array[arrayIndex] = this[i];
                }
            }

            /// <summary>
            /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
            /// </summary>
            /// <value></value>
            /// <returns>
            /// The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
            /// </returns>
            public int Count
            {
                get { return list.Count + (AppendAllFiles ? 1 : 0); }
            }

            /// <summary>
            /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.
            /// </summary>
            /// <value></value>
            /// <returns>true if the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only; otherwise, false.
            /// </returns>
            public bool IsReadOnly
            {
                get { return list.IsReadOnly; }
            }
            /// <summary>
            /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
            /// </summary>
            /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
            /// <returns>
            /// true if <paramref name="item"/> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false. This method also returns false if <paramref name="item"/> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"/>.
            /// </returns>
            /// <exception cref="T:System.NotSupportedException">
            /// The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.</exception>
            public bool Remove(IXtFileFilter item)
            {
                if (item == FileFilter.AllFiles)
                {
                    AppendAllFiles = false;
                    return true;
                }

                return list.Remove(item);
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.</returns>
            public IEnumerator<IXtFileFilter> GetEnumerator()
            {
                foreach (IXtFileFilter filter in list)
                {
                    yield return filter;
                }

                if (AppendAllFiles)
                {
                    yield return FileFilter.AllFiles;
                }
            }

            /// <summary>
            /// Returns an enumerator that iterates through a collection.
            /// </summary>
            /// <returns>
            /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
            /// </returns>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return string.Join("|", this.Select(f => f.ToString()));
            }
        }

        /// <summary>
        /// A file filter implementation.
        /// </summary>
        internal class FileFilter : IXtFileFilter
        {
            /// <summary>
            /// Indicates this is a special filter with always pre-determined caption.
            /// </summary>
            private readonly bool special;

            /// <summary>
            /// Special "All files" file filter.
            /// </summary>
            public static readonly IXtFileFilter AllFiles;

            /// <summary>
            /// User-defined caption.
            /// </summary>
            private string userCaption;

            /// <summary>
            /// File extension collection.
            /// </summary>
            private ExtensionCollection extensions;

            /// <summary>
            /// Initializes the <see cref="FileFilter"/> class.
            /// </summary>
            static FileFilter()
            {
                AllFiles = new FileFilter(true) { extensions = new ExtensionCollection(new ReadOnlyCollection<string>(new[] { "*" })) };
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="FileFilter"/> class.
            /// </summary>
            /// <param name="special">if set to <c>true</c> this is a special filter with always pre-determined caption.</param>
            private FileFilter(bool special)
            {
                this.special = special;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="FileFilter"/> class.
            /// </summary>
            public FileFilter()
                : this(false)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="FileFilter"/> class.
            /// </summary>
            /// <param name="caption">The caption.</param>
            public FileFilter(string caption)
            {
                this.userCaption = caption;
            }

            /// <summary>
            /// Gets or sets the caption.
            /// </summary>
            /// <value>The caption.</value>
            public string Caption
            {
                get
                {
                    return special ? Resources.AllFiles_Filter_DisplayName : userCaption;
                }
                set
                {
                    if (special)
                    {
                        // shouldn't occur ever (as this is internal class)
                        throw new InvalidOperationException("You cannot change caption of special common filter");
                    }
                    userCaption = value;
                }
            }

            /// <summary>
            /// Gets the file extensions.
            /// </summary>
            public ICollection<string> FileExtensions
            {
                get
                {
                    return extensions ?? (extensions = new ExtensionCollection(new HashSet<string>(StringComparer.OrdinalIgnoreCase)));
                }
            }

            /// <summary>
            /// Gets or sets the file extensions.
            /// </summary>
            IEnumerable<string> IXtFileFilter.Extensions
            {
                get { return FileExtensions; }
            }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return Caption + "|" + JoinExtensions(FileExtensions);
            }

            internal static string JoinExtensions(IEnumerable<string> filterExtensions)
            {
                return string.Join(";", filterExtensions.Select(ext => "*." + ext));
            }

            /// <summary>
            /// Collection of file extensions.
            /// </summary>
            internal class ExtensionCollection : ICollection<string>
            {
                /// <summary>
                /// The internal collection.
                /// </summary>
                private readonly ICollection<string> collection;

                /// <summary>
                /// Initializes a new instance of the <see cref="ExtensionCollection"/> class.
                /// </summary>
                /// <param name="collection">The collection.</param>
                internal ExtensionCollection(ICollection<string> collection)
                {
                    this.collection = collection;
                }

                /// <summary>
                /// Adds the specified item.
                /// </summary>
                /// <param name="item">The item.</param>
                /// <exception cref="System.ArgumentNullException">item</exception>
                /// <exception cref="System.ArgumentException">Must be a valid file extension</exception>
                public void Add(string item)
                {
                    if (item == null)
                    {
                        throw new ArgumentNullException("item");
                    }

                    // Remove the leading period
                    item = CheckExtension(item);

                    if (string.IsNullOrWhiteSpace(item))
                    {
                        throw new ArgumentException("Must be a valid file extension", "item");
                    }

                    collection.Add(item);
                }

                /// <summary>
                /// Removes the leading period characters from the extension.
                /// </summary>
                /// <param name="items">The extension.</param>
                /// <returns></returns>
                private static string CheckExtension(string items)
                {
                    return items.TrimStart('.');
                }

                /// <summary>
                /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
                /// </summary>
                /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.</exception>
                public void Clear()
                {
                    collection.Clear();
                }

                /// <summary>
                /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
                /// </summary>
                /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
                /// <returns>true if <paramref name="item"/> is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false.</returns>
                public bool Contains(string item)
                {
                    return collection.Contains(item);
                }

                /// <summary>
                /// Copies to.
                /// </summary>
                /// <param name="array">The array.</param>
                /// <param name="arrayIndex">Index of the array.</param>
                public void CopyTo(string[] array, int arrayIndex)
                {
                    collection.CopyTo(array, arrayIndex);
                }

                /// <summary>
                /// Gets the number of file extensions.
                /// </summary>
                /// <value>
                /// The number of file extensions.
                /// </value>
                public int Count
                {
                    get { return collection.Count; }
                }

                /// <summary>
                /// Gets a value indicating whether this instance is read only.
                /// </summary>
                /// <value>
                /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
                /// </value>
                public bool IsReadOnly
                {
                    get { return collection.IsReadOnly; }
                }

                /// <summary>
                /// Removes the specified item.
                /// </summary>
                /// <param name="item">The item.</param>
                /// <returns></returns>
                public bool Remove(string item)
                {
                    return collection.Remove(item);
                }

                /// <summary>
                /// Returns an enumerator that iterates through the collection.
                /// </summary>
                /// <returns>
                /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
                /// </returns>
                public IEnumerator<string> GetEnumerator()
                {
                    return collection.GetEnumerator();
                }

                /// <summary>
                /// Returns an enumerator that iterates through a collection.
                /// </summary>
                /// <returns>
                /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
                /// </returns>
                IEnumerator IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }
            }
        }
    }
}
