/*
 * Extension methods for WinForms combo boxes that fill one with map layers and size its drop-down
 * list to fit the widest item. FillWithLayers wraps each layer returned by GetLayers in a
 * SmartComboBox item holding the layer, its name and a small image. CalculateDropDownWidthByItems
 * measures each item's display text in the control's font. Only for a SmartComboBox holding
 * ComboBoxItem-based items does it add room for an image and per-level indentation.
 * AdjustDropDownWidthByItems applies that width only when it differs from the current drop-down
 * width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.Utils.UI
{
    public static  class ComboBoxUtils
    {
        public static void FillWithLayers(this ComboBox comboBox, IMap map, string filterByUid, Predicate<ILayer> filterPredicate)
        {
            // A null or empty string is passed on as a null UID rather than as a UID with an empty
            // value.
            UID uid = string.IsNullOrEmpty(filterByUid) ? null : new UIDClass() { Value = filterByUid };
            FillWithLayers(comboBox, map, uid, filterPredicate);
        }

        public static void FillWithLayers(this ComboBox comboBox, IMap map, UID filterByUid, Predicate<ILayer> filterPredicate)
        {
            if (comboBox == null) throw new ArgumentNullException("comboBox");
            if (map == null) throw new ArgumentNullException("map");

            // Items are appended and existing entries are kept. The finally block makes EndUpdate
            // run even when enumeration or image lookup throws, so redrawing is never left
            // suspended.
            comboBox.BeginUpdate();
            try
            {
                foreach (var layer in map.GetLayers(filterByUid, true, filterPredicate))
                    comboBox.Items.Add(new SmartComboBox.ComboBoxItem<ILayer>(layer, layer.Name, ImageUtils.GetSmallImage(layer)));
            }
            finally
            {
                comboBox.EndUpdate();
            }
        }

        public static int CalculateDropDownWidthByItems(this ComboBox comboBox)
        {
            if (comboBox == null) throw new ArgumentNullException("comboBox");

            // Starting from the control's own width means the result is never narrower than the
            // combo box.
            var maxWidth = comboBox.Width;
            using (var graphics = comboBox.CreateGraphics())
            {
                // A bound data source is measured when it implements IList; otherwise the Items
                // collection is used.
                var items = comboBox.DataSource as IList ?? comboBox.Items;
                foreach (var item in items)
                {
                    var text = comboBox.GetItemText(item);
                    var textSize = graphics.MeasureString(text, comboBox.Font);
                    var size = textSize.ToSize();
                    var itemWidth = size.Width;

                    var smartComboBox = comboBox as SmartComboBox;
                    if (smartComboBox != null)
                    {
                        if (item != null)
                        {
                            var t = item.GetType();
                            var isComboBoxItem = false;

                            // Walking the base-type chain also accepts subclasses of a closed
                            // ComboBoxItem<T>, and comparing generic definitions matches any T.
                            for (var baseT = t; baseT != null && baseT != typeof(object); baseT = baseT.BaseType)
                            {
                                if (!baseT.IsGenericType || baseT.GetGenericTypeDefinition() != typeof(SmartComboBox.ComboBoxItem<>)) continue;

                                isComboBoxItem = true;
                                break;
                            }

                            if (isComboBoxItem)
                            {
                                if (smartComboBox.ShowImage)
                                {
                                    // Reflection is used because the item's type argument varies.
                                    // Image space is added only when the property's value is
                                    // actually an Image.
                                    var imgProperty = t.GetProperty("Image", BindingFlags.Public | BindingFlags.Instance);
                                    if (imgProperty != null)
                                    {
                                        if (imgProperty.GetValue(item, null) is Image)
                                            itemWidth += smartComboBox.ItemHeight + smartComboBox.ImageCaptionOffset;
                                    }
                                }

                                if (smartComboBox.UseLevel)
                                {
                                    var levelProperty = t.GetProperty("Level", BindingFlags.Public | BindingFlags.Instance);
                                    if (levelProperty != null)
                                    {
                                        var level = Convert.ToInt32(levelProperty.GetValue(item, null));
                                        // Each level indents by 7 pixels, so an item at level 2
                                        // gains 14.
                                        itemWidth += level * 7;
                                    }
                                }
                            }
                        }
                    }

                    // The scrollbar width is added to every item once the list exceeds
                    // MaxDropDownItems, for example 12 items with a maximum of 8.
                    if (items.Count > comboBox.MaxDropDownItems)
                        itemWidth += SystemInformation.VerticalScrollBarWidth;

                    maxWidth = Math.Max(maxWidth, itemWidth);
                }
            }

            return maxWidth;
        }

        public static void AdjustDropDownWidthByItems(this ComboBox comboBox)
        {
            if (comboBox == null) throw new ArgumentNullException("comboBox");

            var width = CalculateDropDownWidthByItems(comboBox);
            // The width is assigned only when it is at least the control's width and differs from
            // the current drop-down width.
            if (width < comboBox.Width || width == comboBox.DropDownWidth) return;

            comboBox.DropDownWidth = width;
        }
    }
}
