using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.EventManagers;
using SoldeVik.Common.Extensions;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.Selections;
using BriteTra.UI.Controls;
using Application = ESRI.ArcGIS.Framework.Application;
using Button = System.Windows.Controls.Button;
using TreeNode = BriteTra.UI.Controls.TreeNode;

namespace BriteTra.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectionsManagerForm.xaml
    /// </summary>
    public partial class SelectionsManagerForm
    {
        private Point _beginEditOperationStart;
        private Stopwatch _doubleClickStopwatch;
        private Timer _doubleClickTimer;

        private ExtensionEventManager _extensionEventManager;

#region Constructors

        public SelectionsManagerForm()
        {
          this.InitializeComponent();
        }

        public SelectionsManagerForm(IApplication application)
        {
          this.InitializeComponent();
          this.Initialize(application);
        }

#endregion

#region Public Methods

        public void Initialize(IApplication application)
        {
          _doubleClickStopwatch = new Stopwatch();

          _doubleClickTimer = new Timer { Interval = SystemInformation.DoubleClickTime };
          _doubleClickTimer.Tick += SelectionEditOperationTimerTick;
          _doubleClickTimer.Enabled = true;

          _doubleClickTimer.Stop();

          try
          {
            var extensionHelper = new IxdaVanExtensionHelper(application);

            _extensionEventManager = new ExtensionEventManager(extensionHelper.ExtensionConfig);
            _extensionEventManager.EnabledChanged += SelectionEditOperationTimerTick;
          }
          catch (Exception ex)
          {
            Logger.Error(ex, "Unable to initialize extension events ");
          }

          this.Closed += OnWindowClosed;
        }

        #endregion

#region Private Methods

        private void SelectionEditOperationTimerTick(object sender, ExtensionEventArgs e)
        {
          // close the window if the extension's UI has been disabled
          if (!(e.Enabled ?? false))
          {
            this.Close();
          }
        }

        private void SelectionEditOperationTimerTick()
        {
          if (_extensionEventManager != null)
          {
            _extensionEventManager.EnabledChanged -= SelectionEditOperationTimerTick;
            _extensionEventManager = null;
          }
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
          var modelView = this.DataContext as SelectionsModelView;

          if (modelView != null)
          {
            modelView.Dispose();
          }

          SelectionEditOperationTimerTick();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            SetValue(WindowStyleBehaviors.ShowMinimizeBoxProperty, false);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            this.ActivateOwner();
        }

        /// <summary>
        ///     given the screen position, attempts to locate and return the hit target as a <see cref="TreeListItem" /> instance
        /// </summary>
        /// <param name="treeList"></param>
        /// <param name="screenPosition"></param>
        /// <returns>the <see cref="TreeListItem" /> at the position or null</returns>
        private static TreeListItem GetListItemAtPosition(TreeList treeList, Point screenPosition)
        {
          // get the mouse hit object from the tree list
          var visualHit = treeList.InputHitTest(screenPosition) as UIElement;

          // walk up the visual hierarchy looking for the container control
          while (visualHit != null)
          {
            // determine if we have found the container and return it here
            var listItem = visualHit as TreeListItem;

            if (listItem != null)
            {
              return visualHit as TreeListItem;
            }

            // walk up the tree
            visualHit = VisualTreeHelper.GetParent(visualHit) as UIElement;
          }
          return null;
        }

        /// <summary>
        ///     given the screen position, attempts to locate and return the hit target as a
        ///     <see cref="SelectionExtensionItemWrapper" /> instance.
        /// </summary>
        /// <param name="treeList"></param>
        /// <param name="screenPosition"></param>
        /// <returns>the <see cref="SelectionExtensionItemWrapper" /> at the position or null</returns>
        private static object GetListItemObjectAtPosition(TreeList treeList, Point screenPosition)
        {
          // get the mouse hit object from the tree list
          var visualHit = treeList.InputHitTest(screenPosition) as UIElement;

          // item
          object node;

          // walk up the visual hierarchy looking for the container control
          while (visualHit != null)
          {
            // stop once the tree list itself has been reached
            if (visualHit == treeList)
            {
              break;
            }

            node = treeList.ItemContainerGenerator.ItemFromContainer(visualHit);

            // check if the type of node found is the node we are looking for
            if (node is TreeNode)
            {
              // look for a selection grouping node
              if (((TreeNode) node).Tag is SelectionExtensionItemWrapper)
              {
                return ((TreeNode) node).Tag;
              }
            }

            // walk up the tree
            visualHit = VisualTreeHelper.GetParent(visualHit) as UIElement;
          }

          return null;
        }

        private void SelectionEditOperationTimerTick(object sender, EventArgs e)
        {
          _doubleClickTimer.Enabled = false;
          _doubleClickTimer.Stop();

          // no double click followed, so start editing the selected item's name
          var cellContent = FindTreeElement();
          if (cellContent != null && cellContent.IsEditable)
          {
            cellContent.IsEditing = true;
          }
        }

        private void TreeList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
          _doubleClickTimer.Enabled = false;
          _doubleClickTimer.Stop();
        }

        private void TreeList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
          try
          {
            var treeView = (TreeList) sender;

            // save off the mouse down position
            var screenPosition = e.GetPosition(treeView);
            _beginEditOperationStart = screenPosition;

            var treeListItem = GetListItemAtPosition(treeView, _beginEditOperationStart);

            if (treeListItem == null)
            {
              return;
            }

            var currentSelectedItem = treeListItem.Node.Tag as SelectionExtensionItemWrapper;
            if (currentSelectedItem == null)
            {
              return;
            }

            if (treeView.SelectedItem == null)
            {
              return;
            }

            if (e.ClickCount == 1)
            {
              // only a click on the item that is already selected starts editing
              if (!string.Equals(currentSelectedItem.UID, ((SelectionExtensionItemWrapper)((TreeNode)treeView.SelectedItem).Tag).UID, StringComparison.InvariantCultureIgnoreCase))
              {
                return;
              }

              // the editable text box must be editable and not already in edit mode
              var cellContent = FindTreeElement();
              if (cellContent == null || !cellContent.IsEditable || cellContent.IsEditing)
              {
                return;
              }

              _doubleClickTimer.Stop();
              _doubleClickTimer.Enabled = true;
              _doubleClickTimer.Start();
            }
          }
          catch
          {
          }
          finally
          {
            e.Handled = false;
          }
        }

        private void TreeList_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
          try
          {
            var treeView = (TreeList) sender;

            // save off the mouse down position
            var screenPosition = e.GetPosition(treeView);
            var currentListItem = GetListItemAtPosition(treeView, screenPosition);

            if (currentListItem == null)
            {
              return;
            }

            currentListItem.Focus();
          }
          catch
          {
          }
          finally
          {
            e.Handled = false;
          }
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ICommand command = ((Button)sender).Command;

            if (command != null)
                command.Execute(((Button)sender).CommandParameter);
        }

        private void SelectionTreeList_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:

                    {
                        EditableTextBlock cellContent = FindTreeElement();

                        if (cellContent != null && cellContent.IsEditable)
                        {
                            cellContent.IsEditing = true;
                            break;
                        }

                        break;
                    }
            }
        }

        private EditableTextBlock FindTreeElement()
        {
            ListBoxItem lbItem = _treeList.ItemContainerGenerator.ContainerFromItem(_treeList.SelectedItem) as ListBoxItem;

            if (lbItem != null)
                return WindowLocator.FindVisualChild<EditableTextBlock>(lbItem);

            return null;
        }

        #endregion
    }
}
