/*
 * Wraps a few gdi32 calls to read screen DPI and resolution, a font's text metrics and the Unicode
 * ranges a font covers, and defines an owner-drawn combo box plus a ToolStrip host for it. GDI
 * helpers follow one pattern: get an HDC, select a font handle from Font.ToHfont into it, query,
 * restore the previous object, then delete the font handle and release the HDC.
 * SmartComboBox.OnDrawItem reads the public properties "Capture", "Image" and "Level" from each
 * item by reflection, so ComboBoxItem<T> or any type with those properties drives the image,
 * caption and indent. SmartToolStripComboBox creates one SmartComboBox and forwards its properties
 * and event subscriptions to it.
 */
using System.Runtime.InteropServices;
using System.Drawing;
using System;
using System.Runtime.CompilerServices;
using SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI;

// ReSharper Disable InconsistentNaming

namespace ObriNo.UI.Controls.WinAPI {
    /// <summary>
    /// gdi32.dllをラップするクラス。
    /// </summary>
    public static class Gdi32 {
        /// <summary>
        /// デバイスコンテキストに関するデバイス固有の情報を返します。
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        public static extern int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex);

        /// <summary>
        /// ディスプレイが指定された文字の集合をサポートしているかどうかを確認するのに使用します。
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetFontUnicodeRanges")]
        public static extern uint GetFontUnicodeRanges(IntPtr hdc, IntPtr lpgs);

        /// <summary>
        /// 指定したデバイス コンテキスト (DC) で選択されているオブジェクトを、指定したオブジェクトに置き換えます。
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        /// <summary>
        /// GDI fills the out struct for whatever font is currently selected into hdc, so callers
        /// must select the font first, as both managed overloads below do.
        /// </summary>
        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

        /// <summary>
        /// オブジェクトに関連付けられているすべてのリソースを解放して、オブジェクトを削除します。
        /// </summary>
        /// <param name="hdc"></param>
        /// <returns></returns>
        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        public static extern bool DeleteObject(IntPtr hdc);

        /// <summary>
        /// <see cref="Font" /> が持つ textmetric を取得します。
        /// </summary>
        /// <param name="font">textmetric を取得する <see cref="font" />。</param>
        /// <returns>指定した font の textmetric。</returns>
        public static TEXTMETRIC GetTextMetrics(Font font) {
            // The bitmap only provides a memory-backed surface so a Graphics and its HDC exist;
            // nothing is drawn on it, and it is disposed after the metrics are read.
            using (var bitmap = new Bitmap(256, 256)) {
                var graphics = Graphics.FromImage(bitmap);
                {
                    // Delegates to the overload that does the select, query and restore sequence
                    // on this Graphics.
                    return GetTextMetrics(graphics, font);
                }
            }
        }

        /// <summary>
        /// <see cref="Font" /> が持つ textmetric を取得します。
        /// </summary>
        /// <param name="graphics">描画ターゲットグラフィックスバッファ。</param>
        /// <param name="font">textmetric を取得する <see cref="font" />。</param>
        /// <returns>指定した font の textmetric。</returns>
        /// <remarks>
        /// 一般的には <see cref="GetTextMetrics(Font)" /> を利用して下さい。
        /// </remarks>
        public static TEXTMETRIC GetTextMetrics(Graphics graphics, Font font) {
            // Assigned by the out argument inside the try; reaching the return means the native
            // call completed.
            TEXTMETRIC result;

            // While the HDC is held, the Graphics cannot be used for drawing until ReleaseHdc is
            // called in the finally block.
            var hdc = graphics.GetHdc();
            // ToHfont creates a new GDI font handle owned by this method; it has to be freed with
            // DeleteObject.
            var hfont = font.ToHfont();

            try {
                // Keeps the previously selected object so the DC can be put back the way it was
                // found.
                var oldFont = SelectObject(hdc, hfont);
                GetTextMetrics(hdc, out result);
                // Restoring before the finally block deletes hfont means the DC is not left
                // holding a deleted handle.
                SelectObject(hdc, oldFont);
            } finally {
                // The finally block frees the font handle and returns the HDC even when a native
                // call throws.
                DeleteObject(hfont);
                graphics.ReleaseHdc(hdc);
            }

            return result;
        }

        /// <summary>
        /// DPI(dots per inch)を返します(X値)。
        /// </summary>
        /// <returns>DPI(dots per inch)</returns>
        public static int GetDpiX() {
            // A default HandleRef carries a zero window handle, which for Win32 GetDC selects the
            // DC of the whole screen.
            var hdc = User32.GetDC(new HandleRef());
            // LOGPIXELSX gives logical pixels per inch across the screen, for example 96 at 100%
            // scaling and 144 at 150%.
            return GetDeviceCaps(hdc, DeviceCap.LOGPIXELSX);
        }

        /// <summary>
        /// DPI(dots per inch)を返します(Y値)。
        /// </summary>
        /// <returns>DPI(dots per inch)</returns>
        public static int GetDpiY() {
            var hdc = User32.GetDC(new HandleRef());
            // Same as GetDpiX but along the vertical axis; the two are usually equal on desktop
            // displays.
            return GetDeviceCaps(hdc, DeviceCap.LOGPIXELSY);
        }

        /// <summary>
        /// 物理ディスプレイの高さ（ピクセル単位）を取得します。
        /// </summary>
        /// <returns>物理ディスプレイの高さ（ピクセル単位）</returns>
        public static int GetVerticalResolution() {
            var hdc = User32.GetDC(new HandleRef());
            // VERTRES gives the height of the screen in pixels.
            return GetDeviceCaps(hdc, DeviceCap.VERTRES);
        }

        /// <summary>
        /// 物理ディスプレイの幅（ピクセル単位）を取得します。
        /// </summary>
        /// <returns></returns>
        public static int GetHorizontalResolution() {
            var hdc = User32.GetDC(new HandleRef());
            // HORZRES gives the width of the screen in pixels.
            return GetDeviceCaps(hdc, DeviceCap.HORZRES);
        }
    }
}

namespace ObriNo.UI.Controls.WinAPI {
    /// <summary>
    /// FontHelperクラス。
    /// </summary>
    public static class FontHelper {
        /// <summary>
        /// Generates the unicode ranges.
        /// </summary>
        /// <param name="font">フォント。</param>
        /// <returns>Returns unicode ranges.</returns>
        public static System.Collections.Generic.List<FontRange> GetFontUnicodeRanges(Font font) {
            // Filled with one FontRange per contiguous block of code points the font supports;
            // stays empty if the font reports no ranges.
            var list = new System.Collections.Generic.List<FontRange>();

            // A Graphics from a zero window handle targets the screen, giving an HDC without any
            // window; the using block disposes it.
            using (var g = Graphics.FromHwnd(IntPtr.Zero)) {
                var gHdc = g.GetHdc();
                var fontPtr = font.ToHfont();
                // GetFontUnicodeRanges reports on the font selected into the DC, so the font
                // handle must be selected before both calls.
                var fntOld = Gdi32.SelectObject(gHdc, fontPtr);
                // With a null buffer the call only returns how many bytes the GLYPHSET structure
                // needs; the second call fills a buffer of that size.
                var numbytes = Gdi32.GetFontUnicodeRanges(gHdc, IntPtr.Zero);

                var glyphsetPtr = IntPtr.Zero;
                try {
                    // The uint size is cast to int because AllocHGlobal takes an int; the buffer
                    // is unmanaged and freed in the finally block.
                    glyphsetPtr = Marshal.AllocHGlobal((int) numbytes);

                    Gdi32.GetFontUnicodeRanges(gHdc, glyphsetPtr);

                    // GLYPHSET layout: cbThis at 0, flAccel at 4, cGlyphsSupported at 8, cRanges
                    // at 12, then an array of 4-byte WCRANGE entries from offset 16.
                    var cranges = Marshal.ReadInt32(glyphsetPtr, 12);
                    // Each WCRANGE holds a 2-byte low code point followed by a 2-byte glyph count,
                    // so entry i starts at 16 + 4*i; for i = 2 the low value is at 24 and the
                    // count at 26.
                    for (var i = 0; i < cranges; i++) {
                        var range = new FontRange();
                        // ReadInt16 is signed, so the cast back to ushort keeps the bit pattern; a
                        // low value of 0xFF01 read as -255 becomes 65281 again.
                        range.Low = (ushort) Marshal.ReadInt16(glyphsetPtr, 16 + (i * 4));
                        // High is inclusive: Low 0x0020 with 95 glyphs gives 0x0020 + 95 - 1 =
                        // 0x007E. The sum is done in int and truncated to ushort, so a count above
                        // 32767 read as negative still lands on Low + count - 1 modulo 65536, e.g.
                        // 0 + 40000 gives 39999.
                        range.High = (ushort) (range.Low + Marshal.ReadInt16(glyphsetPtr, 18 + (i * 4)) - 1);
                        list.Add(range);
                    }

                    // Puts the previously selected font back before the finally block deletes
                    // fontPtr.
                    Gdi32.SelectObject(gHdc, fntOld);
                } finally {

                    // The check covers the case where AllocHGlobal threw before the pointer was
                    // assigned.
                    if (glyphsetPtr != IntPtr.Zero) {
                        Marshal.FreeHGlobal(glyphsetPtr);
                    }
                    // Frees the HFONT made by ToHfont whether or not the range reading succeeded.
                    Gdi32.DeleteObject(fontPtr);
                }

                // Hands the HDC back to the Graphics before the using block disposes it.
                g.ReleaseHdc(gHdc);
            }

            return list;
        }
    }
}

namespace ObriNo.UI.Controls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// コンボボックスにアイテムとしてイメージを定義可能にしたコンボボックスコントロール。
    /// </summary>
    public class SmartComboBox : ComboBox {
        /// <summary>
        /// Pixels of indent per level: an item with Level 3 is shifted right by 21 pixels in the
        /// drop-down list.
        /// </summary>
        private const int _LEVEL_OFFSET = 7;

        /// <summary>
        /// Created once in the constructor and reused by every OnDrawItem call: text is
        /// left-aligned and vertically centered in the item rectangle.
        /// </summary>
        private readonly StringFormat _captureFormat;

        /// <summary>
        /// イメージの開始位置を表すイメージと文字列の間の幅を取得又は設定します。
        /// </summary>
        [DefaultValue(2)]
        [Localizable(true)]
        public int ImageCaptionOffset {
            // Width in pixels added after the square image slot before the caption starts; the
            // setter only stores the value, so it shows on the next repaint of an item.
            get {
                return this._imageCaptionOffset;
            }
            set {
                this._imageCaptionOffset = value;
            }
        }

        /// <summary>
        /// レベル値を使用するかどうかを取得又は設定します。
        /// </summary>
        [DefaultValue(false)]
        public bool UseLevel {
            // When false, OnDrawItem never reads an item's Level property and no item is indented.
            get {
                return this._useLevel;
            }
            set {
                this._useLevel = value;
            }
        }

        /// <summary>
        /// イメージを表示するか否かを示す値を取得又は設定します。
        /// </summary>
        [DefaultValue(true)]
        public bool ShowImage {
            // When true, the caption is shifted past the image slot for every item, even items
            // that have no image, so captions stay aligned in one column.
            get {
                return this._showImage;
            }
            set {
                this._showImage = value;
            }
        }

        private bool _useLevel;

        private bool _showImage = true;

        private int _imageCaptionOffset = 2;

        /// <summary>
        /// コンボボックスの新しいインスタンスを作成します。
        /// </summary>
        public SmartComboBox() {
            // OwnerDrawFixed makes the base control raise OnDrawItem for each item at ItemHeight,
            // which the custom drawing depends on.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            // DropDownList has no editable text box, so the closed control's face is also painted
            // by OnDrawItem, with the ComboBoxEdit state set.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this._captureFormat = new StringFormat();
            this._captureFormat.Alignment = StringAlignment.Near;
            this._captureFormat.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// <see cref="P:System.Windows.Forms.ComboBox.DropDownStyle"/> プロパティが変更された後に呼び出されます。
        /// </summary>
        /// <param name="e">イベント データ。</param>
        protected override void OnDropDownStyleChanged(EventArgs e) {
            // Any other style is switched back; the reassignment re-enters this method once, and
            // the nested call sees DropDownList and does not change it again.
            if(this.DropDownStyle != ComboBoxStyle.DropDownList) {
                this.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            base.OnDropDownStyleChanged(e);
        }

        /// <summary>
        /// <see cref="E:System.Windows.Forms.ComboBox.DrawItem"/> イベントを発生させます。
        /// </summary>
        /// <param name="e">イベント データ。</param>
        protected override void OnDrawItem(DrawItemEventArgs e) {
            // Background and focus rectangle are drawn before the index check so even an empty
            // edit area (index -1) is cleared and shows focus.
            e.DrawBackground();
            e.DrawFocusRectangle();

            // Index is -1 when the closed control is painted with no selection; only the
            // background is drawn then.
            if(e.Index < 0) return;
            object item = this.Items[e.Index];
            if(item == null) return;

            Type itemType = item.GetType();
            // Any item with a public string property named Capture supplies the text; if it is
            // missing, not a string, or null, the item's ToString is used.
            var capture = GetPropertyValue(item, itemType, "Capture") as string ?? item.ToString();
            // A missing Image property or a value that is not an Image gives null, and no image is
            // drawn.
            var image = GetPropertyValue(item, itemType, "Image") as Image;
            // Convert.ToInt32 turns a missing property (null) into 0, so items without Level are
            // not indented; a value that cannot be converted throws.
            var levelOffset = this._useLevel ? Convert.ToInt32(GetPropertyValue(item, itemType, "Level")) : 0;


            var graphics = e.Graphics;
            var bounds = e.Bounds;

            // The indent applies only to rows in the open list, not to the closed control's face;
            // Level 2 moves the row 14 pixels right.
            if((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit) {
                bounds.Offset(levelOffset * _LEVEL_OFFSET, 0);
            }

            if(this._showImage && image != null) {
                // Clipping to an ItemHeight square crops larger images, since DrawImageUnscaled
                // draws at the image's own size; ResetClip then restores full drawing for the
                // text.
                graphics.SetClip(new Rectangle(bounds.Location, new Size(this.ItemHeight, this.ItemHeight)));
                graphics.DrawImageUnscaled(image, bounds.Location);
                graphics.ResetClip();
            }

            // e.ForeColor follows the item state, so selected rows get the highlight text color;
            // the brush is disposed after the text is drawn.
            using(Brush brush = new SolidBrush(e.ForeColor)) {
                if(this._showImage) {
                    // With ItemHeight 16 and the default offset 2, the caption starts 18 pixels to
                    // the right and its rectangle is 18 pixels narrower.
                    bounds.X += this.ItemHeight + this._imageCaptionOffset;
                    bounds.Width -= this.ItemHeight + this._imageCaptionOffset;
                }
                graphics.DrawString(capture, e.Font, brush, bounds, this._captureFormat);
            }
        }
        /// <summary>
        /// Returns the value of a public property with a public getter, or null if the type has no
        /// such property or its getter is not public; called up to three times per drawn item.
        /// </summary>
        private static object GetPropertyValue(object item, Type itemType, string propertyName) {
            var levelMethod = itemType.GetProperty(propertyName);
            if(levelMethod == null)
                return null;

            var getter = levelMethod.GetGetMethod();
            if (getter != null) {
                return getter.Invoke(item, null);
            }

            return null;
        }

        /// <summary>
        /// <see cref="SmartComboBox"/> クラスで使用するアイテムを定義するクラスです。
        /// </summary>
        /// <typeparam name="T">値として格納する型。</typeparam>
        public class ComboBoxItem<T> : IDisposable {
            /// <summary>
            /// Value and Image are fixed at construction; Capture and Level can change, but
            /// changing them does not repaint the control that holds the item.
            /// </summary>
            private readonly T _value;
            private readonly Image _image;
            private string _capture;
            private int _level;

            /// <summary>
            /// 格納されている値を取得します。
            /// </summary>
            public T Value {
                get {
                    return this._value;
                }
            }

            /// <summary>
            /// キャプションを取得又は設定します。
            /// </summary>
            public string Capture {
                get {
                    return this._capture;
                }
                set {
                    this._capture = value;
                }
            }

            /// <summary>
            /// 画像を取得します。
            /// </summary>
            public Image Image {
                get {
                    return this._image;
                }
            }

            /// <summary>
            /// レベルを取得又は設定します。
            /// </summary>
            public int Level {
                get {
                    return this._level;
                }
                set {
                    this._level = value;
                }
            }

            /// <summary>
            /// <see cref="ComboBoxItem{T}"/> クラスの新しいインスタンスを作成します。
            /// </summary>
            /// <param name="value">値。</param>
            public ComboBoxItem(T value)
                : this(value, string.Empty, null, 0) {
            }

            /// <summary>
            /// <see cref="ComboBoxItem{T}"/> クラスの新しいインスタンスを作成します。
            /// </summary>
            /// <param name="value">値。</param>
            /// <param name="capture">文字列。</param>
            public ComboBoxItem(T value, string capture)
                : this(value, capture, null, 0) {
            }

            /// <summary>
            /// <see cref="ComboBoxItem{T}"/> クラスの新しいインスタンスを作成します。
            /// </summary>
            /// <param name="value">値。</param>
            /// <param name="capture">文字列。</param>
            /// <param name="image">画像。</param>
            public ComboBoxItem(T value, string capture, Image image)
                : this(value, capture, image, 0) {
            }

            /// <summary>
            /// <see cref="ComboBoxItem{T}"/> クラスの新しいインスタンスを作成します。
            /// </summary>
            /// <param name="value">値。</param>
            /// <param name="capture">文字列。</param>
            /// <param name="image">画像。</param>
            /// <param name="level">階層レベル。</param>
            public ComboBoxItem(T value, string capture, Image image, int level) {
                // All shorter constructors end here; omitted arguments become an empty caption, no
                // image and level 0.
                this._value = value;
                this._capture = capture;
                this._image = image;
                this._level = level;
            }

            /// <summary>
            /// このインスタンスで使用されているリソースを解放します。
            /// </summary>
            public void Dispose() {
                // The item owns its image: disposing one item disposes its Image, so an Image
                // shared between items becomes unusable for the others.
                if(this._image != null) {
                    this._image.Dispose();
                }
            }

            /// <summary>
            /// 文字列形式に変換します。
            /// </summary>
            /// <returns>文字列。</returns>
            public override string ToString() {
                // When no DisplayMember is set, ComboBox takes an item's text from ToString, so
                // the caption is what sorting and text lookups see.
                return this._capture;
            }

            /// <summary>
            /// 指定されたオブジェクトが、現在のオブジェクトと等しいかどうかを判断します。
            /// </summary>
            /// <param name="obj">オブジェクト。</param>
            /// <returns>指定したオブジェクトが現在のオブジェクトと等しい場合は true。 それ以外の場合は false。</returns>
            public override bool Equals(object obj) {
                // Equality depends only on Value, so two items with the same value but different
                // captions are equal, and collection lookups such as Items.IndexOf match them.
                return this.Equals(obj as ComboBoxItem<T>);
            }

            /// <summary>
            /// 指定されたオブジェクトが、現在のオブジェクトと等しいかどうかを判断します。
            /// </summary>
            /// <param name="other"><see cref="ComboBoxItem{T}"/>。</param>
            /// <returns>指定したオブジェクトが現在のオブジェクトと等しい場合は true。 それ以外の場合は false。</returns>
            public bool Equals(ComboBoxItem<T> other) {
                if(other == null) return false;
                // The static object.Equals handles a null Value on either side before calling the
                // value's own Equals.
                return Equals(other.Value, this.Value);
            }

            /// <summary>
            /// ハッシュ関数として機能します。
            /// </summary>
            /// <returns>ハッシュコード。</returns>
            public override int GetHashCode() {
                // Equal values give equal hashes, and a default or null value hashes to 0 without
                // calling GetHashCode on null.
                return !Equals(this.Value, default(T)) ? this.Value.GetHashCode() : 0;
            }

            /// <summary>
            /// <see cref="ComboBoxItem{T}"/> を <typeparamref name="T"/> に明示的に変換します。
            /// </summary>
            /// <param name="item">アイテム。</param>
            /// <returns>値。</returns>
            public static explicit operator T(ComboBoxItem<T> item) {
                // No null check: casting a null item throws a NullReferenceException.
                return item.Value;
            }
        }
    }
}

namespace ObriNo.UI.Controls {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// <see cref="System.Windows.Forms.ToolStrip"/> 上に <see cref="SmartComboBox"/> を配置できるように <see cref="SmartComboBox"/>をラップしたコントロール。
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.ToolStripComboBox))]
    [DefaultEvent("SelectedIndexChanged")]
    public class SmartToolStripComboBox : System.Windows.Forms.ToolStripControlHost {
        /// <summary>
        /// <see cref="SmartToolStripComboBox"/> クラスの新しいインスタンスを作成します。
        /// </summary>
        public SmartToolStripComboBox()
            : base(new SmartComboBox()) {
        }

        /// <summary>
        /// コンボボックスのアイテムを取得します。
        /// </summary>
        public ComboBox.ObjectCollection Items {
            get {
                // The cast always succeeds because the constructor passes a SmartComboBox to the
                // base host and nothing here replaces it.
                var cb = (SmartComboBox) this.Control;
                return cb.Items;
            }
        }

        /// <summary>
        /// ホストしている <see cref="SmartComboBox"/> を取得します。
        /// </summary>
        public SmartComboBox ComboBox {
            get {
                // Gives callers direct access to the hosted control, including members not
                // forwarded by this class.
                return (SmartComboBox) this.Control;
            }
        }

        /// <summary>
        /// 自動入力機能のソースを設定または取得します。
        /// </summary>
        public System.Windows.Forms.AutoCompleteSource AutoCompleteSource {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.AutoCompleteSource;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.AutoCompleteSource = value;
            }
        }

        /// <summary>
		/// Gets or sets a value that specifies the autocomplete mode of the System.Windows.Forms.ComboBox.
		/// </summary>
        public System.Windows.Forms.AutoCompleteMode AutoCompleteMode {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.AutoCompleteMode;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.AutoCompleteMode = value;
            }
        }

        /// <summary>
		/// Gets or sets a custom System.Windows.Forms.AutoCompleteStringCollection to use when the System.Windows.Forms.AutoCompleteSource property is set to CustomSource.
		/// </summary>
        public System.Windows.Forms.AutoCompleteStringCollection AutoCompleteCustomSource {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.AutoCompleteCustomSource;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.AutoCompleteCustomSource = value;
            }
        }

        /// <summary>
        /// System.Windows.Forms.ComboBox のドロップダウン ウィンドウの高さを取得又は設定します。
        /// </summary>
        [DefaultValue(106)]
        public int DropDownHeight {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.DropDownHeight;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.DropDownHeight = value;
            }
        }

        /// <summary>
        /// ComboBox スタイルを取得または設定します。
        /// </summary>
        [DefaultValue(ComboBoxStyle.DropDown)]
        public System.Windows.Forms.ComboBoxStyle DropDownStyle {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.DropDownStyle;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                // SmartComboBox switches any style other than DropDownList back, so after setting
                // another value the getter returns DropDownList.
                cb.DropDownStyle = value;
            }
        }

        /// <summary>
        /// コントロールのドロップダウン部分の幅を取得または設定します。
        /// </summary>
        public int DropDownWidth {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.DropDownWidth;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.DropDownWidth = value;
            }
        }

        /// <summary>
        /// コントロールの外観を取得または設定します。
        /// </summary>
        [Localizable(true)]
        public FlatStyle FlatStyle {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.FlatStyle;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.FlatStyle = value;
            }
        }

        /// <summary>
        /// 部分的なアイテムを表示しないようにコントロールのサイズを調整するかどうかを取得又は設定します。
        /// </summary>
        [Localizable(true)]
        public bool IntegralHeight {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.IntegralHeight;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.IntegralHeight = value;
            }
        }

        /// <summary>
        /// ウィンドウのドロップダウンリストに表示するアイテム数の上限を取得または設定します。
        /// </summary>
        [Localizable(true)]
        public int MaxDropDownItems {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.MaxDropDownItems;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.MaxDropDownItems = value;
            }
        }

        /// <summary>
        /// コンボボックスから選択されているアイテムのインデックスを取得または設定します。
        /// </summary>
        public int SelectedIndex {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.SelectedIndex;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.SelectedIndex = value;
            }
        }

        /// <summary>
        /// 選択されているアイテムを取得または設定します。
        /// </summary>
        [Bindable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.SelectedItem;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.SelectedItem = value;
            }
        }

        /// <summary>
        /// ComboBox でユーザーが入力または選択したテキストを取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.SelectedText;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.SelectedText = value;
            }
        }

        /// <summary>
        /// ComboBox 内の選択されたテキストの文字数を取得または設定します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.SelectionLength;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.SelectionLength = value;
            }
        }

        /// <summary>
        /// コンボボックス内で選択されたテキストの開始位置を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.SelectionStart;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.SelectionStart = value;
            }
        }

        /// <summary>
        /// コンボボックアス内の文字列を自動でソートするかどうかを取得または設定します。
        /// </summary>
        [DefaultValue(false)]
        public bool Sorted {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.Sorted;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.Sorted = value;
            }
        }

        /// <summary>
        /// イメージの開始位置を表すイメージと文字列の間の幅を取得又は設定します。
        /// </summary>
        [DefaultValue(2)]
        [Localizable(true)]
        public int ImageCaptionOffset {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.ImageCaptionOffset;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                // Forwarded straight to the hosted control, so the same repaint behavior applies
                // as on SmartComboBox.
                cb.ImageCaptionOffset = value;
            }
        }

        /// <summary>
        /// レベル値を使用するかどうかを取得又は設定します。
        /// </summary>
        [DefaultValue(false)]
        public bool UseLevel {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.UseLevel;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                // Indenting then depends on each item exposing a Level property that
                // Convert.ToInt32 can read.
                cb.UseLevel = value;
            }
        }

        /// <summary>
        /// イメージを表示するか否かを示す値を取得又は設定します。
        /// </summary>
        [DefaultValue(true)]
        public bool ShowImage {
            get {
                var cb = (SmartComboBox) this.Control;
                return cb.ShowImage;
            }
            set {
                var cb = (SmartComboBox) this.Control;
                cb.ShowImage = value;
            }
        }

        /// <summary>
        /// 選択状態が変更された時に発生するイベント。
        /// </summary>
        public event EventHandler SelectedIndexChanged {
            add {
                // Handlers are attached to the inner combo box itself, so the sender they receive
                // is the SmartComboBox, not this ToolStrip item.
                this.ComboBox.SelectedIndexChanged += value;
            }
            remove {
                this.ComboBox.SelectedIndexChanged -= value;
            }
        }

        /// <summary>
        /// コンボボックスの SelectedValue プロパティが変更すると発生します。
        /// </summary>
        public event EventHandler SelectedValueChanged {
            add {
                // Same forwarding as SelectedIndexChanged; removing a handler through this host
                // detaches it from the hosted control.
                this.ComboBox.SelectedValueChanged += value;
            }
            remove {
                this.ComboBox.SelectedValueChanged -= value;
            }
        }

        /// <summary>
        /// コンボボックスのドロップダウン リストが表示されると生じます。
        /// </summary>
        public event EventHandler DropDown {
            add {
                // Raised by the hosted control when its list opens; the sender is the
                // SmartComboBox.
                this.ComboBox.DropDown += value;
            }
            remove {
                this.ComboBox.DropDown -= value;
            }
        }

        /// <summary>
        /// コンボボックスのドロップダウン リストが閉じられたときに発生します。
        /// </summary>
        public event EventHandler DropDownClosed {
            add {
                // Raised by the hosted control when its list closes; the sender is the
                // SmartComboBox.
                this.ComboBox.DropDownClosed += value;
            }
            remove {
                this.ComboBox.DropDownClosed -= value;
            }
        }
    }
}
