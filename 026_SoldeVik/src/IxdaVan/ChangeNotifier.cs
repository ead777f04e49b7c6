/*
 * Turns changes in a bound value into calls of a supplied Action. A private dependency property is
 * bound either to one path on one source or, through a MultiBinding, to the same path on every
 * item of a collection. Whenever the property's value changes, its metadata callback raises
 * ValueChanged, which the constructor wires to the action. Passing null for the source, the items
 * or the path removes the binding instead.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxdaVan
{
  internal sealed class ChangeNotifier : DependencyObject
  {
    /// <summary>
    /// The default value is null, and the callback runs on each change of the effective value, so
    /// rebinding to a source whose value differs also triggers the action.
    /// </summary>
    private static readonly DependencyProperty ValueProperty = DependencyProperty.Register(StringLookup.Decrypt("", 58246), typeof (object), typeof (ChangeNotifier), (PropertyMetadata) new UIPropertyMetadata((object) null, new PropertyChangedCallback(ChangeNotifier.OnValuePropertyChanged)));

    private object Value
    {
      get
      {
        return this.GetValue(ChangeNotifier.ValueProperty);
      }
      set
      {
        this.SetValue(ChangeNotifier.ValueProperty, value);
      }
    }

    private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((ChangeNotifier) d).OnValueChanged();
    }

    public event EventHandler ValueChanged;

    public ChangeNotifier(Action action)
    {
      // The action is wrapped in an ActionInvoker so that an EventHandler delegate can call it; a
      // null action throws before any handler is attached.
      ChangeNotifier.ActionInvoker invoker = new ChangeNotifier.ActionInvoker();
      invoker.Callback = action;
      if (invoker.Callback == null)
        throw new ArgumentNullException(StringLookup.Decrypt("", 62697));
      this.ValueChanged += new EventHandler(invoker.HandleEvent);
    }

    public void BindToSource(object source, string path)
    {
      BindingBase binding = (BindingBase) null;
      if (source != null && path != null)
      {
        binding = (BindingBase) new Binding(path)
        {
          Source = source
        };
      }
      this.ApplyBinding(binding);
    }

    public void BindToItems(global::System.Collections.IEnumerable items, string path)
    {
      BindingBase binding = (BindingBase) null;
      if (items != null && path != null)
      {
        MultiBinding multiBinding = new MultiBinding();
        // The converter returns a new object on each conversion, so the combined value never
        // equals the previous one and a change on any single item produces a notification.
        multiBinding.Converter = (global::System.Windows.Data.IMultiValueConverter) new ChangeNotifier.EmptyMultiValueConverter();
        // Items are enumerated only once here, so items added to the collection later are not
        // watched until BindToItems is called again.
        foreach (object current in items)
        {
          multiBinding.Bindings.Add((BindingBase) new Binding(path)
          {
            Source = current
          });
        }
        binding = (BindingBase) multiBinding;
      }
      this.ApplyBinding(binding);
    }

    private void ApplyBinding(BindingBase binding)
    {
      if (binding != null)
      {
        BindingOperations.SetBinding((DependencyObject) this, ChangeNotifier.ValueProperty, binding);
      }
      else
      {
        this.ClearBinding();
      }
    }

    private void ClearBinding()
    {
      BindingOperations.ClearBinding((DependencyObject) this, ChangeNotifier.ValueProperty);
    }

    private void OnValueChanged()
    {
      if (this.ValueChanged == null)
        return;
      this.ValueChanged((object) this, EventArgs.Empty);
    }

    private class EmptyMultiValueConverter : global::System.Windows.Data.IMultiValueConverter
    {
      public object Convert(object[] values, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
      {
        return new object();
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, global::System.Globalization.CultureInfo culture)
      {
        // Converting back always throws, because the new object gives no per-item values to
        // return.
        throw new InvalidOperationException();
      }
    }

    private sealed class ActionInvoker
    {
      public Action Callback;

      internal void HandleEvent(object sender, EventArgs e)
      {
        this.Callback();
      }
    }
  }
}
