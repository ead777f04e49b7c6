/*
 * Whenever this view's DataContext changes, a new model implementing IDispatcherHolder is given
 * the view's Dispatcher; other models are left untouched.
 */
using System.Windows;
using SoldeVik.IxdaVan.UI.Common;
using IxdaVan;

// ReSharper disable once CheckNamespace
namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    ///     Interaction logic for SymbologyEditView.xaml
    /// </summary>
    public partial class SymbologyEditView
    {
        public SymbologyEditView()
        {
            InitializeComponent();
            XtUIManager.ApplyStyle(this);
            // Subscribing in the constructor covers every later DataContext assignment, including
            // the first one.
            DataContextChanged += SymbologyEditView_DataContextChanged;
        }

        private void SymbologyEditView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var model = DataContext as IDispatcherHolder;
            if (model != null) model.ModelDispatcher = Dispatcher;
        }
    }
}
