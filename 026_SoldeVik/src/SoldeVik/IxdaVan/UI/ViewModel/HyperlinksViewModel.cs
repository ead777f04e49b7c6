/*
 * Shows one host object's hyperlinks as a bindable list of HyperlinkViewModel items, with add and
 * delete commands that change the host and then resynchronize the list. The host remains the
 * source of truth. The constructor wraps what GetHyperlinks returns, and Refresh later reconciles
 * Items against a fresh GetHyperlinks call instead of rebuilding the list. Both commands need the
 * availability checker to pass first, send any exception to the error handler, and run the check
 * again when they finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class HyperlinksViewModel: ObjectInfoViewModel, IObjectInfoCollection, IRefreshable
    {
        /// <summary>
        /// Raised by the add command to get the hyperlink to add; when there is no subscriber, or
        /// the subscriber returns null, nothing is added.
        /// </summary>
        public event OpenAddHyperlinkDialog AddHyperlinkRequested;
        public HyperlinksViewModel(IHyperlinkHost objectHyperlinks,
            IErrorHandler errorHandler, IAvailabilityChecker checker)
        {
            _objectHyperlinks = objectHyperlinks;
            _errorHandler = errorHandler;
            _checker = checker;
            // Every item gets the same error handler and checker, both here and in Refresh.
            _hyperlinks = new ObservableCollection<HyperlinkViewModel>(_objectHyperlinks.GetHyperlinks().Select(
                h => new HyperlinkViewModel(h, _errorHandler, _checker)));
        }

        public ObservableCollection<HyperlinkViewModel> Items
        {
            get { return _hyperlinks; }
        }

        public int Count
        {
            get { return _hyperlinks.Count; }
        }

        public bool IsEmpty
        {
            get { return _hyperlinks.Count == 0; }
        }

        public bool IsEditable
        {
            get { return _objectHyperlinks.CanEditHyperlinks; }
        }

        #region CommandAddNewItem

        public ICommand AddNew
        {
            get { return null; }
        }
        #endregion

        public override bool HasOptions
        {
            get { return false; }
        }

        public override bool InOptions { get; set; }

        #region AddHyperlinkCommand

        public ICommand AddHyperlinkCommand
        {
            get
            {
                // The command is created on first access and cached, so bindings always get the
                // same instance.
                return _addHyperlinkCommand ??
                     (_addHyperlinkCommand = new RelayCommand(param => 
                    {
                        // A failed check returns before the try, so the check in finally runs only
                        // when an add was attempted, including when the dialog returns nothing.
                        if (!_checker.CheckAvailability()) return;
                        try
                        {
                            var newHyperlink = AddHyperlinkRequested?.Invoke();
                            if (newHyperlink == null) return;
                            // The host is changed first, and Refresh then picks up the new entry
                            // from GetHyperlinks instead of it being added to Items directly.
                            _objectHyperlinks.AddHyperlink(newHyperlink);
                            Refresh();
                        }
                        catch (Exception ex)
                        {
                            _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToAddHyperlink, ex);
                        }
                        finally
                        {
                            _checker.CheckAvailability();
                        }
                    }));
            }
        }
        private ICommand _addHyperlinkCommand;
        #endregion

        #region DeleteHyperlinkCommand

        public ICommand DeleteHyperlinkCommand
        {
            get
            {
                return _deleteHyperlinkCommand ??
                       (_deleteHyperlinkCommand = new RelayCommand(param => 
                       {
                           if (!_checker.CheckAvailability()) return;
                           try
                           {
                               // Any parameter that is not a HyperlinkViewModel, including null,
                               // is ignored without an error.
                               var vm = param as HyperlinkViewModel;
                               if (vm == null) return;

                               _objectHyperlinks.DeleteHyperlink(vm.Model);
                               Refresh();
                           }
                           catch (Exception ex)
                           {
                               _errorHandler.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToDeleteHyperlink, ex);
                           }
                           finally
                           {
                               _checker.CheckAvailability();
                           }
                       }));
            }
        }
        private ICommand _deleteHyperlinkCommand;
        #endregion

        public void Refresh()
        {
            var hyperlinks = _objectHyperlinks.GetHyperlinks();

            // Items is copied with ToList so elements can be removed during the loop; membership
            // is tested with the model's equality against the host's current list.
            foreach (var o in Items.ToList().Where(a => !hyperlinks.Contains(a.Model)))
            {
                Items.Remove(o);
            }

            // Surviving view models keep their instance and position, and new ones are appended:
            // Items for A, B, C with a host list of B, C, D ends as B, C, D, and only D is newly
            // created.
            var alreadyAdded = Items.Select(x => x.Model).ToList();
            foreach (var h in hyperlinks.Where(a => !alreadyAdded.Contains(a)))
            {
                Items.Add(new HyperlinkViewModel(h, _errorHandler, _checker));
            }

            // Count and IsEmpty are computed from Items, so their change must be raised explicitly
            // after the list changes.
            OnPropertyChanged(() => Count);
            OnPropertyChanged(() => IsEmpty);
        }

        private IErrorHandler _errorHandler;
        private IAvailabilityChecker _checker;
        private IHyperlinkHost _objectHyperlinks;
        private ObservableCollection<HyperlinkViewModel> _hyperlinks;
    }
}
