/*
 * Holds a serializable list of browse graphic entries. Each ElementaryData entry has a file name,
 * a description, a file type and an Image. The list starts empty, and every string in a new entry
 * starts empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class BrowseGraphicData : AbstractData
    {
        private IList<ElementaryData> _data;

        public BrowseGraphicData()
		{
            _data = new List<ElementaryData>();
		}

        /// <summary>
        /// The getter hands out the stored list, so entries added through it become part of this
        /// object.
        /// </summary>
        public IList<ElementaryData> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        [Serializable]
        public class ElementaryData
        {
            private string _fileName;
            private string _description;
            private string _fileType;
            /// <summary>
            /// This is the only field the constructor leaves unset, so Image is null until a caller
            /// assigns it, and consumers must allow for an entry with no picture.
            /// </summary>
            private Image _image;

            public ElementaryData()
            {
                _fileName = "";
                _description = "";
                _fileType = "";
            }

            public Image Image
            {
                get { return _image; }
                set { _image = value; }
            }

            public string FileName
            {
                get { return _fileName; }
                set { _fileName = value; }
            }

            public string Description
            {
                get { return _description; }
                set { _description = value; }
            }

            public string FileType
            {
                get { return _fileType; }
                set { _fileType = value; }
            }
        }
    }
    

}
