/*
 * Wraps an object's attributes for display and editing. The constructor picks a row model for each
 * attribute by its value and type, and exposes the rows through a live-shaped, filtered collection
 * view. Filtering combines the hidden-items toggle with the text and type-category settings of an
 * optional filter view model, and the view refreshes whenever that filter changes. Save and
 * Discard go through the wrapped object attributes, then refresh every row and re-run the
 * availability check. Internal methods turn requests into events that the host handles.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes;
using static SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.IdentifyProResources;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class AttributesViewModel : ObjectInfoViewModel, IDisposable, IRefreshable
    {
        private readonly IErrorHandler _errorHandler;
        private readonly IAvailabilityChecker _checker;
        /// <summary>
        /// Only the IObjectAttributes constructor sets this, so Save and Discard depend on that
        /// constructor having been used.
        /// </summary>
        private readonly IObjectAttributes _attributes;
        public event EventHandler<AttributesEventArgs> AttributesChanged;
        public event EventHandler<AttributeEventArgs> AttributePreviewRequested;
        /// <summary>
        /// This is a delegate that returns a value and is raised without a sender, unlike the
        /// EventHandler events around it.
        /// </summary>
        public event LoadAttributeValue AttributeValueLoadingRequested;
        public event EventHandler<AttributeValueEventArgs> SaveValueRequested;
        public event EventHandler<AttributeValueEventArgs> AttributePropertiesRequested;

        /// <summary>
        /// The chained constructor runs first and builds every row from attributes.Attributes, so
        /// _attributes is assigned only after the rows exist.
        /// </summary>
        public AttributesViewModel(IObjectAttributes attributes, IErrorHandler errorHandler, IAvailabilityChecker checker, AttributesFilterViewModel filter)
            : this(attributes.Attributes, errorHandler, checker, filter)
        {
            _attributes = attributes;
        }

        private readonly ObservableCollection<AttributeViewModel> _attributesList = new ObservableCollection<AttributeViewModel>();

        public AttributesViewModel(IXtAttribute[] attributes, IErrorHandler errorHandler, IAvailabilityChecker checker, AttributesFilterViewModel filter = null)
        {
            _errorHandler = errorHandler;
            _checker = checker;
            // The default view over the private list is what bindings see. Live sorting and
            // filtering are switched on only when the view supports live shaping.
            Attributes = CollectionViewSource.GetDefaultView(_attributesList);
            if (Attributes is ICollectionViewLiveShaping view)
            {
                view.IsLiveSorting = true;
                view.IsLiveFiltering = true;
            }
            Attributes.Filter = FilterAttributes;

            AttributesFilter = filter;
            if (AttributesFilter != null)
            {
                AttributesFilter.FilterChanged += OnAttributesFilterChanged;
                // This is true when at least one attribute has a non-zero type. An empty array
                // gives false.
                AttributesFilter.CanFilterByAttributeType = attributes.Any(attr => attr.Type != 0);
            }
            foreach (var attr in attributes)
            {
                // The value checks for points and envelopes come before the type checks, so a
                // point or envelope value wins whatever its type. Types not listed fall back to
                // the plain AttributeViewModel. The Int16, Int32, Blob and Raster models receive
                // this view model.
                AttributeViewModel model;
                var v = attr.Value;
                if (v is XtPointInfo)
                    model = new PointAttributeViewModel(attr);
                else if (v is XtEnvelopeInfo)
                    model = new EnvelopeAttributeViewModel(attr);
                else if (attr.Type == XtAttributeType.SmallInteger)
                    model = new Int16AttributeViewModel(this, attr);
                else if (attr.Type == XtAttributeType.Integer)
                    model = new Int32AttributeViewModel(this, attr);
                else if (attr.Type == XtAttributeType.Single)
                    model = new FloatAttributeViewModel(attr);
                else if (attr.Type == XtAttributeType.Double)
                    model = new DoubleAttributeViewModel(attr);
                else if (attr.Type == XtAttributeType.Date)
                    model = new DateTimeAttributeViewModel(attr);
                else if (attr.Type == XtAttributeType.String)
                    model = new TextAttributeViewModel(attr);
                else if (attr.Type == XtAttributeType.Blob)
                    model = new BlobAttributeViewModel(this, attr);
                else if (attr.Type == XtAttributeType.Raster)
                    model = new RasterAttributeViewModel(this, attr);
                else if (attr.Type == XtAttributeType.GUID)
                    model = new GuidAttributeViewModel(attr);
                else
                    model = new AttributeViewModel(attr);

                _attributesList.Add(model);
            }
        }

        public string AttributeNameColumnHeader => IdentifyPro_Attributes_AttributeNameColumnHeader;
        public string AttributeValueColumnHeader => IdentifyPro_Attributes_AttributeValueColumnHeader;

        public AttributesFilterViewModel AttributesFilter { get; }

        public ICollectionView Attributes { get; }

        /// <summary>
        /// These aggregates scan every row on each read. With no rows, all of them are false.
        /// </summary>
        public bool IsDirty => _attributesList.Any(attr => attr.IsDirty);

        public bool HasHiddenItems => _attributesList.Any(attr => !attr.Model.IsVisible);

        public bool HasEditableItems => _attributesList.Any(attr=> attr.IsEditable);

        /// <summary>
        /// Refresh runs on every row, and it runs again in the finally blocks of Save and Discard.
        /// </summary>
        public void Refresh()
        {
            foreach (var item in _attributesList)
            {
                item.Refresh();
            }

            OnPropertyChanged(nameof(_attributesList));
        }

        public override bool HasErrors => _attributesList.Any(a=> a.HasErrors);

        public override string ToString()
        {
            // Each row gives one line, and CopyCommand puts the joined text on the clipboard.
            return string.Join(Environment.NewLine, _attributesList.Select(attr=>attr.ToString()));
        }

        private ICommand _saveChangesCommand;

        public ICommand SaveChangesCommand
        {
            get
            {
                // Each command is created on first read and then cached, so every later read
                // returns the same instance.
                return _saveChangesCommand ?? (_saveChangesCommand =
                    new RelayCommand(_=>Save(), _=> IsDirty && !HasErrors));
            }
        }

        private ICommand _discardChangesCommand;
        public ICommand DiscardChangesCommand
        {
            get
            {
                return _discardChangesCommand ?? (_discardChangesCommand =
                    new RelayCommand(_=>Discard(), _=> IsDirty));
            }
        }

        /// <summary>
        /// On the .NET Framework, this attribute lets the catch below also receive corrupted-state
        /// exceptions.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        internal bool Save()
        {
            try
            {
                // The snapshot is taken before _attributes.Save(), so the event lists the
                // attributes that were dirty when the save started.
                var dirty = _attributes.Attributes.Where(a=>a.IsDirty).ToArray();
                _attributes.Save();
                AttributesChanged?.Invoke(this, new AttributesEventArgs(dirty));
                return true;
            }
            catch (Exception x)
            {
                // On failure no AttributesChanged event is raised and false is returned. The
                // finally block still refreshes the rows and re-checks availability.
                _errorHandler.OnErrorOccured(IdentifyPro_Error_UnableToSaveObject, x);
                return false;
            }
            finally
            {
                Refresh();
                _checker.CheckAvailability();
            }
        }

        internal void Discard()
        {
            // Discard has no try block, so an exception from _attributes.Discard() propagates and
            // skips the refresh.
            _attributes.Discard();
            Refresh();
            _checker.CheckAvailability();
        }

        private ICommand _copyCommand;
        public ICommand CopyCommand
        {
            get
            {
                return _copyCommand ?? (_copyCommand =
                    new RelayCommand(_ =>
                    {
                        // If the availability check returns false, nothing is copied and InOptions
                        // is left as it is.
                        if (!_checker.CheckAvailability())
                            return;
                        try
                        {
                            // Passing false means the data is not kept on the clipboard after the
                            // application exits.
                            System.Windows.Clipboard.SetDataObject(ToString(), false);
                        }
                        catch (Exception x)
                        {
                            _errorHandler.OnErrorOccured(IdentifyPro_Error_FailedToCopy, x);
                        }
                        finally
                        {
                            // The options state is closed after every copy attempt, whether it
                            // succeeded or failed.
                            InOptions = false;
                            _checker.CheckAvailability();
                        }
                    }));
            }
        }
        
        /// <summary>
        /// Setting this directly does not re-filter the view. Only ShowHideItemsCommand follows the
        /// toggle with Attributes.Refresh().
        /// </summary>
        public bool ShowHiddenItems { get; set; }

        private ICommand _showHideItemsCommand;
        public ICommand ShowHideItemsCommand
        {
            get
            {
                return _showHideItemsCommand ?? (_showHideItemsCommand =
                    new RelayCommand(_=>
                    {
                        try
                        {
                            ShowHiddenItems = !ShowHiddenItems;
                            OnPropertyChanged(nameof(ShowHiddenItems));
                            // Refreshing the view re-runs FilterAttributes on every row, so hidden
                            // rows appear or disappear.
                            Attributes.Refresh();
                        }
                        catch (Exception x)
                        {
                            Logger.Error(x, "Failed to show/hide items.");
                        }
                        finally
                        {
                            _checker.CheckAvailability();
                        }
                    }));
            }
        }

        public override bool HasOptions => true;

        private bool _inOptions;

        public override bool InOptions
        {
            get => _inOptions;
            set
            {
                // Re-assigning the same value raises neither the changing nor the changed
                // notification.
                if (value == _inOptions)
                    return;
                OnPropertyChanging(() => InOptions);
                _inOptions = value;
                OnPropertyChanged(() => InOptions);
            }
        }

        /// <summary>
        /// A row is rejected as soon as one rule fails. The rules run in this order: not an
        /// AttributeViewModel, hidden while ShowHiddenItems is false, display name not containing
        /// the text (case-insensitive), then category not among the selected types.
        /// </summary>
        private bool FilterAttributes(object obj)
        {
            if (!(obj is AttributeViewModel attr))
                return false;
            var filter = AttributesFilter;
            var text = filter?.TextFilter;
            // This reads the same AttributesFilter property as filter above, so it is null
            // whenever filter is null.
            var types = AttributesFilter?.FilterTypes;
            if (ShowHiddenItems == false && attr.Model.IsVisible == false)
                return false;
            if (!string.IsNullOrEmpty(text))
            {
                if (attr.DisplayName.IndexOf(text,StringComparison.OrdinalIgnoreCase) < 0)
                    return false;
            }
            if (types != null)
            {
                // An empty type set means no type restriction. With {Numeric}, an Integer row maps
                // to Numeric and is shown, while a Date row maps to Date and is hidden.
                if (types.Count == 0)
                    return true;
                return types.Contains(GetFilterType(attr.Type));
            }
            return true;
        }

        /// <summary>
        /// All four numeric types share one category. Blob, Raster, GUID and any other type fall
        /// into Other.
        /// </summary>
        private FieldFilterType GetFilterType(XtAttributeType type)
        {
            switch (type)
            {
                case XtAttributeType.SmallInteger:
                case XtAttributeType.Integer:
                case XtAttributeType.Single:
                case XtAttributeType.Double:
                    return FieldFilterType.Numeric;
                case XtAttributeType.String:
                    return FieldFilterType.Text;
                case XtAttributeType.Date:
                    return FieldFilterType.Date;
                default:
                    return FieldFilterType.Other;
            }
        }

        /// <summary>
        /// The filter's settings are read inside FilterAttributes, so refreshing the view is all
        /// that is needed to apply them.
        /// </summary>
        private void OnAttributesFilterChanged(object sender, EventArgs e)
        {
            Attributes.Refresh();
        }

        internal void ShowPreview(IXtAttribute attr)
        {
            AttributePreviewRequested?.Invoke(this, new AttributeEventArgs(attr));
        }

        internal IXtAttributeValue LoadAttributeValue(IXtAttribute attr)
        {
            // With no subscriber this returns null. With several subscribers, the multicast
            // invocation returns the last handler's result.
            return AttributeValueLoadingRequested?.Invoke(new AttributeEventArgs(attr));
        }

        internal void SaveValue(IXtAttributeValue attrValue)
        {
            SaveValueRequested?.Invoke(this, new AttributeValueEventArgs(attrValue));
        }

        internal void ShowProperties(IXtAttributeValue attrValue)
        {
            AttributePropertiesRequested?.Invoke(this, new AttributeValueEventArgs(attrValue));
        }

        private bool isDisposed;
        /// <summary>
        /// The only cleanup is unsubscribing from the filter's event, which removes the filter's
        /// reference to this view model. Later calls return at once.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (isDisposed)
                return;
            if (disposing)
                if (AttributesFilter!=null)
                    AttributesFilter.FilterChanged -= OnAttributesFilterChanged;
            // The flag is set even when disposing is false, so a later Dispose(true) does not
            // unsubscribe.
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
