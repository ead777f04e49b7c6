/*
 * Chooses a WPF DataTemplate by a resource key built from the data item. The key is the item
 * itself when it is a string, or the string value of the property named by PropertyName. A
 * non-empty Prefix or Postfix is joined to the key with a fixed separator. The key is then looked
 * up with TryFindResource, starting from the container.
 */
using System.Windows;
using System.Windows.Controls;
using IxdaVan;

namespace SoldeVik.Utils.UI {
    public sealed class ResourceDataTemplateSelector : DataTemplateSelector {
        public string Prefix {
            get;
            set;
        }

        public string PropertyName {
            get;
            set;
        }

        public string Postfix {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                FrameworkElement frameworkElement = container as FrameworkElement;
                if (frameworkElement != null && item != null)
                {
                    string text = string.IsNullOrEmpty(this.PropertyName)
                        ? item as string
                        : item.GetType().GetProperty(this.PropertyName).GetValue(item) as string;
                    if (!string.IsNullOrEmpty(text))
                    {
                        if (!string.IsNullOrEmpty(this.Prefix))
                        {
                            text = this.Prefix + StringLookup.blr("痻亻", 63665) + text;
                        }
                        if (!string.IsNullOrEmpty(this.Postfix))
                        {
                            text = text + StringLookup.blr("痻亻", 63665) + this.Postfix;
                        }
                        DataTemplate dataTemplate = frameworkElement.TryFindResource(text) as DataTemplate;
                        if (dataTemplate != null)
                        {
                            return dataTemplate;
                        }
                    }
                }
            }
            catch
            {
            }
            // Reached on every failed lookup: a null item or container, an empty or non-string
            // key, a missing resource, or an exception swallowed above, such as when GetProperty
            // returns null for a name the item's type lacks.
            return base.SelectTemplate(item, container);
        }
    }
}
