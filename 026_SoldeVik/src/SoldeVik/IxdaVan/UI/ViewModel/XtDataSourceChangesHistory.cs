/*
 * Presents an original data source with two lists of other data sources, one manual and one
 * automatic, each exposed to WPF as a collection view. Callers fill ManualInternal and
 * AutoInternal. Each change to those collections reaches this class through weak handlers, which
 * raise ShowManual or ShowAuto notifications. The Auto view can be sorted by a supplied comparer,
 * and GetMostRelevantAuto reads its first entry. Running SelectDataSourceCommand raises
 * DataSourceSelected, and Dispose detaches the collection handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using IxdaVan;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDataSourceChangesHistory : XtBaseVM, IDisposable
    {
        #region events
        /// <summary>
        /// Receives the command parameter, which arrives as null when it is not an XtDataSource.
        /// </summary>
        public event EventHandler<XtDataSource> DataSourceSelected;
        #endregion

        /// <summary>
        /// Shared with WPF through EnableCollectionSynchronization, so any code that changes
        /// AutoInternal from another thread must hold it.
        /// </summary>
        private readonly object _lock = new object();
        private bool _disposed;
        private XtDataSource _originalDataSource;
        private ICollectionView _manual;
        private ICollectionView _auto;

        public XtDataSourceChangesHistory(XtDataSource originalDataSource,
            DatasourceComparer rankingComparer)
        {
            if (originalDataSource == null)
            {
                throw new ArgumentNullException("originalDataSource");
            }

            OriginalDataSource = originalDataSource;
            // Computed once here; the setter is private and raises no notification, so a later
            // change to IsValid is not reflected.
            OriginalDataSourceState = OriginalDataSource.IsValid
                ? XtDataSourceStateType.Empty
                : XtDataSourceStateType.Invalid;

            ManualInternal = new ObservableCollection<XtDataSource>();
            // The weak event manager keeps the collection from holding this view model alive
            // through the handler; Dispose still removes it explicitly.
            CollectionChangedEventManager.AddHandler(ManualInternal, OnManualCollectionChanged);
            Manual = CollectionViewSource.GetDefaultView(ManualInternal);
            AutoInternal = new ObservableCollection<XtDataSource>();
            CollectionChangedEventManager.AddHandler(AutoInternal, OnAutoCollectionChanged);
            Auto = CollectionViewSource.GetDefaultView(AutoInternal);
            // Lets bindings read the Auto view while AutoInternal is changed off the UI thread, as
            // long as those changes hold _lock.
            BindingOperations.EnableCollectionSynchronization(AutoInternal, _lock);
            // The default view of an ObservableCollection is a ListCollectionView. CustomSort is
            // set only when a comparer is given, and without one Auto keeps insertion order.
            var listCollectionView = Auto as ListCollectionView;
            if (listCollectionView != null && rankingComparer != null)
            {
                listCollectionView.CustomSort = rankingComparer;
            }

            SelectDataSourceCommand = new RelayCommand(dataSource =>
                OnDataSourceSelected(dataSource as XtDataSource));
        }

        public ICommand SelectDataSourceCommand { get; private set; }

        public XtDataSource OriginalDataSource
        {
            get
            {
                return _originalDataSource;
            }
            set
            {
                if (_originalDataSource == value)
                {
                    return;
                }
                _originalDataSource = value;
                OnPropertyChanged("OriginalDataSource");
            }
        }

        public XtDataSourceStateType OriginalDataSourceState { get; private set; }

        public ICollectionView Manual
        {
            get
            {
                return _manual;
            }
            set
            {
                if (_manual == value)
                {
                    return;
                }
                _manual = value;
                OnPropertyChanged("Manual");
            }
        }

        public ObservableCollection<XtDataSource> ManualInternal { get; private set; }

        public bool ShowManual
        {
            get
            {
                // Evaluated on each read; OnManualCollectionChanged raises the notification that
                // makes bindings read it again.
                return ManualInternal.Any();
            }
        }

        public ICollectionView Auto
        {
            get
            {
                return _auto;
            }
            set
            {
                if (_auto == value)
                {
                    return;
                }
                _auto = value;
                OnPropertyChanged("Auto");
            }
        }

        public ObservableCollection<XtDataSource> AutoInternal { get; private set; }

        public bool ShowAuto
        {
            get
            {
                return AutoInternal.Any();
            }
        }

        /// <summary>
        /// Returns null when AutoInternal is empty.
        /// </summary>
        public XtDataSource GetMostRelevantAuto()
        {
            // Re-applies the sort so the first item matches current comparer results, for example
            // after an item's ranking values changed since it was added.
            Auto.Refresh();
            return Auto.OfType<XtDataSource>().FirstOrDefault();
        }

        private void OnDataSourceSelected(XtDataSource dataSource)
        {
            // Copying to a local keeps the null check and the call on the same delegate if a
            // subscriber detaches in between.
            var handler = DataSourceSelected;
            if (handler != null)
            {
                handler(this, dataSource);
            }
        }

        private void OnAutoCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ShowAuto");
        }

        private void OnManualCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ShowManual");
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only ever called with true, so the first call always removes both handlers.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                CollectionChangedEventManager.RemoveHandler(AutoInternal, OnAutoCollectionChanged);
                CollectionChangedEventManager.RemoveHandler(ManualInternal, OnManualCollectionChanged);
            }
            _disposed = true;
        }
    }
}
