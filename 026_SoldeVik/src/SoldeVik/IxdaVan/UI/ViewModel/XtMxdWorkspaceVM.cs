/*
 * Provides a list of locations for choosing a workspace path, grouped by location type. The list
 * is built once, on first read: the document location comes first when it is not blank, followed
 * by one item per workspace. Setting SelectedLocation updates the derived SelectedWorkspacePath
 * and raises WorkspacePathSelected.
 */
using System.ComponentModel;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using System.Collections.ObjectModel;
using System;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// A plain item whose own setters raise no change notification. LocationType is the key the
    /// workspace view groups by.
    /// </summary>
    public class XtLocationItem : XtBaseVM
    {
        public string LocationType { get; set; }
        public string Location { get; set; }
    }

    public class XtMxdWorkspacesControlVM : XtBaseVM
    {
        private ICollectionView _mxdWorkspaces;
        private XtLocationItem _selectedLocation;

        public event EventHandler WorkspacePathSelected;

        public XtMxdWorkspacesControlVM()
        {
        }

        /// <summary>
        /// The getter builds the view only while the field is null. Assigning null through the
        /// setter therefore makes the next read rebuild it from the current document and
        /// workspaces.
        /// </summary>
        public ICollectionView MxdWorkspaces
        {
            get
            {
                if (_mxdWorkspaces == null)
                {
                    var list = new ObservableCollection<XtLocationItem>();

                    var mxdLocation = XtGpUtilities.GetMxdLocation();

                    if (!string.IsNullOrWhiteSpace(mxdLocation))
                        list.Add(new XtLocationItem { LocationType = Core.Properties.Resources.XtLocationItemType_Document, Location = mxdLocation });

                    foreach (var item in XtGpUtilities.GetMxdWorkspaces())
                        list.Add(new XtLocationItem { LocationType = Core.Properties.Resources.XtLocationItemType_Dataset, Location = item });

                    _mxdWorkspaces = CollectionViewSource.GetDefaultView(list);

                    // The group key is taken from a property expression, so renaming LocationType
                    // keeps the grouping in step.
                    _mxdWorkspaces.GroupDescriptions.Add(new PropertyGroupDescription(Core.Utilities.ReflectionUtils.GetPropertyName<XtLocationItem>(i => i.LocationType)));
                }

                return _mxdWorkspaces;
            }
            set { _mxdWorkspaces = value; }
        }

        public XtLocationItem SelectedLocation
        {
            get { return _selectedLocation; }
            // SelectedWorkspacePath is also notified because it is derived from this value.
            // WorkspacePathSelected fires last, on every assignment, even when the same item is
            // set again.
            set
            {
                OnPropertyChanging(() => SelectedLocation);

                _selectedLocation = value;

                OnPropertyChanged(() => SelectedLocation);

                OnPropertyChanged(() => SelectedWorkspacePath);
                OnWorkspacePathSelected(EventArgs.Empty);
            }
        }

        /// <summary>
        /// This returns an empty string rather than null when nothing is selected.
        /// </summary>
        public string SelectedWorkspacePath
        {
            get
            {
                if (_selectedLocation != null)
                    return _selectedLocation.Location;

                return string.Empty;
            }
        }

        protected virtual void OnWorkspacePathSelected(EventArgs e)
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate, even if a subscriber leaves in between.
            var handler = WorkspacePathSelected;

            if (handler != null)
                handler(this, e);
        }
    }
}
