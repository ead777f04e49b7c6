using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.UI.ViewModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.Common
{
    /// <summary>
    /// The enum ui item.
    /// </summary>
    /// <typeparam name="TEnum">
    /// The enum type
    /// </typeparam>
    [DebuggerDisplay("{DisplayName} ({Value,nq})")]
    public sealed class EnumUIItem<TEnum> : XtBaseVM, UIItem<TEnum>, IEquatable<EnumUIItem<TEnum>>
        where TEnum : struct
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumUIItem{TEnum}" /> class with all property assignment.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public EnumUIItem(TEnum value)
        {
            if (!Enum.IsDefined(typeof(TEnum), value))
            {
                throw new InvalidEnumArgumentException("value", Convert.ToInt32(value), typeof(TEnum));
            }

            SetProperties(value, ReflectionUtils.GetEnumDisplayName(typeof(TEnum), value), ReflectionUtils.GetEnumDescription(typeof(TEnum), value));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumUIItem{TEnum}" /> class with a default assignment. 
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="displayName">
        /// The display name.
        /// </param>
        /// <param name="description">
        /// The description.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// displayName cannot be null
        /// </exception>
        /// <exception cref="ArgumentException">
        /// displayName cannot be empty
        /// </exception>
        public EnumUIItem(TEnum value, string displayName, string description = null)
        {
            if (!Enum.IsDefined(typeof(TEnum), value))
            {
                throw new InvalidEnumArgumentException("value", Convert.ToInt32(value), typeof(TEnum));
            }

            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            if (displayName.Length == 0)
            {
                throw new ArgumentException("displayName cannot be empty", "displayName");
            }

            SetProperties(value, displayName, string.IsNullOrEmpty(description) ? displayName : description);
        }

        /// <summary>
        /// Gets or sets the enum display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the desription.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The enum real value
        /// </summary>
        public TEnum RealValue { get; set; }

        /// <summary>
        /// Gets if this UIItem has an Icon associated with it.
        /// </summary>
        public bool HasIcon { get { return true; } }
        
        private void SetProperties(TEnum value, string displayName, string description)
        {
            RealValue = value;
            Value = Enum.Format(typeof(TEnum), RealValue, "G");
            DisplayName = displayName;
            Description = description;
        }

        #region IEquatable<EnumUIItem<TEnum>>

        public bool Equals(EnumUIItem<TEnum> other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return RealValue.Equals(other.RealValue);
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">
        /// The object to compare with the current object. 
        /// </param>
        public override bool Equals(object obj)
        {
            return Equals(obj as EnumUIItem<TEnum>);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns> 
        public override int GetHashCode()
        {
            return RealValue.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return DisplayName;
        }

        #endregion

        /// <summary>
        /// Explicitly convert an <see cref="EnumUIItem{TEnum}"/> to its realvalue (TEnum).
        /// </summary>
        /// <param name="value">
        /// The enumuiitem.
        /// </param>
        /// <returns>
        /// The TEnum value.
        /// </returns>
        public static explicit operator TEnum(EnumUIItem<TEnum> value)
        {
            return value.RealValue;
        }

        /// <summary>
        /// Creates all of the UIItems for one enum.
        /// </summary>
        /// <param name="predicate">
        /// An optional filter to limit enums created.
        /// <example><code>
        /// //  Normal usage: create UIItems for all enum values
        /// EnumUIItem{EnumType}.Wrap();
        /// 
        /// //  Exclude certain enum values
        /// EnumUIItem{EnumType}.Wrap(enum => enum != EnumType.NotNeeded);
        /// </code></example>
        /// </param>
        /// <returns>
        /// All UIItems.
        /// </returns>
        public static IEnumerable<EnumUIItem<TEnum>> Wrap(Func<TEnum, bool> predicate = null)
        {
            if (predicate == null)
            {
                predicate = e => true;
            }

            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>()
                .Where(predicate)
                .Select(Create);
        }

        /// <summary>
        /// Create one specific EnumUIItem.
        /// </summary>
        /// <param name="enum">
        /// The enum to create.
        /// </param>
        /// <returns>
        /// The newly created enumuiitem.
        /// </returns>
        public static EnumUIItem<TEnum> Create(TEnum @enum)
        {
            return new EnumUIItem<TEnum>(@enum);
        }
    }

    public static class ScrollHelper
    {
        /// <summary>
        /// Dependency property holding the command executed at the bottom of the scroll viewer.
        /// </summary>
        public static readonly DependencyProperty ScrollToBottomProperty = DependencyProperty.RegisterAttached(
            "ScrollToBottom",
            typeof(ICommand),
            typeof(ScrollHelper),
             new FrameworkPropertyMetadata(null, OnScrollToBottomCommandChanged)
        );

        /// <summary>
        /// Property Getter
        /// </summary>
        /// <param name="ob">
        /// DependencyObject
        /// </param>
        /// <returns>
        /// ICommand
        /// </returns>
        public static ICommand GetScrollToBottom(DependencyObject ob)
        {
            return (ICommand)ob.GetValue(ScrollToBottomProperty);
        }

        /// <summary>
        /// Property Setter
        /// </summary>
        /// <param name="ob">
        /// DependencyObject
        /// </param>
        /// <param name="value">
        /// ICommand
        /// </param>
        public static void SetScrollToBottom(DependencyObject ob, ICommand value)
        {
            ob.SetValue(ScrollToBottomProperty, value);
        }

        /// <summary>
        /// Property on Changed
        /// </summary>
        /// <param name="a">
        /// DependencyObject
        /// </param>
        /// <param name="b">
        /// DependencyPropertyChangedEventArgs
        /// </param>
        private static void OnScrollToBottomCommandChanged(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            (a as ScrollViewer).Loaded += OnScrollViewerLoaded;
        }
        
        /// <summary>
        /// ScrollViewer Loaded
        /// </summary>
        /// <param name="a">
        /// object
        /// </param>
        /// <param name="b">
        /// RoutedEventArgs
        /// </param>
        private static void OnScrollViewerLoaded(object a, RoutedEventArgs b)
        {
            (a as ScrollViewer).Loaded -= OnScrollViewerLoaded;
            (a as ScrollViewer).Unloaded += OnScrollViewerUnloaded;
            (a as ScrollViewer).ScrollChanged += OnScrollToBottom;
        }

        /// <summary>
        /// Command Executes when we are at the bottom
        /// </summary>
        /// <param name="a">
        /// Object - ScrollViewer
        /// </param>
        /// <param name="b">
        /// ScrollChangedEventArgs - Has inforamtion about scroll value
        /// </param>
        private static void OnScrollToBottom(object a, ScrollChangedEventArgs b)
        {
            ScrollViewer scrollViewer = (ScrollViewer)a;

            var scrollToBottomCommand = GetScrollToBottom(a as ScrollViewer);

            if (scrollViewer.ScrollableHeight <= 0 || scrollViewer.VerticalOffset <= 0 || scrollToBottomCommand == null ||
                scrollViewer.VerticalOffset < scrollViewer.ScrollableHeight - 50 || !scrollToBottomCommand.CanExecute(null))
            {
                return;
            }
            
            scrollToBottomCommand.Execute(null);
        }

        /// <summary>
        /// Handles the unloading of a scroll viewer.
        /// </summary>
        /// <param name="a">
        /// Object
        /// </param>
        /// <param name="b">
        /// RoutedEventArgs
        /// </param>
        private static void OnScrollViewerUnloaded(object a, RoutedEventArgs b)
        {
        }
    }
}
