/*
 * Represents one table-of-contents item holding ObjectViewModel children, a sortable default
 * collection view over them, and a status text that counts them. Every change to Objects runs
 * ObjectsChanged, which rebuilds Status with a count-dependent word form and raises Status and
 * Description. The attributes filter is created on first read and reaches child objects through
 * their Parent. As a tree model the item returns its own view for any parent that is not a
 * TocItemViewModel, and that item's view otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class TocItemViewModel : XtBaseVM<IXtTocItem>, ITreeModel, IIdentifyProUiItem
    {
		#region Fields

		private AttributesFilterViewModel _filter;

		#endregion

		#region Contructors

		public TocItemViewModel(IXtTocItem obj)
		{
			Model = obj;
			Objects = new ObservableCollectionAdv<ObjectViewModel>();

			// The default view is the one any other GetDefaultView call on Objects returns, so
			// sort descriptions set here apply wherever Objects is bound.
			ObjectsView = CollectionViewSource.GetDefaultView(Objects);
			// CollectionChangedEventManager is a weak event manager, so Objects holds no strong
			// reference to this item; Status stays null until the first collection change.
			CollectionChangedEventManager.AddHandler(Objects, ObjectsChanged);
		}

		#endregion

		#region Public properties

		public AttributesFilterViewModel Filter
		{
			get { return _filter ?? (_filter = new AttributesFilterViewModel()); }
		}

		#endregion

		#region Private methods

		private void ObjectsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			int count = Objects.Count;

			var status = new System.Text.StringBuilder();

			if (count == 0)
				status.Append(IdentifyProResources.IdentifyPro_Status_NoObjects);
			else
			{
				// reminder is the last digit and reminder100 the tens digit of the count.
				int reminder = count % 10, reminder100 = (count / 10) % 10;

				// Three word forms: last digit 1 but not 11 (1, 21, 101); last digit 2 to 4 but
				// not 12 to 14 (3, 22); all others (5, 11, 12, 25). For 112, reminder is 2 and
				// reminder100 is 1, so the general form is used.
				bool case1 = reminder == 1 && reminder100 != 1;
				bool case24 = reminder >= 2 && reminder <= 4 && reminder100 != 1;

				status.Append(count);
				status.Append(" ");

				if (case1)
					status.Append(IdentifyProResources.IdentifyPro_Status_Objects_1);
				else if (case24)
					status.Append(IdentifyProResources.IdentifyPro_Status_Objects_2_4);
				else
					status.Append(IdentifyProResources.IdentifyPro_Status_Objects);
			}

			Status = status.ToString();

			// Description is built from Status, so both are raised.
			OnPropertyChanged(PropertyNames.Status);
			OnPropertyChanged(PropertyNames.Description);
		}

		#endregion

		#region Public properties

		//----------
		public string Name
		{
			get { return Model.Name; }
		}

		//----------
		public string Status { get; private set; }

		//----------
		public string Description
		{
			// For Name "Roads" and Status "3 x" this gives "Roads [3 x]".
			get { return Name + " [" + Status + "]"; }
		}
		#endregion
		//----------
		public ObservableCollectionAdv<ObjectViewModel> Objects { get; }
		//----------
		public ICollectionView ObjectsView { get; }
		//----------
		internal void Sort(SortOrder sortOrder)
		{
			// Previous sorting is cleared first, so any other SortOrder value leaves the view
			// unsorted.
			ObjectsView.SortDescriptions.Clear();

			switch (sortOrder)
			{
				case SortOrder.Ascending:
					// Sorting uses ObjectViewModel.Name, which honours UseDisplayName.
					ObjectsView.SortDescriptions.Add(new SortDescription(ObjectViewModel.PropertyNames.Name, ListSortDirection.Ascending));
					break;
				case SortOrder.Descending:
					ObjectsView.SortDescriptions.Add(new SortDescription(ObjectViewModel.PropertyNames.Name, ListSortDirection.Descending));
					break;
			}
		}

		public IDictionary<string, string> Info
		{
			// Computed again on each read; nothing is cached.
			get { return XtIdentifyProTool.GetTocItemInfo(Model); }
		}

		public IEnumerable GetChildren(object parent)
		{
			// Null and any non-TocItemViewModel parent both get this item's own view.
			if (parent == null || !(parent is TocItemViewModel))
				return ObjectsView;

			return ((TocItemViewModel)parent).ObjectsView;
		}

		public bool HasChildren(object parent)
		{
			IEnumerable enm = GetChildren(parent);
			if (enm == null)
				return false;

			// Counts by enumerating the whole view, so only items the view currently exposes are
			// counted.
			return enm.Cast<object>().Count() > 0;
		}

		#region Public properties

		public abstract class PropertyNames
        {
            #region Public static ReadOnly fields

            public static readonly string Name;
			public static readonly string Status;
            public static readonly string Description;

            #endregion

            #region Class constructor

            protected PropertyNames() { }

            /// <summary>
            /// Each name is taken from an expression over the matching getter, giving the strings
            /// ObjectsChanged passes to OnPropertyChanged.
            /// </summary>
            static PropertyNames()
            {
                var parameter = System.Linq.Expressions.Expression.Parameter(typeof(TocItemViewModel), "viewModel");

                Name = ReflectionUtils.GetPropertyName<TocItemViewModel, string>(System.Linq.Expressions.Expression.Lambda<Func<TocItemViewModel, string>>(
                    System.Linq.Expressions.Expression.Property(parameter, typeof(TocItemViewModel).GetMethod("get_Name")), parameter));

                parameter = System.Linq.Expressions.Expression.Parameter(typeof(TocItemViewModel), "viewModel");

                Status = ReflectionUtils.GetPropertyName<TocItemViewModel, string>(System.Linq.Expressions.Expression.Lambda<Func<TocItemViewModel, string>>(
                    System.Linq.Expressions.Expression.Property(parameter, typeof(TocItemViewModel).GetMethod("get_Status")), parameter));

                parameter = System.Linq.Expressions.Expression.Parameter(typeof(TocItemViewModel), "viewModel");

                Description = ReflectionUtils.GetPropertyName<TocItemViewModel, string>(System.Linq.Expressions.Expression.Lambda<Func<TocItemViewModel, string>>(
                    System.Linq.Expressions.Expression.Property(parameter, typeof(TocItemViewModel).GetMethod("get_Description")), parameter));
            }

            #endregion
        }

        #endregion
    }
}
