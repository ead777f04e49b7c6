/*
 * Provides an attached boolean property that strikes through a TextBlock's text. The static
 * constructor registers it once with a change callback, and the callback replaces the TextBlock's
 * TextDecorations. The Get and Set pair lets XAML use it as an attached property.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;

#endregion Using Directives

namespace SoldeVik.IxdaVan.UI.View
{
    public static class TextBlockHelper
    {
        #region Fields
    
        public static readonly DependencyProperty IsStrikethroughProperty;
    
        #endregion Fields

        #region Construction
    
        static TextBlockHelper()
        {
            // The callback runs only when the value changes, so setting false on an element that
            // never had true does not touch its decorations.
            IsStrikethroughProperty = DependencyProperty.RegisterAttached
                (nameof(IsStrikethroughProperty).Remove(19), typeof(bool), typeof(TextBlockHelper),
                    new UIPropertyMetadata(new PropertyChangedCallback(OnIsStrikethroughPropertyChanged)));
        }
    
        #endregion Construction

        #region Methods
    
        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsStrikethrough(FrameworkElement element)
        {
            return (bool)element.GetValue(IsStrikethroughProperty);
        }
    
        public static void SetIsStrikethrough(FrameworkElement element, bool value)
        {
            element.SetValue(IsStrikethroughProperty, value);
        }
    
        /// <summary>
        /// Only TextBlock targets react; other FrameworkElements store the value with no visible
        /// effect. False sets TextDecorations to null, which also removes any underline or other
        /// decoration set elsewhere.
        /// </summary>
        private static void OnIsStrikethroughPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var textBlock = obj as TextBlock;
            if (textBlock is null)
            {
                return;
            }

            if (Convert.ToBoolean(args.NewValue))
            {
                textBlock.TextDecorations = System.Windows.TextDecorations.Strikethrough;
            }
            else
            {
                textBlock.TextDecorations = null;
            }
        }
        #endregion Methods
    }
}
