/*
 * Wraps one identified object as a view-model node under a TocItemViewModel parent, exposing its
 * name and sub-view-models for attributes, geometry, attachments, relates and hyperlinks. Each
 * sub-view-model is built on the first read of its property and cached in a field. The attributes
 * view model reports changes back here, and a change to a relate-key attribute drops the cached
 * relates so the next read rebuilds them. UseDisplayName and Refresh are passed down to the object
 * view models already held inside the relates view model, and Dispose detaches the attributes
 * handler and disposes the attachments view model.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class ObjectViewModel : XtBaseVM<IXtIdentifyObject>, IDisposable, ITreeModel, IRefreshable, IIdentifyProUiItem
	{
        #region Events

        public event EventHandler ShowRelates;

        #endregion
        #region Private instance fields

        /// <summary>
        /// Handed to RelatesViewModel; when null, the model itself is passed instead.
        /// </summary>
        private IXtIdentifyObject _skipInRelates;
        //----------
        private IErrorHandler _errorHandler;
        private IAvailabilityChecker _checker;
        private bool _useDisplayName;

        private AttributesViewModel _attributes;
        private AttributesViewModel _geometryInfo;
        private AttachmentsViewModel _attachments;
        private RelatesViewModel _relates;
        private HyperlinksViewModel _hyperlinks;
        private ICommand _showRelatesCommand;
        //----------
        private bool isDisposed;

        #endregion
        #region Public class constructors

        /// <summary>
        /// Parent is dereferenced when Attributes is first read, so it must be non-null by then.
        /// </summary>
        public ObjectViewModel(IErrorHandler errorHandler, IAvailabilityChecker checker, IXtIdentifyObject obj, TocItemViewModel parent, IXtIdentifyObject skipInRelates = null)
		{
            Model = obj;

			Parent = parent;

			_errorHandler = errorHandler;
			_checker = checker;
            _skipInRelates = skipInRelates;
        }

		#endregion

		#region Public properties

		//----------
		public string Name
		{
			get
			{
				// The display name wins only when the flag is set and it has visible text; a
				// whitespace-only display name falls back to Name.
				if (UseDisplayName && !string.IsNullOrWhiteSpace(Model.DisplayName))
					return Model.DisplayName;

				return Model.Name;
			}
		}
		//----------
		internal bool UseDisplayName
		{
			get { return _useDisplayName; }
			set
			{
				// Returning early avoids raising Name and walking the relates when nothing
				// changed.
				if (_useDisplayName == value)
					return;

				_useDisplayName = value;

				OnPropertyChanged(() => Name);

				// Only relates that were already built are updated; a RelatesViewModel built later
				// gets the current flag through its constructor.
				var relates = _relates;
				if (relates != null)
				{
					foreach (var obj in relates.Items.SelectMany(item => item.Objects))
						obj.UseDisplayName = value;
				}
			}
		}
		//----------
		public bool IsSelected
		{
			get { return Model.IsSelected; }
		}
		//----------
		public AttributesViewModel Attributes
		{
            get
			{
				if (_attributes == null) {
				// Uses the parent item's filter; the handler is attached once here and detached in
				// Dispose.
				_attributes = new AttributesViewModel(Model, _errorHandler, _checker, Parent.Filter);
				_attributes.AttributesChanged += OnAttributesChanged;
				}

				return _attributes;
			}
		}
		//----------
		public AttributesViewModel GeometryInfo
        {
            get
			{
				var geometryInfo = _geometryInfo;
				// Yields null when the model does not implement IObjectGeometry, and that null is
				// not cached, so the type test repeats on each read; the geometry list gets no
				// filter.
				if (geometryInfo == null && Model is IObjectGeometry)
				{
					geometryInfo = 
						_geometryInfo = new AttributesViewModel(((IObjectGeometry)Model).GeometryInfo, _errorHandler, _checker, null);
				}

				return geometryInfo;
            }
		}
		//----------
		public AttachmentsViewModel Attachments
		{
			get
			{
				return _attachments ?? (_attachments =
					new AttachmentsViewModel(Model, _errorHandler, _checker));
			}
		}
		//----------
		public RelatesViewModel Relates
		{
			get
			{
				// OnAttributesChanged can reset this cache to null, so the next read rebuilds it
				// with the current UseDisplayName.
				return _relates ?? (_relates =
					new RelatesViewModel(Model, UseDisplayName, _skipInRelates ?? Model, _errorHandler, _checker));
			}
		}
		//----------
		public HyperlinksViewModel Hyperlinks
		{
			get
			{
				return _hyperlinks ?? (_hyperlinks =
					new HyperlinksViewModel(Model, _errorHandler, _checker));
			}
		}
		//----------
		public object Other
		{
			get { return null; }
        }
		//----------
		public ICommand ShowRelatesCommand
        {
			get
            {
				return _showRelatesCommand ?? (_showRelatesCommand = new RelayCommand(param =>
                {
					// When the availability check fails the command does nothing.
					if (!_checker.CheckAvailability())
						return;

					// Exceptions thrown by ShowRelates handlers go to the error handler instead of
					// reaching the caller.
					try
					{
						if (ShowRelates != null)
							ShowRelates(this, EventArgs.Empty);
					}
					catch (Exception ex)
					{
						_errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToShowRelates, ex);
					}
				}));
            }
        }
		//----------
        public TocItemViewModel Parent { get; }
		//----------
		public IEnumerable GetChildren(object parent)
		{
			// Object nodes are leaves of the tree.
			return null;
		}
		//----------
		public bool HasChildren(object parent)
		{
			return false;
		}

		//----------
		public void Refresh()
		{
			OnPropertyChanged(() => Name);
			OnPropertyChanged(() => IsSelected);

			// Only relates that were already built are refreshed.
			if (_relates != null)
			{
				foreach (var obj in _relates.Items.SelectMany(item => item.Objects))
					obj.Refresh();
			}
		}
		//----------
		internal void RemoveFromRelates(System.Collections.Generic.IEnumerable<IXtIdentifyObject> objects)
		{
			if (_relates == null)
				return;

			// Matches are copied to a list first so the groups can be changed while removing, and
			// reversing makes removal run from the last match back to the first.
			var objectsToRemove =
				_relates.Items.SelectMany(x => x.Objects).Where(a => objects.Contains(a.Model)).ToList();

			objectsToRemove.Reverse();

			foreach (var obj in objectsToRemove)
				RemoveObject(obj);
		}
        /// <summary>
        /// obj.Parent is the relates group holding obj; removing its only object removes the whole
        /// group, so no empty group is left.
        /// </summary>
        private void RemoveObject(ObjectViewModel obj)
        {
            var parent = obj.Parent;

			if (parent.Objects.Count == 1)
				_relates.Items.Remove(parent);
			else
				parent.Objects.Remove(obj);
		}

		//----------
        private void OnAttributesChanged(object sender, AttributesEventArgs e)
        {
            // Name is raised on every attribute change.
            OnPropertyChanged(() => Name);

			// When any changed attribute is a relate key, the cached relates are dropped and
			// Relates is raised so the view reads a rebuilt one.
			if (e.Attributes.Any(a => a.IsRelateKey))
			{
				_relates = null;

				OnPropertyChanged(() => Relates);
			}
        }

		//----------
		#region Public properties

		public abstract class PropertyNames
        {
            #region Public static ReadOnly fields

            public static readonly string Name;

            #endregion

            #region Class constructor

            protected PropertyNames() { }

            /// <summary>
            /// Builds the expression viewModel =&gt; viewModel.Name from the get_Name getter so
            /// Name holds the property's name, used as the sort key by TocItemViewModel.Sort.
            /// </summary>
            static PropertyNames()
            {
                var parameter = Expression.Parameter(typeof(ObjectViewModel), "viewModel");

                Name = ReflectionUtils.GetPropertyName<ObjectViewModel, string>(Expression.Lambda<Func<ObjectViewModel, string>>(
                    Expression.Property(parameter, typeof(ObjectViewModel).GetMethod("get_Name")), parameter));
            }

            #endregion
        }
        #endregion

        /// <summary>
        /// isDisposed makes repeated calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (_attributes != null)
                        _attributes.AttributesChanged -= OnAttributesChanged;

                    if (_attachments != null)
                        _attachments.Dispose();
                }

                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
