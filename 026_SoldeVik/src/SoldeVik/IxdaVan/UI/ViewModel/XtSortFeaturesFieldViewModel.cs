/*
 * Extends the simple field view model with a sort order and raises change notifications around
 * every real change. The property name used in those notifications comes from a static name table,
 * so listeners can filter on it.
 */
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtSortFeaturesFieldViewModel : XtFieldViewModelSimple
    {
        private SortOrder _sortOrder;

        public XtSortFeaturesFieldViewModel(IXtField field) : base(field) { }

        public SortOrder SortOrder
        {
            get => _sortOrder;
            set
            {
                if (_sortOrder != value)
                {
                    OnPropertyChanging(XtSortFeaturesFieldViewModel.PropertyNames.SortOrderName);
                    _sortOrder = value;
                    OnPropertyChanged(XtSortFeaturesFieldViewModel.PropertyNames.SortOrderName);
                }
            }
        }

        /// <summary>
        /// Hides the base name table while inheriting its names, so one class exposes both the base
        /// property names and SortOrderName.
        /// </summary>
        internal new sealed class PropertyNames : XtFieldViewModelSimple.PropertyNames
        {
            /// <summary>
            /// The name is resolved once from the property expression, so it follows the property
            /// if it is renamed.
            /// </summary>
            public static readonly string SortOrderName = ReflectionUtils
                .GetPropertyName<XtSortFeaturesFieldViewModel, SortOrder>(c => c.SortOrder);

            private PropertyNames() { }
        }
    }
}
