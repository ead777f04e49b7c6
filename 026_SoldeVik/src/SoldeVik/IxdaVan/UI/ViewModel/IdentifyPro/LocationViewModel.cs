/*
 * Keeps a formatted text form of the last clicked map point, in display units the user can switch
 * between. UpdateLocation stores the map coordinates and builds the text with
 * DisplayUnitHelper.FormatCoordinate, using the focus map's distance units and spatial reference,
 * the chosen display unit type and, when needed, a spatial reference picked through the
 * RequestSpatialReference event. Refresh fills in a default unit type from the map's units, and
 * Update swaps in a new document and resets the selection and text. The units popup and its
 * command set SelectedUnitsType, which re-formats the stored coordinates in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Location;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro
{
    public class LocationViewModel : XtBaseVM
    {
        #region Init
        private bool _isUnitsPopupOpen;
        private EnumUIItem<DisplayUnitsType> _selectedItem;
        /// <summary>
        /// Null means no unit type has been chosen yet; Refresh and opening the popup derive it
        /// from the map units.
        /// </summary>
        private DisplayUnitsType? _selectedDisplayUnitsType;
        /// <summary>
        /// Set only when the SpatialReference unit type is chosen; it is passed to the formatter
        /// and handed back to the event as the previous choice.
        /// </summary>
        private IXtSpatialReference _selectedSpatialReference;
        private IXtDocument _xtDoc;
        /// <summary>
        /// Last coordinates, kept so a change of units can re-format the point without a new click.
        /// </summary>
        private double _mapX;
        private double _mapY;
        private string _location;
        private ICommand _selectItemByEnterOrMouseLeftButtonCommand;

        /// <summary>
        /// Built once per instance; AllUnits hands out copies of it.
        /// </summary>
        private List<EnumUIItem<DisplayUnitsType>> _allUnits = EnumUIItem<DisplayUnitsType>.Wrap(null).ToList();

        public LocationViewModel(IXtDocument xtDoc)
        {
            _xtDoc = xtDoc;
            Refresh();
        }
        #endregion

        #region Properties
        public string Location
        {
            get { return _location; }
            set
            {
                // True when the value is unchanged, so no change notification is raised.
                bool oldValue = _location == value;

                //cancels
                if (oldValue == true)
                    return;

                //updates
                _location = value;
                OnPropertyChanged(() => Location);
            }
        }
        /// <summary>
        /// Public entry point for a new point: the coordinates are always stored and formatted.
        /// </summary>
        public void UpdateLocation(double mapX, double mapY)
        {
            UpdateLocation(mapX, mapY, true);
        }

        public bool CanSelectDisplayUnitsType
        {
            get
            {
                // True only when the focus map has a spatial reference whose OriginalObject is
                // set; Refresh raises the change notice.
                return SpatialReference?.OriginalObject != null;
            }
        }

        private IXtSpatialReference SpatialReference
        {
            get
            {
                try
                {
                    // Any exception from the document or map is swallowed and read as no spatial
                    // reference.
                    return _xtDoc?.FocusMap?.SpatialReference;
                }
                catch
                {
                    return null;
                }
            }
        }

        private Units? Units
        {
            get
            {
                try
                {
                    // Same as SpatialReference: failures give null, and UpdateLocation then falls
                    // back to default(Units).
                    return _xtDoc?.FocusMap?.DistanceUnits;
                }
                catch
                {
                    return null;
                }
            }
        }

        public bool IsUnitsPopupOpen
        {
            get { return _isUnitsPopupOpen; }
            set
            {
                if (value == _isUnitsPopupOpen)
                    return;

                if (value)
                {
                    // Fills in the selection from the map units when nothing is chosen; unlike
                    // Refresh, this does not swap decimal degrees for degrees-minutes-seconds.
                    if (_selectedDisplayUnitsType == null)
                        _selectedDisplayUnitsType = global::IxdaVan.DisplayUnitHelper.ToDisplayUnits(Units);

                    // Finds the item whose RealValue matches the current unit type; if none
                    // matches, SelectedItem becomes null.
                    var selectedItem =
                        AllUnits.FirstOrDefault(
                            i => i.RealValue.Equals(SelectedUnitsType));
                    SelectedItem = selectedItem;
                }

                OnPropertyChanging(nameof(IsUnitsPopupOpen));
                _isUnitsPopupOpen = value;
                OnPropertyChanged(nameof(IsUnitsPopupOpen));
            }
        }
        public ObservableCollection<EnumUIItem<DisplayUnitsType>> AllUnits
        {
            // A new collection on every read, so changes made to it never reach _allUnits.
            get { return new ObservableCollection<EnumUIItem<DisplayUnitsType>>(_allUnits); }
        }

        public EnumUIItem<DisplayUnitsType> SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value)
                    return;

                OnPropertyChanging(() => SelectedItem);
                _selectedItem = value;
                OnPropertyChanged(() => SelectedItem);
            }
        }

        public DisplayUnitsType SelectedUnitsType
        {
            get
            {
                // Reports Unknown while no unit type has been chosen.
                if (_selectedDisplayUnitsType == null)
                    return DisplayUnitsType.Unknown;
                return _selectedDisplayUnitsType.Value;
            }
            set
            {
                var type = value;

                if (type == DisplayUnitsType.SpatialReference)
                {
                    // A null result, from a cancelled request or no handler, keeps the earlier
                    // unit type and reference, and the text is re-formatted with them.
                    var srwin = RequestSpatialReference?.Invoke(new SpatialReferenceEventArgs(_selectedSpatialReference));
                    if (srwin == null)
                    {
                        UpdateLocation(_mapX, _mapY, false);
                        return;
                    }
                    _selectedDisplayUnitsType = DisplayUnitsType.SpatialReference;
                    _selectedSpatialReference = srwin;
                }
                else
                {
                    _selectedDisplayUnitsType = value;

                    //clears prev selected spatial ref, this is normally set by RequestSpatialReference anyway
                    _selectedSpatialReference = null;
                }

                // Re-formats the stored point; because coordsChanged is false, nothing happens
                // while Location is still empty.
                UpdateLocation(_mapX, _mapY, false);
            }
        }

        public event SelectSpatialReference RequestSpatialReference;
        #endregion

        #region Public Methods
        /// <summary>
        /// Clearing the unit type lets Refresh derive it again from the new document's map; the
        /// empty Location means unit changes do nothing until the next point arrives.
        /// </summary>
        internal void Update(IXtDocument xtDoc)
        {
            _xtDoc = xtDoc;
            _selectedDisplayUnitsType = null;
            Location = string.Empty;
            Refresh();
        }
        public void Refresh()
        {
            // The default is set once, and only when a spatial reference exists; for example, a
            // map in DecimalDegrees starts out showing DegreesMinutesSeconds.
            if (_selectedDisplayUnitsType == null && CanSelectDisplayUnitsType)
            {
                var displayUnitsType = global::IxdaVan.DisplayUnitHelper.ToDisplayUnits(Units);
                _selectedDisplayUnitsType = displayUnitsType == DisplayUnitsType.DecimalDegrees
                                                ? DisplayUnitsType.DegreesMinutesSeconds
                                                : displayUnitsType;
            }
            OnPropertyChanged(() => CanSelectDisplayUnitsType);
        }
        #endregion

        #region Commands
        public ICommand SelectItemByEnterOrMouseLeftButtonCommand
        {
            get
            {
                // Created once on first read; the parameter must be an
                // EnumUIItem<DisplayUnitsType>, or the cast throws. Setting the unit type may
                // raise RequestSpatialReference before the popup closes.
                return _selectItemByEnterOrMouseLeftButtonCommand
                       ?? (_selectItemByEnterOrMouseLeftButtonCommand = new RelayCommand(x =>
                       {
                           var item = ((EnumUIItem<DisplayUnitsType>)x);
                           SelectedUnitsType = item.RealValue;

                           IsUnitsPopupOpen = false;
                       }));
            }
        }

        #endregion

        #region Private Methods
        private void UpdateLocation(double mapX, double mapY, bool coordsChanged)
        {
            // Without new coordinates and with no text shown, it returns early and leaves the
            // stored coordinates untouched.
            if (coordsChanged || !string.IsNullOrEmpty(Location))
            {
                _mapX = mapX;
                _mapY = mapY;
            }
            else
                return;

            try
            {
                Location =
                    global::IxdaVan.DisplayUnitHelper.FormatCoordinate(
                        _mapX,
                        _mapY,
                        Units ?? default(SoldeVik.Utils.AL.Units),
                        SpatialReference,
                        SelectedUnitsType,
                        _selectedSpatialReference);
            }
            catch (Exception)
            {
                // Any formatting failure blanks the text instead of passing the exception on.
                Location = string.Empty;
            }
        }
        #endregion
    }
}
