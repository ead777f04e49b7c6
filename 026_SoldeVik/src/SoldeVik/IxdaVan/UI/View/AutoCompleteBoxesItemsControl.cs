/*
 * An ItemsControl that accepts TextBox items as their own containers and wraps every other item in
 * an AutoCompleteBoxItem when no ItemTemplate is set. GetContainerForItemOverride picks the
 * container type, and PrepareContainerForItemOverride then gives AutoCompleteBoxItem containers
 * the BoxesItemTemplate as their content template.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Represents a control that displays items in TextBoxes.
    /// </summary>
    public class AutoCompleteBoxesItemsControl : ItemsControl
    {
        public static readonly DependencyProperty BoxesItemTemplateProperty = 
            DependencyProperty.Register("BoxesItemTemplate", typeof(DataTemplate), typeof(AutoCompleteBoxesItemsControl));

        public DataTemplate BoxesItemTemplate
        {
            get { return (DataTemplate)GetValue(BoxesItemTemplateProperty); }
            set { SetValue(BoxesItemTemplateProperty, value); }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TextBox;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // A TextBox item is its own container, so it returns before base preparation and keeps
            // its own content and template.
            TextBox textBox = item as TextBox;
            if (textBox != null)
            {
                return;
            }

            base.PrepareContainerForItemOverride(element, item);

            // BoxesItemTemplate only applies when ItemTemplate is null, which is also the only
            // case where an AutoCompleteBoxItem container is created.
            if (ItemTemplate == null)
            {
                AutoCompleteBoxItem autoCompleteBoxItem = element as AutoCompleteBoxItem;
                if (autoCompleteBoxItem != null)
                {
                    if (BoxesItemTemplate != null)
                    {
                        autoCompleteBoxItem.ContentTemplate = BoxesItemTemplate;
                    }
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // With an ItemTemplate set, the base container is used and BoxesItemTemplate is
            // ignored.
            if (ItemTemplate == null)
            {
                return new AutoCompleteBoxItem();
            }

            return base.GetContainerForItemOverride();
        }
    }
}
