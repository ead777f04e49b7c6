/*
 * An owner-drawn combo box, locked to drop-down-list style, that draws each item as an optional
 * image, then its caption, indented by level inside the list. OnDrawItem reads Capture, Image and
 * Level from any item through public properties found by reflection. The nested item type supplies
 * them, but other item types work as long as they expose properties with those names. ShowImage,
 * ImageCaptionOffset and UseLevel are read on each draw.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

#endregion

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    /// <summary>Design control for adding icon images and alignment depth for items</summary>
    public class SmartComboBox : ComboBox
    {
        #region Nested Types

        /// <summary>
        /// An item carrying a value, a changeable caption, an image and an indent level. Equality
        /// and hashing use only the value.
        /// </summary>
        public class ComboBoxItem<T> : IDisposable, IEquatable<ComboBoxItem<T>>
        {
            readonly T _value;
            private readonly Image _image;
            string _capture;
            private int _level;

            public T Value { get { return _value; } }

            public string Capture { get { return _capture; } set { _capture = value; } }

            public Image Image { get { return _image; } }

            public int Level { get { return _level; } set { _level = value; } }

            public ComboBoxItem(T value)
                : this(value, string.Empty, null, 0)
            { }

            public ComboBoxItem(T value, string capture)
                : this(value, capture, null, 0)
            { }

            public ComboBoxItem(T value, string capture, Image image)
                : this(value, capture, image, 0)
            { }

            public ComboBoxItem(T value, string capture, Image image, int level)
            {
                _value = value;
                _capture = capture;
                _image = image;
                _level = level;
            }

            public static explicit operator T(ComboBoxItem<T> item)
            {
                return item.Value;
            }

            /// <summary>
            /// The item owns its image and disposes it; without an image this does nothing.
            /// </summary>
            public void Dispose()
            {
                if (_image == null)
                    return;

                _image.Dispose();
            }

            public override string ToString()
            {
                return _capture;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ComboBoxItem<T>);
            }

            public bool Equals(ComboBoxItem<T> other)
            {
                if (other == null)
                    return false;

                // Only values are compared, so items differing just in caption, image or level are
                // equal.
                return other.Value.Equals(Value);
            }

            public override int GetHashCode()
            {
                if (!Equals(Value, default(T)))
                    return Value.GetHashCode();

                return 0;
            }
        }

        #endregion

        #region Fields & Properties

        private bool _showImage = true;
        private int _imageCaptionOffset = 2;

        readonly StringFormat _captureFormat;

        /// <summary>
        /// Pixels of indentation per level. For example, level 2 shifts the item 14 pixels right.
        /// </summary>
        private const int _LEVEL_OFFSET = 7;

        private bool _useLevel;

        [DefaultValue(true)]
        public bool ShowImage
        {
            get { return _showImage; }
            set { _showImage = value; }
        }

        [DefaultValue(2)]
        [Localizable(true)]
        public int ImageCaptionOffset
        {
            get
            {
                return _imageCaptionOffset;
            }
            set
            {
                _imageCaptionOffset = value;
            }
        }

        [DefaultValue(false)]
        public bool UseLevel
        {
            get
            {
                return _useLevel;
            }
            set
            {
                _useLevel = value;
            }
        }

        #endregion

        #region Internal

        public SmartComboBox()
        {
            // Fixed owner draw sends every item through OnDrawItem at ItemHeight.
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;

            _captureFormat = new StringFormat {Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center};
        }

        #endregion

        #region Overrides

        protected override void OnDropDownStyleChanged(EventArgs e)
        {
            // Any other style is switched straight back; the repeated change event then finds the
            // list style and stops.
            if (DropDownStyle != ComboBoxStyle.DropDownList)
                DropDownStyle = ComboBoxStyle.DropDownList;

            base.OnDropDownStyleChanged(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Background and focus rectangle come first, so an empty index still shows the
            // selection state.
            e.DrawBackground();
            e.DrawFocusRectangle();

            if (e.Index < 0)
                return;
            var currentItem = Items[e.Index];
            if (currentItem == null)
                return;
            
            var itemType = currentItem.GetType();
            // Items without a Capture property, or whose Capture is null, fall back to ToString.
            var caption = (GetPropertyValue(currentItem, itemType, "Capture") as string) ?? currentItem.ToString();
            var image = GetPropertyValue(currentItem, itemType, "Image") as Image;
            // With UseLevel on, a missing Level property gives null, and Convert.ToInt32 turns
            // null into 0.
            var level = _useLevel ? Convert.ToInt32(GetPropertyValue(currentItem, itemType, "Level")) : 0;

            var g = e.Graphics;
            var captionRect = e.Bounds;

            // Indentation applies only to rows in the drop-down, not to the edit part showing the
            // current item.
            if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
            {
                captionRect.Offset(level * _LEVEL_OFFSET, 0);
            }

            if (_showImage && image != null)
            {
                
                // The image is drawn unscaled but clipped to a square of ItemHeight, so larger
                // images are cut off rather than overlapping the text.
                g.SetClip(new Rectangle(captionRect.Location, new Size(ItemHeight, ItemHeight)));
                g.DrawImageUnscaled(image, captionRect.Location);
                g.ResetClip();
                
            }

            using(var textBrush = new SolidBrush(e.ForeColor))
            {
                // Whenever ShowImage is on, the text is shifted past the image square even if the
                // item has no image, so captions stay aligned.
                if(_showImage)
                {
                    captionRect.X += ItemHeight + _imageCaptionOffset;
                    captionRect.Width -= ItemHeight + _imageCaptionOffset;
                }
                g.DrawString(caption, e.Font, textBrush, captionRect, _captureFormat);
            }
        }

        #endregion

        #region Service stuff

        static object GetPropertyValue(object item, Type itemType, string propertyName)
        {
            // Only a public property with this name is found, and only its public getter is
            // called; anything else yields null.
            var captionProperty = itemType.GetProperty(propertyName);
            if (captionProperty == null)
                return null;
            var method = captionProperty.GetGetMethod();
            if (method != null)
                return method.Invoke(item, null);
            return null;
        }

        #endregion
    }
}
