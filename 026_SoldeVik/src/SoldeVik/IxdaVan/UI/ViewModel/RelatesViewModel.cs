/*
 * View model that exposes an object's related objects from an IRelateHost as an
 * IdentifyProObjectsViewModel. Items loads the relates on first read, passing along the object to
 * skip, the display-expression flag, the error handler and the availability checker, and then
 * caches the result. IsEmpty and IsEditable query the host on every read instead of using the
 * cached Items. The view model has no options.
 */
using System;
using System.Linq;
using SoldeVik.IxdaVan.Core.Models;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.UI.ViewModel.Base;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class RelatesViewModel : ObjectInfoViewModel, IObjectInfoCollection
    {
        private IRelateHost _objectRelates;

        private IXtIdentifyObject _objToSkip;

        private bool _useDisplayExpresion;

        private IdentifyProObjectsViewModel _items;

        private IErrorHandler _errorHandler;

        private IAvailabilityChecker _checker;

        public RelatesViewModel(IRelateHost objectRelates, bool useDisplayExpresion, IXtIdentifyObject objToSkip, IErrorHandler errorHandler, IAvailabilityChecker checker)
        {
            _objectRelates = objectRelates;
            _objToSkip = objToSkip;
            _useDisplayExpresion = useDisplayExpresion;
            _errorHandler = errorHandler;
            _checker = checker;
        }

        public IdentifyProObjectsViewModel Items
        {
            get
            {
                // Built once and never refreshed, so later changes on the host are not reflected.
                if (_items == null)
                {
                    IXtIdentifyObject[] relates = null;
                    try
                    {
                        relates = _objectRelates.GetRelates(_objToSkip);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, "Error while Get Relates");
                        // A failed lookup is logged and replaced by an empty array, so the view
                        // still gets an empty collection rather than an exception.
                        relates = new IXtIdentifyObject[0];
                    }
                    _items = new IdentifyProObjectsViewModel(_errorHandler, _checker, relates, _useDisplayExpresion, _objToSkip);
                }
                return _items;
            }
        }

        /// <summary>
        /// Reading Count triggers the lazy load and totals the objects across all relates.
        /// </summary>
        public int Count => Items.Sum(r => r.Objects.Count);

        /// <summary>
        /// Asks the host directly, so after host changes this can differ from what the cached Items
        /// show.
        /// </summary>
        public bool IsEmpty => !_objectRelates.HasRelates(_objToSkip);

        public bool IsEditable => _objectRelates.CanRelate;

        public override bool HasOptions => false;

        public override bool InOptions { get; set; }
    }
}
