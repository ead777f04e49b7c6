/*
 * Component that holds an editable list of bitmaps for forms, exposed at design time through a
 * custom editor and serialized by the framework's image list code serializer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

using ObriNo.UI.Controls.Design;

namespace ObriNo.UI.Controls
{
    [DesignerSerializer("System.Windows.Forms.Design.ImageListCodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [DefaultProperty("Images")]
    [ToolboxBitmap(typeof(System.Windows.Forms.ImageList))]
    public sealed class BitmapList : Component
    {
        private readonly List<Bitmap> _images;

        public BitmapList()
        {
            _images = new List<Bitmap>();
        }

        /// <summary>
        /// The list is read-only as a property, so Content visibility makes the designer write out
        /// its items, while BitmapListEditor supplies the editing in the property grid.
        /// </summary>
        [Editor(typeof(BitmapListEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<Bitmap> Images
        {
            get
            {
                return _images;
            }
        }
    }
}
