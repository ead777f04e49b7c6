using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    ///     ViewModel for <see cref="XtChangeDatasourcesView"/>.
    /// </summary>
    public sealed class XtChangeDatasourcesVM : XtBaseVM, IDisposable, global::IxdaVan.IDispatcherHolder
    {
        #region Constructors
        /// <summary>
        ///     Instantiates a new <see cref="XtChangeDatasourcesVM"/> for a passed <paramref name="document"/>.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="ioProvider">The IO provider.</param>
        /// <param name="dataSourceManager">The data source manager.</param>
        /// <param name="modelDispatcher">The model dispatcher.</param>
        public XtChangeDatasourcesVM(IXtDocument document, IXtCdIOProvider ioProvider, global::IxdaVan.SearchService dataSourceManager, Dispatcher modelDispatcher)
        {
            // Save a reference to the IO provider.
            _ioProvider = ioProvider;

            // Instantiate the Table of Contents ViewModel.
            TocVM = new XtCdTocControlVM(document.FocusMap.TocItems, ioProvider, dataSourceManager, modelDispatcher);
            ModelDispatcher = modelDispatcher;

            // Subscribe to some event handlers.
            TocVM.PropertyChanged += OnTocVMPropertyChanged;
        }
        #endregion

        #region Public properties
        /// <summary>
        ///     Gets whether any data sources are changed, or not.
        /// </summary>
        /// <seealso cref="Changes"/>
        public bool AreDataSourcesChanged => AnyDataSourceChange(Changes);

        /// <summary>
        ///     Gets the change list.
        /// </summary>
        /// <value>The change list.</value>
        /// <seealso cref="AreDataSourcesChanged"/>
        public IEnumerable<IXtChangeDatasourcesChange> Changes => TocVM.Changes;

        /// <summary>
        ///     Gets the inner Table of Contents view model.
        /// </summary>
        /// <seealso cref="XtCdTocControlVM"/>
        public XtCdTocControlVM TocVM { get; private set; }

        /// <summary>
        ///     Gets the command that fixes the data sources of all table of contents items.
        /// </summary>
        /// <seealso cref="ResetAllCommand"/>
        public ICommand FixAllCommand => _fixAllCommand ?? (_fixAllCommand = new RelayCommand(async _ =>
        {
            XtProLicenseManager.VerifyLicenseValidtity();
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.FixAll, 1);
            await FixAll();
        }));

        /// <summary>
        ///     Gets the command that resets the data sources of all table of contents items.
        /// </summary>
        /// <seealso cref="FixAllCommand"/>
        public ICommand ResetAllCommand => _resetAllCommand ?? (_resetAllCommand = new RelayCommand(_ =>
        {
            XtProLicenseManager.VerifyLicenseValidtity();
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.ResetAll, 1);
            ResetAll();
        }));

        /// <summary>
        ///     Gets the command that stops all active data source searches.
        /// </summary>
        /// <seealso cref="ChangeAllCommand"/>
        public ICommand StopAllSearchingsCommand => _stopAllSearchingsCommand ?? (_stopAllSearchingsCommand = new RelayCommand(_ =>
        {
            XtProLicenseManager.VerifyLicenseValidtity();
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.ResetAll, 1);
            StopAllSearchings();
        }));

        /// <summary>
        ///     Gets the command that changes the data sources found of all table of contents items.
        /// </summary>
        /// <seealso cref="StopAllSearchingsCommand"/>
        public ICommand ChangeAllCommand => _changeAllCommand ?? (_changeAllCommand = new RelayCommand(_ =>
        {
            XtProLicenseManager.VerifyLicenseValidtity();
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.ResetAll, 1);
            ChangeAll();
        }));

        /// <summary>
        ///     Gets the command that loads the to be changed data source paths from a file.
        /// </summary>
        /// <seealso cref="SaveToFileCommand"/>
        public ICommand LoadFromFileCommand => _loadFromFileCommand ?? (_loadFromFileCommand = new RelayCommand(_ =>
        {
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.LoadFromFile, 1);
            LoadFromFile();
        }));

        /// <summary>
        ///     Gets the command that saves the to be changed data source paths to a file.
        /// </summary>
        /// <seealso cref="LoadFromFileCommand"/>
        public ICommand SaveToFileCommand => _saveToFileCommand ?? (_saveToFileCommand = new RelayCommand(_ =>
        {
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.SaveToFile, 1);
            SaveToFile();
        }));

        /// <summary>
        ///     Gets the command that opens the customize form.
        /// </summary>
        /// <seealso cref="FixAllCommand"/>
        public ICommand CustomizeCommand => _customizeCommand ?? (_customizeCommand = new RelayCommand(_ => Customize()));

        /// <summary>
        ///     Gets whether the data source search is in progress, or not. This means any search in any element of the
        ///     Table of Contents.
        /// </summary>
        /// <seealso cref="XtChangeDatasourcesElementVM"/>
        public bool SearchInProgress => TocVM.SearchInProgress;

        /// <summary>
        ///     Gets the set of data source replacements.
        /// </summary>
        /// <value>The set of data source replacements.</value>
        public IEnumerable<Tuple<IXtTocItem, XtDataSource, ChangeDatasourceByType?>> DataSourceReplacements => TocVM.DataSourceReplacements;

        /// <summary>
        /// Gets or sets the dispatcher that is responsible for safely executing tasks against the model.
        /// </summary>
        public Dispatcher ModelDispatcher { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        ///     Stops all current data source searches. This means any search from any element of the Table of Contents.
        /// </summary>
        /// <seealso cref="ChangeAll"/>
        /// <seealso cref="SearchInProgress"/>
        /// <seealso cref="StopAllSearchingsCommand"/>
        public void StopAllSearchings()
        {
            TocVM.StopAllSearchings(null);
        }

        /// <summary>
        ///     Changes the data source path of all layers where an appropriate data source path has been found. This means any
        ///     Table of Contents item or layout item.
        /// </summary>
        /// <seealso cref="FixAll"/>
        /// <seealso cref="SearchInProgress"/>
        /// <seealso cref="ChangeAllCommand"/>
        public void ChangeAll()
        {
            TocVM.ChangeAllAsync(null);
        }

        /// <summary>
        ///     Fixes the data source path of all layers where a problem has been found. This means any Table of Contents
        ///     item or layout item.
        /// </summary>
        /// <seealso cref="ChangeAll"/>
        /// <seealso cref="ResetAll"/>
        /// <seealso cref="FixAllCommand"/>
        private System.Threading.Tasks.Task FixAll()
        {
            return TocVM.FixAll(null);
        }

        /// <summary>
        ///     Resets and clears all data source changes and searches of all Table of Contents items.
        /// </summary>
        /// <seealso cref="StopAllSearchings"/>
        /// <seealso cref="FixAll"/>
        /// <seealso cref="ResetAllCommand"/>
        private void ResetAll()
        {
            TocVM.ResetAll(null);
        }

        /// <summary>
        ///     Loads the data source mapping from file.
        /// </summary>
        /// <seealso cref="SaveToFile"/>
        /// <seealso cref="LoadFromFileCommand"/>
        /// <seealso cref="XtDataSourceMapping.Deserialize"/>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Shows message to user")]
        private void LoadFromFile()
        {
            var fileName = _ioProvider.LoadMapping();
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            try
            {
                var mappingsLoaded = XtDataSourceMapping.Deserialize(fileName);
                var mappings = mappingsLoaded ?? Enumerable.Empty<XtDataSourceMapping>();
                var flattenMappings = XtDataSourceMapping.FlattenMappings(mappings);
                var mappingsUniqueByOldDataSource = flattenMappings.GroupBy(p => p.OldDataSourcePath)
                                                                   .Select(g => g.First());
                var dictOldNewMapping = new Dictionary<string, string>(mappingsUniqueByOldDataSource.ToDictionary(m => m.OldDataSourcePath, m => m.NewDataSourcePath),
                                                                       StringComparer.InvariantCultureIgnoreCase);
                TocVM.ApplyMappings(dictOldNewMapping);
            }
            catch (Exception ex)
            {
                _ioProvider.ShowMessage(Resources.XtChangeDatasources_Title, Resources.ExceptionLoadingMappingFile + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        ///     Saves the data source mapping to file.
        /// </summary>
        /// <seealso cref="LoadFromFile"/>
        /// <seealso cref="SaveToFileCommand"/>
        /// <seealso cref="XtDataSourceMapping.Serialize"/>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Shows message to user")]
        private void SaveToFile()
        {
            var fileName = _ioProvider.SaveMapping();
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            try
            {
                var flattenMappings  = TocVM.DataSourceMappings;
                var mappingsUniqueByOldDataSource = flattenMappings.GroupBy(elem => elem.OldDataSourcePath)
                                                                   .Select(group => group.First());
                XtDataSourceMapping.Serialize(fileName, mappingsUniqueByOldDataSource ?? Enumerable.Empty<XtDataSourceMapping>());
            }
            catch (Exception ex)
            {
                _ioProvider.ShowMessage(Resources.XtChangeDatasources_Title, Resources.ExceptionSavingMappingFile + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        ///     Shows the tool configuration.
        /// </summary>
        private void Customize()
        {
            _ioProvider.Customize();
        }

        /// <summary>
        ///     Determines whether any of the passed changes, or any nested Table of Contents element change, is a data
        ///     source change.
        /// </summary>
        /// <param name="changes">The changes to inspect.</param>
        /// <returns><c>true</c> if a data source change was found; otherwise <c>false</c>.</returns>
        private bool AnyDataSourceChange(IEnumerable<IXtChangeDatasourcesChange> changes)
        {
            foreach (var change in changes)
            {
                if (change is XtCdTocElement.DataSourceChange)
                {
                    return true;
                }

                var tocElementChange = change as XtCdTocElement.TocElementChange;
                if (tocElementChange != null)
                {
                    return AnyDataSourceChange(tocElementChange.TocElement.Changes);
                }
            }

            return false;
        }
        #endregion

        #region Event handling
        /// <summary>
        ///     Called when the Table of Contents view model has a property changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnTocVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"Changes")
            {
                OnPropertyChanged(@"AreDataSourcesChanged");
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>  
        ///     Releases all resources used by this <see cref="XtChangeDatasourcesVM"/>.  
        /// </summary>  
        public void Dispose()
        {
            Dispose(true);            
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                var tocVm = TocVM;
                if (tocVm != null)
                {
                    TocVM.PropertyChanged -= OnTocVMPropertyChanged;
                    TocVM.Dispose();
                }
            }

            _disposed = true;
        }

        #endregion

        #region Fields
        /// <summary>
        ///     The fix all command that fixes the data sources of all table of contents items.
        /// </summary>
        /// <seealso cref="FixAll"/>
        /// <seealso cref="ResetAllCommand"/>
        private ICommand _fixAllCommand;

        /// <summary>
        ///     The reset all command that resets the data sources of all table of contents items.
        /// </summary>
        /// <seealso cref="ResetAll"/>
        /// <seealso cref="FixAllCommand"/>
        private ICommand _resetAllCommand;

        /// <summary>
        ///     The load from file command that loads the to be changed data source paths from a file.
        /// </summary>
        /// <seealso cref="LoadFromFile"/>
        /// <seealso cref="SaveToFileCommand"/>
        private ICommand _loadFromFileCommand;

        /// <summary>
        ///     The save to file command that saves the to be changed data source paths to a file.
        /// </summary>
        /// <seealso cref="SaveToFile"/>
        /// <seealso cref="LoadFromFileCommand"/>
        private ICommand _saveToFileCommand;

        /// <summary>
        ///     The customize command that opens the customize form.
        /// </summary>
        /// <seealso cref="Customize"/>
        private ICommand _customizeCommand;

        /// <summary>
        ///     The <see cref="StopAllSearchingsCommand"/> instance.
        /// </summary>
        private ICommand _stopAllSearchingsCommand;

        /// <summary>
        ///     The <see cref="ChangeAllCommand"/> instance.
        /// </summary>
        private ICommand _changeAllCommand;

        /// <summary>
        ///     The Input/Ouput provider instance.
        /// </summary>
        /// <seealso cref="IXtCdIOProvider"/>
        private readonly IXtCdIOProvider _ioProvider;

        /// <summary>
        ///     Die Dispose Variable.
        /// </summary>
        private bool _disposed = false;
        #endregion
    }
}
