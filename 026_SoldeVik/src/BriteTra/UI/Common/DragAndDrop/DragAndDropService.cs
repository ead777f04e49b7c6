using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using IxdaVan;

namespace BriteTra.UI.Common.DragAndDrop
{
    /// <summary>
    /// <para>The drag and drop service.</para>
    /// <para>This class provides some attached dependency properties and also the logic that is used in order to provide drag and drop.</para>
    /// </summary>
    public static class DragAndDropService
    {
        private static Point? dragStartPoint;
        private static DependencyObject dragStartElement;
        private static DependencyObject draggedObject;

        /// <summary>
        /// Identifies the ActivateOnDrag attached dependency property.
        /// </summary>
        public static readonly DependencyProperty ActivateOnDragProperty =
            DependencyProperty.RegisterAttached("ActivateOnDrag", typeof(bool), typeof(DragAndDropService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets the ActivateOnDrag attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which to get the attached property value.</param>
        /// <returns>True if drag and drop activation is enabled on the UIElement; otherwise false.</returns>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static bool GetActivateOnDrag(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(ActivateOnDragProperty);
        }

        /// <summary>
        /// Sets the activateOnDrag attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which the set the attached property value.</param>
        /// <param name="value">True to enable drag and drop activation; otherwise false.</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static void SetActivateOnDrag(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(ActivateOnDragProperty, value);
        }

        /// <summary>
        /// Identifies the BringIntoViewOnDrag attached dependency property.
        /// </summary>
        public static readonly DependencyProperty BringIntoViewOnDragProperty =
            DependencyProperty.RegisterAttached("BringIntoViewOnDrag", typeof(bool), typeof(DragAndDropService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets the BringIntoViewOnDrag attached dependency property.
        /// </summary>
        /// <param name="element">The FrameworkElement for which to get the attached property value.</param>
        /// <returns>True if the element should be brought into view when some other element is dragged over it; otherwise false.</returns>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static bool GetBringIntoViewOnDrag(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(BringIntoViewOnDragProperty);
        }

        /// <summary>
        /// Sets the BringIntoViewOnDrag attached dependency property.
        /// </summary>
        /// <param name="element">The FrameworkElement for which the set the attached property value.</param>
        /// <param name="value">True if the element should be brought into view when some other element is dragged over it; otherwise false.</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static void SetBringIntoViewOnDrag(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(BringIntoViewOnDragProperty, value);
        }

        /// <summary>
        /// Identifies the DragOverStatus attached dependency property.
        /// </summary>
        public static readonly DependencyProperty DragOverStatusProperty =
            DependencyProperty.RegisterAttached("DragOverStatus", typeof(DragDropEffects), typeof(DragAndDropService), new FrameworkPropertyMetadata(DragDropEffects.None));

        /// <summary>
        /// Gets the DragOverStatus attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which to get the attached property value.</param>
        /// <returns>Which kind of drag operation is effective at the moment.</returns>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static DragDropEffects GetDragOverStatus(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (DragDropEffects)element.GetValue(DragOverStatusProperty);
        }

        /// <summary>
        /// Sets the DragOverStatus attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which the set the attached property value.</param>
        /// <param name="value">Which kind of drag operation is effective at the moment.</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static void SetDragOverStatus(DependencyObject element, DragDropEffects value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(DragOverStatusProperty, value);
        }

        /// <summary>
        /// Identifies the DragSource attached dependency property.
        /// </summary>
        public static readonly DependencyProperty DragSourceProperty =
            DependencyProperty.RegisterAttached("DragSource", typeof(IDragSource2), typeof(DragAndDropService), new FrameworkPropertyMetadata(null, OnDragSourceChanged));

        /// <summary>
        /// Gets the DragSource attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which to get the attached property value.</param>
        /// <returns>The attached drag source, or null if there is no drag source.</returns>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static IDragSource2 GetDragSource(DependencyObject element)
        {
            if (element == null)
                return null;

            return (IDragSource2)element.GetValue(DragSourceProperty);
        }

        /// <summary>
        /// Sets the DragSource attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which the set the attached property value.</param>
        /// <param name="value">The drag source to attach to the UIElement.</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static void SetDragSource(DependencyObject element, IDragSource2 value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(DragSourceProperty, value);
        }

        private static void OnDragSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)sender;

            if (e.NewValue != null)
            {
                RegisterDragSource(element);
            }
            else
            {
                UnregisterDragSource(element);
            }
        }

        /// <summary>
        /// Identifies the DropContextMenues attached dependency property.
        /// </summary>
        /// <remarks>If DropContextMenu are attached, they take precendence over the attached IDropTarget2.</remarks>
        public static readonly DependencyProperty DropContextMenuesProperty =
            DependencyProperty.RegisterAttached("DropContextMenues", typeof(MenuCollection), typeof(DragAndDropService), new PropertyMetadata(null));

        /// <summary>
        /// Gets the DropContextMenues attached dependency property.
        /// </summary>
        public static MenuCollection GetDropContextMenues(DependencyObject obj)
        {
            return (MenuCollection)obj.GetValue(DropContextMenuesProperty);
        }

        /// <summary>
        /// Sets the DropContextMenues attached dependency property.
        /// </summary>
        public static void SetDropContextMenues(DependencyObject obj, MenuCollection value)
        {
            obj.SetValue(DropContextMenuesProperty, value);
        }

        /// <summary>
        /// Identifies the DragStatus attached dependency property.
        /// </summary>
        public static readonly DependencyProperty DragStatusProperty = DependencyProperty.RegisterAttached("DragStatus", typeof(DragDropEffects), typeof(DragAndDropService), new FrameworkPropertyMetadata(DragDropEffects.None));

        /// <summary>
        /// Gets the DragStatus attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which to get the attached property value.</param>
        /// <returns>Which kind of drag operation is effective at the moment.</returns>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static DragDropEffects GetDragStatus(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (DragDropEffects)element.GetValue(DragStatusProperty);
        }

        /// <summary>
        /// Sets the DragStatus attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which the set the attached property value.</param>
        /// <param name="value">Which kind of drag operation is effective at the moment.</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static void SetDragStatus(DependencyObject element, DragDropEffects value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(DragStatusProperty, value);
        }

        /// <summary>
        /// Identifies the DropTarget attached dependency property.
        /// </summary>
        public static readonly DependencyProperty DropTargetProperty = DependencyProperty.RegisterAttached("DropTarget", typeof(IDropTarget2), typeof(DragAndDropService), new FrameworkPropertyMetadata(null, OnDropTargetChanged));

        /// <summary>
        /// Gets the DropTarget attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which to get the attached property value.</param>
        /// <returns>The attached drop target, or null if there is no drop target.</returns>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static IDropTarget2 GetDropTarget(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (IDropTarget2)element.GetValue(DropTargetProperty);
        }

        /// <summary>
        /// Sets the DropTarget attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which the set the attached property value.</param>
        /// <param name="value">The drop target to attach to the UIElement.</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static void SetDropTarget(DependencyObject element, IDropTarget2 value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(DropTargetProperty, value);
        }

        private static void OnDropTargetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)sender;

            if (e.NewValue != null)
            {
                RegisterDropTarget(element);
            }
            else
            {
                UnregisterDropTarget(element);
            }
        }

        /// <summary>
        /// Identifies the AdornerManager attached dependency property.
        /// </summary>
        public static readonly DependencyProperty AdornerManagerProperty = DependencyProperty.RegisterAttached("AdornerManager", typeof(AdornerManager), typeof(DragAndDropService), new PropertyMetadata(null));

        /// <summary>
        /// Gets the AdornerManager attached dependency property.
        /// </summary>
        public static AdornerManager GetAdornerManager(DependencyObject obj)
        {
            return (AdornerManager)obj.GetValue(AdornerManagerProperty);
        }

        /// <summary>
        /// Sets the AdornerManager attached dependency property.
        /// </summary>
        public static void SetAdornerManager(DependencyObject obj, AdornerManager value)
        {
            obj.SetValue(AdornerManagerProperty, value);
        }

        /// <summary>
        /// Identifies the IsDragged attached dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDraggedProperty =
            DependencyProperty.RegisterAttached("IsDragged", typeof(bool), typeof(DragAndDropService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets the IsDragged attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which to get the attached property value.</param>
        /// <returns>True if the UIElement is dragged; otherwise false.</returns>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static bool GetIsDragged(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(IsDraggedProperty);
        }

        /// <summary>
        /// Sets the IsDragged attached dependency property.
        /// </summary>
        /// <param name="element">The UIElement for which the set the attached property value.</param>
        /// <param name="value">True if the UIElement is dragged; otherwise false.</param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public static void SetIsDragged(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(IsDraggedProperty, value);
        }

        private static readonly TimeSpan AutoScrollDelay = TimeSpan.FromMilliseconds(75);
        private static readonly TimeSpan AutoScrollInterval = TimeSpan.FromMilliseconds(25);

        /// <summary>
        /// <para>Identifies the EnableAutoScroll attached dependency property.</para>
        /// </summary>
        public static readonly DependencyProperty EnableAutoScrollProperty = DependencyProperty.RegisterAttached("EnableAutoScroll", typeof(bool), typeof(DragAndDropService), new FrameworkPropertyMetadata(false, (d, e) =>
        {
            var element = d as UIElement;
            if (element != null)
            {
                SetAutoScroller(element, ((bool)e.NewValue) ? new AutoScroller(element) : null);
            }
        }));

        /// <summary>
        /// <para>Gets the EnableAutoScroll attached dependency property from a given DependencyObject</para>
        /// </summary>
        /// <param name="element">The UIElement from which to read the property value.</param>
        /// <returns>The value of the property.</returns>
        public static bool GetEnableAutoScroll(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(EnableAutoScrollProperty);
        }

        /// <summary>
        /// <para>Sets the EnableAutoScroll attached dependency property to a given UIElement.</para>
        /// </summary>
        /// <param name="element">The UIElement on which to set the property value.</param>
        /// <param name="value">True to enable 'auto-scroll while dragging' mode for the given UIElement; otherwise false.</param>
        public static void SetEnableAutoScroll(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(EnableAutoScrollProperty, value);
        }

        // Identidies the AutoScroller property.
        private static readonly DependencyProperty AutoScrollerProperty = DependencyProperty.RegisterAttached("AutoScroller", typeof(AutoScroller), typeof(DragAndDropService), new FrameworkPropertyMetadata(null, (d, e) =>
        {
            var disposable = e.OldValue as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }));

        private static void SetAutoScroller(UIElement element, AutoScroller value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(AutoScrollerProperty, value);
        }

        /// <summary>
        /// Identifies the ShowInsertAdornerProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowInsertAdornerProperty = DependencyProperty.RegisterAttached("ShowInsertAdorner", typeof(bool), typeof(DragAndDropService), new PropertyMetadata(false));

        /// <summary>
        /// Gets the value of the ShowInsertAdorner dependency property.
        /// </summary>
        public static bool GetShowInsertAdorner(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowInsertAdornerProperty);
        }

        /// <summary>
        /// Sets the value of the ShowInsertAdornerProperty dependency property.
        /// </summary>
        public static void SetShowInsertAdorner(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowInsertAdornerProperty, value);
        }

        /// <summary>
        /// Gets the best data object from a DragEventArgs instance.
        /// </summary>
        public static object GetBestDraggedDataObject(DragEventArgs e)
        {
            IDraggedData data = GetDraggedData(e);

            object bestValue = null;
            foreach (var item in data.Values)
            {
                object value = item.Value;
                if (value == null)
                    continue;

                if (bestValue == null)
                {
                    bestValue = value;
                    continue;
                }

                if (bestValue is string)
                {
                    if (!(value is string))
                    {
                        bestValue = value;
                        break;
                    }
                }
            }

            return bestValue;
        }

        #region drag and drop enabling/disabling

        private static void UnregisterDropTarget(UIElement element)
        {
            element.DragOver -= OnDragOver;
            element.DragLeave -= OnDragLeave;
            element.Drop -= OnDrop;

            element.AllowDrop = false;
        }

        private static void RegisterDropTarget(UIElement element)
        {
            element.AllowDrop = true;
            element.DragEnter += OnDragEnter;
            element.DragOver += OnDragOver;
            element.DragLeave += OnDragLeave;
            element.Drop += OnDrop;

            UnloadExtensions.RunOnUnloaded(element, () => UnregisterDropTarget(element));
        }

        #endregion

        #region Handling of drag events

        private static void OnDragEnter(object sender, DragEventArgs e)
        {
            e.Handled = true;

            var dropObj = (DependencyObject)sender;
            var adornerManager = GetAdornerManager(dropObj);
            if (adornerManager == null)
            {
                adornerManager = new AdornerManager(AdornerLayer.GetAdornerLayer(sender as Visual));
                SetAdornerManager(dropObj, adornerManager);
            }
        }

        private static void OnDragLeave(object sender, DragEventArgs e)
        {
            var dropObj = (DependencyObject)sender;
            SetDragOverStatus(dropObj, DragDropEffects.None);

            var adornerManager = GetAdornerManager(dropObj);
            if (adornerManager != null)
            {
                adornerManager.HideAdorner();
            }

            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var dropObj = (DependencyObject)sender;
            var dropTarget = GetDropTarget(dropObj);
            var draggedData = GetDraggedData(e);

            var adornerManager = GetAdornerManager(dropObj);
            if (adornerManager != null)
            {
                adornerManager.HideAdorner();
            }

            e.Handled = true;

            ContextMenu contextMenu = null;

            MenuCollection dropFiles;
            if ((dropFiles = GetDropContextMenues(dropObj)) != null)
            {
                var dropContextMenuName = dropTarget.GetDropMenuName(draggedData);
                if (!string.IsNullOrEmpty(dropContextMenuName))
                    contextMenu = dropFiles.FirstOrDefault(c => c.Name == dropContextMenuName);
            }

            if (contextMenu != null && dropObj is UIElement)
            {
                contextMenu.DataContext = new DragAndDropData(draggedData, (UIElement)dropObj);
                contextMenu.PlacementTarget = WindowLocator.see<Window>(dropObj);
                contextMenu.IsOpen = true;

                EndDrag(draggedObject);
                return;
            }

            var isUpperHalf = HitTestHelper.IsInUpperHalf(dropObj as UIElement, e.GetPosition(dropObj as IInputElement));

            var keyState = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) ?
                ControlKeyState.Pressed :
                ControlKeyState.None;

            dropTarget.Drop(draggedData, keyState, isUpperHalf);

            SetDragOverStatus(dropObj, DragDropEffects.None);
            EndDrag(draggedObject);
        }

        private static DragPayload GetDraggedData(DragEventArgs a)
        {
            var draggedData = new DragPayload();

            var formats = a.Data.GetFormats(false);
            for (int i = 0; i < formats.Length; ++i)
            {
                var format = formats[i];
                try
                {
                    draggedData.Values[format] = a.Data.GetData(format);
                }
                catch (Exception exception)
                {
                    draggedData.Values[format] = null;
                    draggedData.Errors[format] = exception;
                }
            }

            return draggedData;
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var dropObj = (DependencyObject)sender;
            var dropTarget = GetDropTarget(dropObj);
            var draggedData = GetDraggedData(e);
            var effects = dropTarget.GetDropEffects(draggedData);

            e.Effects = effects;

            if (draggedObject != null)
                SetDragStatus(draggedObject, effects);

            SetDragOverStatus(dropObj, effects);

            e.Handled = true;
            if (GetShowInsertAdorner(dropObj))
            {
                var adornerManager = GetAdornerManager(dropObj);

                if (adornerManager != null)
                {
                    var inputElement = sender as IInputElement;
                    var sourceObj = sender as FrameworkElement;

                    if (inputElement != null && sourceObj != null)
                    {
                        var pos = e.GetPosition(inputElement);

                        if (Math.Abs(pos.Y - sourceObj.ActualHeight) > 5 && pos.Y > 5)
                        {
                            while (dropObj != null && GetDropTarget(dropObj) == null)
                            {
                                dropObj = System.Windows.Media.VisualTreeHelper.GetParent(dropObj);
                            }

                            if (dropObj == null || GetDropTarget(dropObj) == null)
                                return;

                            var isUpperHalf = HitTestHelper.IsInUpperHalf(dropObj as UIElement, e.GetPosition(dropObj as IInputElement));

                            adornerManager.ApplySelection(dropObj as UIElement, isUpperHalf);
                        }
                    }
                }
            }

            if (GetActivateOnDrag(dropObj))
            {
                var window = Window.GetWindow(dropObj);
                if (window != null)
                {
                    if (!window.IsActive)
                        window.Activate();
                }
            }

            if (GetBringIntoViewOnDrag(dropObj))
            {
                var frameworkElement = dropObj as FrameworkElement;
                if (frameworkElement != null)
                    frameworkElement.BringIntoView();
            }
        }

        #endregion

        #region Handling of drag source

        private static void UnregisterDragSource(UIElement element)
        {
            element.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= OnPreviewMouseMove;
            element.PreviewMouseUp -= OnPreviewMouseUp;
            element.QueryContinueDrag -= OnQueryContinueDrag;
        }

        private static void RegisterDragSource(UIElement element)
        {
            element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            element.PreviewMouseMove += OnPreviewMouseMove;
            element.PreviewMouseUp += OnPreviewMouseUp;
            element.QueryContinueDrag += OnQueryContinueDrag;

            UnloadExtensions.RunOnUnloaded(element, () => UnregisterDragSource(element));
        }

        private static void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            int leftButtonState = (int)(e.KeyStates & DragDropKeyStates.LeftMouseButton);

            if (leftButtonState == 0)
            {
                DependencyObject dObject = sender as DependencyObject;
                if (sender is DependencyObject == false)
                {
                    dObject = draggedObject;
                }
                EndDrag(dObject);
            }
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            bool dragged = false;
            try
            {
                dragged = IsDragGesture(e);
                if (dragged == false)
                    return;

                if (dragStartElement == null || dragged == false)
                    return;

                var thumb = dragStartElement;
                IDragSource2 dragHandler = null;
                object dragData = null;

                while (thumb != null && (dragHandler = GetDragSource(thumb)) == null)
                {
                    if (thumb is TextBox)
                        return;

                    thumb = System.Windows.Media.VisualTreeHelper.GetParent(thumb);
                }

                if (thumb == null || dragHandler == null)
                    return;

                dragData = thumb.GetValue(FrameworkElement.DataContextProperty);

                var dragEffects = FilterDragEffects(dragHandler.GetDragEffects(dragData));
                if (dragEffects == DragDropEffects.None)
                    return;

                if (!GetIsDragged(thumb))
                {
                    StartDrag(thumb);

                    var data = CreateDataObject(dragHandler, dragData);
                    DragDrop.DoDragDrop(thumb, data, dragEffects);
                }
            }
            catch
            {
                return;
            }
            finally
            {
                e.Handled = false;
            }
        }

        private static void EndDrag(DependencyObject dragObject)
        {
            if (dragObject == null)
                return;

            SetIsDragged(dragObject, false);

            if (draggedObject != null)
                SetDragStatus(draggedObject, DragDropEffects.None);

            draggedObject = null;
        }

        private static void StartDrag(DependencyObject dragObject)
        {
            SetIsDragged(dragObject, true);
            draggedObject = dragObject;
        }

        private static object CreateDataObject(IDragSource2 handler, object item)
        {
            var data = handler.GetData(item);

            var obj = new System.Windows.DataObject();
            if (data != null)
            {
                foreach (var kvp in data)
                {
                    IsSerializable(kvp.Value);

                    obj.SetData(kvp.Key, kvp.Value);
                }
            }

            return obj;
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var p = e.GetPosition((IInputElement)e.OriginalSource);
                dragStartPoint = ((Visual)e.OriginalSource).PointToScreen(p);

                dragStartElement = e.OriginalSource as DependencyObject;

            }
            catch
            {
                dragStartPoint = null;
                dragStartElement = null;
            }
        }

        private static void OnPreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            dragStartPoint = null;
            dragStartElement = null;
            EndDrag(draggedObject);
        }

        private static bool IsDragGesture(MouseEventArgs e)
        {
            if (!dragStartPoint.HasValue)
                return false;

            Point position;
            try
            {
                position = e.GetPosition((IInputElement)e.OriginalSource);
                position = ((Visual)e.OriginalSource).PointToScreen(position);
            }
            catch
            {
                return false;
            }

            var vector = dragStartPoint.GetValueOrDefault() - position;

            return (Math.Abs(vector.X) > SystemParameters.MinimumHorizontalDragDistance)
                || (Math.Abs(vector.Y) > SystemParameters.MinimumVerticalDragDistance);
        }

        private static DragDropEffects FilterDragEffects(DragDropEffects effects)
        {
            return effects;
        }

        /// <summary>
        /// Searches the visual children of an object, depth first, for the first one of a given type.
        /// </summary>
        /// <typeparam name="T">The target type in the element's descendants.</typeparam>
        /// <param name="parent">The object whose descendants are being evaluated.</param>
        /// <returns>The first descendant of type T, or null if there is none.</returns>
        private static T FindVisualChild<T>(this DependencyObject parent) where T : class
        {
            if (parent == null)
                return null;

            T result = null;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                if (child == null)
                    continue;

                result = child as T;
                if (result != null)
                    return result;

                result = FindVisualChild<T>(child);
                if (result != null)
                    return result;
            }

            return result;
        }

        /// <summary>
        /// Gets the visual parent of an object, or its logical parent if there is no visual one.
        /// </summary>
        /// <param name="a">The object whose parent is evaluated.</param>
        /// <returns>The parent of the object, or null if there is none.</returns>
        private static DependencyObject GetParentObject(this DependencyObject a)
        {
            while (a != null)
            {
                if (a is Visual)
                {
                    var parent = System.Windows.Media.VisualTreeHelper.GetParent(a);
                    if (parent == null)
                        parent = LogicalTreeHelper.GetParent(a);
                    return parent;
                }
                else
                    return LogicalTreeHelper.GetParent(a);
            }
            return null;
        }
        /// <summary>
        /// Finds the closest common ancestor of two objects.
        /// </summary>
        /// <param name="a">The first object being evaluated for ancestors.</param>
        /// <param name="b">The second object being evaluated for ancestors.</param>
        /// <returns>The first ancestor of b in the visual and logical ancestry that is also an ancestor of a.</returns>
        private static DependencyObject FindCommonAncestor(this DependencyObject a, DependencyObject b)
        {
            return FindCommonAncestor<DependencyObject>(a, b, GetParentObject);
        }

        /// <summary>
        /// Finds the closest common ancestor of two objects, using a given evaluator for the parents.
        /// </summary>
        /// <typeparam name="T">The type of the objects.</typeparam>
        /// <param name="first">The first object whose ancestors are being evaluated.</param>
        /// <param name="second">The second object whose ancestors are being evaluated.</param>
        /// <param name="parentEvaluator">A Func that evaluates the parent of an element.</param>
        /// <returns>The closest common ancestor, or null if there is none.</returns>
        private static T FindCommonAncestor<T>(this T first, T second, Func<T, T> parentEvaluator) where T : DependencyObject
        {
            if (first != null && second != null)
            {
                var ancestors = new HashSet<T>();
                for (first = parentEvaluator(first); first != null; first = parentEvaluator(first))
                {
                    ancestors.Add(first);
                }

                for (second = parentEvaluator(second); second != null; second = parentEvaluator(second))
                {
                    if (ancestors.Contains(second))
                        return second;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Try to find an ancestor of a specified type, starting at a given starting point.
        /// </summary>
        /// <typeparam name="TAncestorType">The ancestor type to look for.</typeparam>
        /// <param name="obj">The start point and the starting point's type.</param>
        /// <returns>If an ancestor of the specified type exists the closest instance on that type is returned, otherwise null is returned.</returns>
        private static TAncestorType FindAncestor<TAncestorType>(this Visual obj) where TAncestorType : DependencyObject
        {
            return FindAncestor<TAncestorType, DependencyObject>(obj, obj2 => GetParentObject(obj2));
        }

        /// <summary>
        /// Try to find an ancestor of a specified type, starting at a given starting point.
        /// </summary>
        /// <typeparam name="TAncestorType">The ancestor type to look for.</typeparam>
        /// <typeparam name="TElementType">The type of the starting point.</typeparam>
        /// <param name="obj">The start point.</param>
        /// <param name="parentEvaluator">The parent evaluator i.e. the method that evaluates the next potential ancestor.</param>
        /// <returns>If an ancestor of the specified type exists the closest instance on that type is returned, otherwise null is returned.</returns>
        private static TAncestorType FindAncestor<TAncestorType, TElementType>(this TElementType obj, Func<TElementType, TElementType> parentEvaluator) where TAncestorType : class
        {
            return FindAncestor<TElementType>(obj, parentEvaluator, ancestor => ancestor is TAncestorType) as TAncestorType;
        }

        /// <summary>
        /// Try to find an ancestor that matches a given predicate, starting at a given starting point and using a given heuristic to evaluate the next potential ancestor.
        /// </summary>
        /// <typeparam name="TElementType">The ancestor type to look for.</typeparam>
        /// <param name="obj">The start point.</param>
        /// <param name="parentEvaluator">The parent evaluator i.e. the method that evaluates the next potential ancestor.</param>
        /// <param name="ancestorSelector">The matching predicate.</param>
        /// <returns>If an ancestor of the specified type exists the closest instance on that type is returned, otherwise null is returned.</returns>
        private static object FindAncestor<TElementType>(this TElementType obj, Func<TElementType, TElementType> parentEvaluator, Func<TElementType, bool> ancestorSelector)
        {
            var currentObj = parentEvaluator(obj);

            while (currentObj != null)
            {
                if (ancestorSelector(currentObj))
                    return currentObj;

                currentObj = parentEvaluator(currentObj);
            }

            return null;
        }
        #endregion

        [DebuggerStepThrough]
        private static bool IsSerializable(object a)
        {
            try
            {
                return a.GetType().IsSerializable;
            }
            catch (Exception)
            {
            }

            return false;
        }

        private class AutoScroller : IDisposable
        {
            private const double EdgeDistance = 20;

            private readonly UIElement element;
            private ScrollContentPresenter presenter;
            private DispatcherTimer timer;
            private ScrollDirection2 direction;

            public AutoScroller(UIElement element)
            {
                this.element = element;

                Attach();
            }

            private ScrollDirection2 Direction
            {
                get
                {
                    return direction;
                }
                set
                {
                    if (direction != value)
                    {
                        direction = value;
                        StopTimer();
                        if (direction != ScrollDirection2.None)
                            StartTimer();
                    }
                }
            }

            public void Dispose()
            {
                Detach();
            }

            private void Attach()
            {
                element.PreviewDragOver += OnPreviewDragOver;
                element.AddHandler(DragDropStateManager.IsDragDropOverChangedEvent, new RoutedEventHandler(OnIsDragDropOverChanged));
            }

            private void Detach()
            {
                element.PreviewDragOver -= OnPreviewDragOver;
                element.RemoveHandler(DragDropStateManager.IsDragDropOverChangedEvent, new RoutedEventHandler(OnIsDragDropOverChanged));
            }

            private void OnPreviewDragOver(object sender, DragEventArgs e)
            {
                if (presenter != null)
                    Direction = GetDirection(presenter, e.GetPosition(presenter));
            }

            private void OnIsDragDropOverChanged(object sender, RoutedEventArgs e)
            {
                if (DragDropStateManager.GetIsDragDropOver(element))
                {
                    presenter = FindPresenter(element);
                    return;
                }

                presenter = null;
                Direction = ScrollDirection2.None;
            }

            private void StopTimer()
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer = null;
                }
            }

            private void StartTimer()
            {
                StopTimer();
                timer = new DispatcherTimer(AutoScrollDelay, DispatcherPriority.Input, OnDelayElapsed, element.Dispatcher);
                timer.Start();
            }

            private void OnDelayElapsed(object sender, EventArgs e)
            {
                StopTimer();
                timer = new DispatcherTimer(AutoScrollInterval, DispatcherPriority.Input, OnScrollTick, element.Dispatcher);
                timer.Start();
            }

            private void OnScrollTick(object sender, EventArgs e)
            {
                var scrollViewer = FindScrollViewer(presenter);

                if (scrollViewer == null)
                    return;

                switch (Direction)
                {
                    case ScrollDirection2.Left:
                        scrollViewer.LineLeft();
                        break;
                    case ScrollDirection2.Right:
                        scrollViewer.LineRight();
                        break;
                    case ScrollDirection2.Up:
                        scrollViewer.LineUp();
                        break;
                    case ScrollDirection2.Down:
                        scrollViewer.LineDown();
                        break;
                }
            }

            private static ScrollContentPresenter FindPresenter(UIElement element)
            {
                var presenter = element as ScrollContentPresenter;
                if (presenter == null)
                    presenter = DragAndDropService.FindVisualChild<ScrollContentPresenter>(element);
                return presenter;
            }

            private static ScrollViewer FindScrollViewer(ScrollContentPresenter element)
            {
                var viewer = element.ScrollOwner;
                if (viewer == null)
                    viewer = DragAndDropService.FindAncestor<ScrollViewer>(element);
                return viewer;
            }

            private static ScrollDirection2 GetDirection(ScrollContentPresenter element, Point position)
            {
                double left = 0, top = 0, right = element.ActualWidth, bottom = element.ActualHeight;

                var elementBounds = new Rect(left, top, right, bottom);
                bool isInside = elementBounds.Contains(position);

                if (isInside)
                {
                    if (position.Y <= EdgeDistance)
                        return ScrollDirection2.Up;

                    if (position.Y >= (elementBounds.Height - EdgeDistance))
                        return ScrollDirection2.Down;

                    if (position.X <= EdgeDistance)
                        return ScrollDirection2.Left;

                    if (position.X >= (elementBounds.Width - EdgeDistance))
                        return ScrollDirection2.Right;
                }

                return ScrollDirection2.None;
            }

            internal enum ScrollDirection2
            {
                None = 0,
                Left = 1,
                Right = 2,
                Up = 3,
                Down = 4,
            }
        }

        /// <summary>
        /// Tracks which elements are under the mouse while a drag and drop operation is in progress.
        /// </summary>
        public static class DragDropStateManager
        {
            /// <summary>
            /// Identifies the IsDragDropOverChanged routed event.
            /// </summary>
            public static readonly RoutedEvent IsDragDropOverChangedEvent = EventManager.RegisterRoutedEvent("IsDragDropOverChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DragDropStateManager));

            private static readonly DependencyPropertyKey IsDragDropOverPropertyKey = DependencyProperty.RegisterAttachedReadOnly("IsDragDropOver", typeof(bool), typeof(DragDropStateManager), new FrameworkPropertyMetadata(false));

            /// <summary>
            /// Identifies the IsDragDropOver attached dependency property.
            /// </summary>
            public static readonly DependencyProperty IsDragDropOverProperty = IsDragDropOverPropertyKey.DependencyProperty;

            private static readonly DependencyPropertyKey IsDragDropDirectlyOverPropertyKey = DependencyProperty.RegisterAttachedReadOnly("IsDragDropDirectlyOver", typeof(bool), typeof(DragDropStateManager), new FrameworkPropertyMetadata(false));

            /// <summary>
            /// Identifies the IsDragDropDirectlyOver attached dependency property.
            /// </summary>
            public static readonly DependencyProperty IsDragDropDirectlyOverProperty = IsDragDropDirectlyOverPropertyKey.DependencyProperty;

            private static DependencyObject currentElement;
            private static DispatcherOperation pendingReset;

            static DragDropStateManager()
            {
                EventManager.RegisterClassHandler(typeof(UIElement), DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnPreviewDragEnter));
                EventManager.RegisterClassHandler(typeof(ContentElement), DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnPreviewDragEnter));
                EventManager.RegisterClassHandler(typeof(UIElement), DragDrop.PreviewDragLeaveEvent, new DragEventHandler(OnPreviewDragLeave));
                EventManager.RegisterClassHandler(typeof(ContentElement), DragDrop.PreviewDragLeaveEvent, new DragEventHandler(OnPreviewDragLeave));
                EventManager.RegisterClassHandler(typeof(UIElement), DragDrop.PreviewDropEvent, new DragEventHandler(OnPreviewDrop));
                EventManager.RegisterClassHandler(typeof(ContentElement), DragDrop.PreviewDropEvent, new DragEventHandler(OnPreviewDrop));
            }

            /// <summary>
            /// Gets the IsDragDropOver attached dependency property.
            /// </summary>
            /// <param name="element">The element for which to get the attached property value.</param>
            /// <returns>True if a drag and drop operation is over the element or one of its descendants; otherwise false.</returns>
            public static bool GetIsDragDropOver(DependencyObject element)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }

                return (bool)element.GetValue(IsDragDropOverProperty);
            }

            private static void SetIsDragDropOver(DependencyObject element, bool value)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }

                element.SetValue(IsDragDropOverPropertyKey, value);
            }

            /// <summary>
            /// Gets the IsDragDropDirectlyOver attached dependency property.
            /// </summary>
            /// <param name="element">The element for which to get the attached property value.</param>
            /// <returns>True if a drag and drop operation is directly over the element; otherwise false.</returns>
            public static bool GetIsDragDropDirectlyOver(DependencyObject element)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }

                return (bool)element.GetValue(IsDragDropDirectlyOverProperty);
            }

            private static void SetIsDragDropDirectlyOver(DependencyObject element, bool value)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }

                element.SetValue(IsDragDropDirectlyOverPropertyKey, value);
            }

            private static void OnPreviewDragEnter(object sender, DragEventArgs e)
            {
                if (sender != e.OriginalSource)
                    return;

                SetCurrentElement((DependencyObject)e.OriginalSource);

                if (pendingReset == null)
                    return;

                pendingReset.Abort();
                pendingReset = null;
            }

            private static void OnPreviewDragLeave(object sender, DragEventArgs e)
            {
                if (sender != e.OriginalSource || pendingReset != null)
                    return;

                pendingReset = Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => SetCurrentElement(null)), DispatcherPriority.Normal, new object[0]);
            }

            private static void OnPreviewDrop(object sender, DragEventArgs e)
            {
                if (sender != e.OriginalSource)
                    return;

                SetCurrentElement(null);
            }

            private static void SetCurrentElement(DependencyObject element)
            {
                if (element == currentElement)
                    return;

                DependencyObject commonAncestor = null;
                if (currentElement != null && element != null)
                    commonAncestor = DragAndDropService.FindCommonAncestor(currentElement, element);

                UpdateChain(currentElement, commonAncestor, false);
                currentElement = element;
                UpdateChain(currentElement, commonAncestor, true);
            }

            private static void UpdateChain(DependencyObject element, DependencyObject stopAt, bool value)
            {
                if (element == null)
                    return;

                SetIsDragDropDirectlyOver(element, value);

                while (element != null && element != stopAt)
                {
                    SetIsDragDropOver(element, value);

                    var inputElement = element as IInputElement;
                    if (inputElement != null)
                        inputElement.RaiseEvent(new RoutedEventArgs(IsDragDropOverChangedEvent));

                    element = DragAndDropService.GetParentObject(element);
                }
            }
        }
    }
}
