/*
 * Holds the state of a find-features dialog: the input table-of-contents item, whether all or only
 * selected features are used, the query in QueryControlVM and the chosen output, and runs that
 * query. A change of input item raised by InputTocItemManager recomputes the allowed constraint
 * and output choices and may reset the query, while a change of output option re-raises
 * notifications for the strings derived from it. Execute builds every query expression against the
 * input layer, combines them into one SQL expression and passes it to the document as a map
 * selection, a selection layer or a new feature class. Dispose detaches the two handlers that the
 * constructor attached.
 */
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Settings;
using SoldeVik.IxdaVan.Core.Threading;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Controls.FindFeatures;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.FindExistingLocations;
using SoldeVik.IxdaVan.UI.ViewModel.QueryBuilders;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    public sealed class XtFindFeaturesVM : XtBaseVM, IDisposable
    {
        #region Private Static

        /// <summary>
        /// Contains Output Options that require for user's input features to be selected.
        /// </summary>
        private static readonly IEnumerable<XtFindFeaturesOutputType> OutputOptionsAffectingSelection = new[]
        {
            XtFindFeaturesOutputType.SelectOnTheMap,
            XtFindFeaturesOutputType.CreateSelectionLayer,
            XtFindFeaturesOutputType.CreateFeatureClass
        };

        #endregion

        #region Private Data Members

        /// <summary>
        /// Set on the first Dispose so that later calls do nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Supplies the focus map and coordinate system, and receives the selection, layer and
        /// feature class requests made by Execute.
        /// </summary>
        private readonly IXtDocument _document;

        /// <summary>
        /// Asks the user for a feature class location and whether an existing query should be
        /// removed.
        /// </summary>
        private readonly IXtFindFeaturesIOProvider _ioProvider;

        /// <summary>
        /// Every call Execute makes against layers and expressions runs through this factory, whose
        /// scheduler is created with the STA apartment state.
        /// </summary>
        private readonly TaskFactory _taskFactory = new TaskFactory(new SingleThreadTaskScheduler(ApartmentState.STA));

        // Output Options Specification Data Members
        private string _selectionLayerName;

        /// <summary>
        /// Expected to hold a location and a geodatabase type joined by
        /// XtGeoDataBasePath.PartSeparator; Execute splits it on that separator and asserts exactly
        /// two parts.
        /// </summary>
        private string _outputFeatureClassPath;

        #endregion

        #region Ctor

        /// <summary>
        /// Builds the child view models first and attaches the handlers last, so handlers only ever
        /// see fully created children.
        /// </summary>
        public XtFindFeaturesVM(IXtDocument document, IXtFindFeaturesIOProvider ioProvider)
        {
            _document = document;
            InputTocItemManager = new XtTocItemManager(_document.FocusMap, XtFindFeaturesUtilities.FilterTocItem, false);
            _ioProvider = ioProvider;
            QueryControlVM = new XtQueryControlVM(_document, XtFindFeaturesUtilities.FilterTocItem, false);
            InputTocItemConstraintsVM = new XtEnumValuesButtonVM<XtInputFeaturesConstraintType>(Resources.XtFindFeatures_InputTocItemConstraintSelector_Tooltip, null);
            OutputOptionsVM = new XtEnumValuesButtonVM<XtFindFeaturesOutputType>(Resources.XtFindFeatures_OutputOptionSelector_Tooltip, null);

            SelectFeatureClassLocationCommand = new RelayCommand(_ => SelectFeatureClassLocation());

            // A command parameter that is not a string becomes null, which SendReport turns into
            // an empty message.
            SendReportCommand = new RelayCommand(message => SendReport(message as string));

            // Both subscriptions are removed again in Dispose.
            InputTocItemManager.TocItemChanged += OnInputTocItemChanged;
            OutputOptionsVM.ValueChanged += OnOutputOptionChanged;
        }

        #endregion

        #region Public Properties (Bind from View)

        public XtEnumValuesButtonVM<XtInputFeaturesConstraintType> InputTocItemConstraintsVM { get; }

        public XtEnumValuesButtonVM<XtFindFeaturesOutputType> OutputOptionsVM { get; }

        public XtTocItemManager InputTocItemManager { get; }

        /// <summary>
        /// Keeps no value of its own; reads and writes go straight to InputTocItemManager.
        /// </summary>
        public IXtTocItem InputTocItem
        {
            get { return InputTocItemManager.TocItem; }
            set { InputTocItemManager.TocItem = value; }
        }

        public XtQueryControlVM QueryControlVM { get; }

        /// <summary>
        /// Read-only here; the value changes only through OutputOptionsVM, whose ValueChanged event
        /// triggers OnOutputOptionChanged.
        /// </summary>
        public XtFindFeaturesOutputType OutputOption
        {
            get { return OutputOptionsVM.Value; }
        }

        public bool CreateSelectionLayer
        {
            get { return OutputOption == XtFindFeaturesOutputType.CreateSelectionLayer; }
        }

        public bool CreateFeatureClass
        {
            get { return OutputOption == XtFindFeaturesOutputType.CreateFeatureClass; }
        }

        public string SelectionLayerName
        {
            get { return _selectionLayerName; }
            set
            {
                // Returning on an equal value avoids raising change notifications when nothing
                // changed.
                if (value == _selectionLayerName) return;

                OnPropertyChanging();
                _selectionLayerName = value;
                // IsSelectionLayerNameSpecified is raised too because it is derived from this
                // name.
                OnPropertyChanged(nameof(SelectionLayerName), nameof(IsSelectionLayerNameSpecified));
            }
        }

        public bool IsSelectionLayerNameSpecified
        {
            // Null, empty and whitespace-only names all count as not specified.
            get { return !String.IsNullOrWhiteSpace(SelectionLayerName); }
        }

        public string OutputFeatureClassPath
        {
            get { return _outputFeatureClassPath; }
            set
            {
                if (value == _outputFeatureClassPath) return;

                OnPropertyChanging();
                _outputFeatureClassPath = value;
                // IsOutputFeatureClassSpecified depends on the path, so both names are raised
                // together.
                OnPropertyChanged(nameof(OutputFeatureClassPath), nameof(IsOutputFeatureClassSpecified));
            }
        }

        public bool IsOutputFeatureClassSpecified
        {
            get { return !String.IsNullOrWhiteSpace(OutputFeatureClassPath); }
        }

        public ICommand SelectFeatureClassLocationCommand { get; }

        public ICommand SendReportCommand { get; }

        public string OnTheMapString
        {
            get
            {
                // Empty unless the option is one of the three listed in
                // OutputOptionsAffectingSelection.
                if (!OutputOptionsAffectingSelection.Contains(OutputOption))
                {
                    return String.Empty;
                }

                return Resources.XtFindFeatures_OutputString_OnTheMap;
            }
        }

        public string UnspecifiedParametersMessage
        {
            get
            {
                // Each entry is either a message or an empty string; for example,
                // CreateFeatureClass with no path and a complete query yields only the
                // missing-location message.
                String[] messages =
                               {
                                   QueryControlVM.UnspecifiedParametersMessage,
                                   (OutputOption == XtFindFeaturesOutputType.CreateSelectionLayer &&
                                    !IsSelectionLayerNameSpecified)
                                       ? Resources.XtFindFeatures_Error_NoSelectionLayerName
                                       : String.Empty,
                                   (OutputOption == XtFindFeaturesOutputType.CreateFeatureClass &&
                                    !IsOutputFeatureClassSpecified)
                                       ? Resources.XtFindFeatures_Error_NoFeatureClassLocation
                                       : String.Empty,
                               };
                // Blank entries are dropped so the joined text has no empty lines; with nothing
                // missing the result is an empty string.
                return String.Join(Environment.NewLine, messages.Where(e => !String.IsNullOrWhiteSpace(e)));
            }
        }

        public string Error
        {
            get { return QueryControlVM.Error; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes default values for the query.
        /// </summary>
        public void Initialize()
        {
            // When no suitable item is found, the current input and query are left untouched.
            var tocItem = XtFindFeaturesUtilities.GetAppropriateTocItem(_document);
            if (tocItem == null)
            {
                return;
            }
            // The input item is set before the query is initialized with the same item.
            InputTocItemManager.TocItem = tocItem;

            QueryControlVM.Initialize(tocItem);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Items that are not constraint entries are rejected, and Selected is kept only when the
        /// input is a layer that has a selection; every other constraint passes.
        /// </summary>
        private bool FilterInputFeaturesConstraints(Object obj)
        {
            var instance = obj as EnumUIItem<XtInputFeaturesConstraintType>;
            if (instance == null)
            {
                return false;
            }

            if (instance.RealValue == XtInputFeaturesConstraintType.Selected)
            {
                if (InputTocItem == null || InputTocItem as IXtLayer == null)
                {
                    return false;
                }
                return (InputTocItem as IXtLayer).HasSelection;
            }

            return true;
        }

        private void SelectFeatureClassLocation()
        {
            string output = _ioProvider.SelectFeatureClassLocation();
            // An empty or whitespace result keeps the path already chosen.
            if (String.IsNullOrWhiteSpace(output))
            {
                return;
            }

            OutputFeatureClassPath = output;
        }

        private async void SendReport(String message)
        {
            // Reads InputTocItem.Name, so an input item must be set before a report is sent; the
            // query view model itself is passed as the query value.
            var parameters = new Dictionary<String, object>
            {
                {Resources.XtFindFeatures_Report_InputLayer, InputTocItem.Name},
                {Resources.XtFindFeatures_Report_InputFeatures, InputTocItemConstraintsVM.Value},
                {Resources.XtFindFeatures_Report_Output, OutputOption},
                {Resources.XtFindFeatures_Report_SelectionLayerName, SelectionLayerName},
                {Resources.XtFindFeatures_Report_OutputFeatureClass, OutputFeatureClassPath},
                {Resources.XtFindFeatures_Report_Query, QueryControlVM},
            };
            var args = new XtComponentEventArgs(XtSingleton<XtFindFeaturesTool>.Instance)
            {
                CustomParameters = parameters,
            };
            // The message is trimmed, and null becomes an empty string.
            args.Message = message?.Trim() ?? String.Empty;
            await global::IxdaVan.ErrorReportDialog.SendErrorReportAsync(this, args);
        }

        /// <summary>
        /// Returns the count produced by the document request, or 0 when the path type or output
        /// option matches no case.
        /// </summary>
        public async Task<Int32> Execute(CancellationToken cancellationToken)
        {
            // Created on the calling thread from the focus map and map coordinate system, then
            // used inside the scheduled work.
            SQLiteExpression sqlExpression = new SQLiteExpression(_document.FocusMap, _document.MapCoordinateSystem);
            int res = 0;
            // ConfigureAwait(true) resumes on the caller's captured context once the scheduled
            // work finishes, so res is returned there.
            await _taskFactory.StartNew(() =>
            {
                // Each expression must be built against the input's geo feature layer before the
                // combined SQL expression is created from them.
                foreach (XtInputFieldsIdPropertySet ep in QueryControlVM.Expressions.Items)
                {
                    ep.Expression.BuildExpression(InputTocItem.GetGeoFeatureLayer());
                }
                // The partition follows the All or Selected constraint, so only selected features
                // are queried when Selected is chosen.
                var partition = XtFindFeaturesUtilities.CreatePartition(InputTocItemConstraintsVM.Value);
                // The expression is disposed when the switch ends, so each document request must
                // finish using it, or the function below, before returning.
                using (XtSqlExpression expression =
                    sqlExpression.Create(QueryControlVM.Expressions.Items, InputTocItem, partition,
                        QueryControlVM.IsSpatialRelationRequired))
                {
                    // Deferred: the query runs only when the document request invokes this
                    // function with the same cancellation token.
                    var function = new Func<IEnumerable<Int32>>(() => expression.Execute(cancellationToken));
                    switch (OutputOption)
                    {
                        case XtFindFeaturesOutputType.SelectOnTheMap:
                            res = _document.RequestMapSelection(InputTocItem, function, cancellationToken);
                            break;
                        case XtFindFeaturesOutputType.CreateSelectionLayer:
                            res = _document.RequestSelectLayerCreation(SelectionLayerName, InputTocItem, function,
                                cancellationToken);
                            break;
                        case XtFindFeaturesOutputType.CreateFeatureClass:
                            // RemoveEmptyEntries means leading, trailing or doubled separators do
                            // not create empty parts; the type part is lowercased before being
                            // matched against the constants below.
                            var data = OutputFeatureClassPath.Split(new[] {XtGeoDataBasePath.PartSeparator},
                                StringSplitOptions.RemoveEmptyEntries);
                            Debug.Assert(data.Length == 2);
                            switch (data[1].ToLower())
                            {
                                case XtFindFeaturesUtilities.FileGeoDataBaseType:
                                    res = _document.RequestFeatureClassCreation(
                                        new XtGeoDataBasePath(data[0], XtFindFeaturesUtilities.FileGeoDataBaseType),
                                        expression, cancellationToken);
                                    break;
                                case XtFindFeaturesUtilities.PersonalGeoDataBaseType1:
                                    res = _document.RequestFeatureClassCreation(
                                        new XtGeoDataBasePath(data[0], XtFindFeaturesUtilities.PersonalGeoDataBaseType1),
                                        expression, cancellationToken);
                                    break;
                                case XtFindFeaturesUtilities.PersonalGeoDataBaseType2:
                                    res = _document.RequestFeatureClassCreation(
                                        new XtGeoDataBasePath(data[0], XtFindFeaturesUtilities.PersonalGeoDataBaseType2),
                                        expression, cancellationToken);
                                    break;
                                case XtFindFeaturesUtilities.GeoDataBaseType:
                                    res = _document.RequestFeatureClassCreation(
                                        new XtGeoDataBasePath(data[0], XtFindFeaturesUtilities.GeoDataBaseType),
                                        expression, cancellationToken);
                                    break;
                                // Returns from the scheduled work with res still 0, so Execute
                                // reports no features.
                                default:
                                    Debug.Fail("The corresponding members should have prevented that user entered wrong parameter");
                                    return;
                            }
                            break;
                        // An unknown option also leaves res at 0.
                        default:
                            Debug.Fail("Unknown Output Option");
                            break;
                    }
                }
            }).ConfigureAwait(true);
            return res;
        }

        private void OnInputTocItemChanged(object sender, EventArgs e)
        {
            // Capacity two fits All, which is always offered, plus Selected when available.
            var values = new List<XtInputFeaturesConstraintType>(2)
            {
                XtInputFeaturesConstraintType.All
            };
            // Selected is offered only when the input is a layer that currently has a selection.
            if (!(InputTocItem as IXtLayer == null))
            {
                if ((InputTocItem as IXtLayer).HasSelection)
                {
                    values.Add(XtInputFeaturesConstraintType.Selected);
                }
            }

            InputTocItemConstraintsVM.SupportedValues = values;

            // Lazy query, so each Contains below reads the items produced by the SupportedValues
            // just assigned.
            var options = InputTocItemConstraintsVM.Items.Select(c => c.RealValue);
            // A constraint no longer offered, such as Selected after switching to a layer without
            // selection, falls back to All.
            if (!options.Contains(InputTocItemConstraintsVM.Value))
            {
                InputTocItemConstraintsVM.Value = XtInputFeaturesConstraintType.All;
            }
            // Selected wins whenever it is available: picking a layer with a selection switches
            // the constraint to Selected even if All was chosen before.
            if (options.Contains(XtInputFeaturesConstraintType.Selected))
            {
                if (!(InputTocItem as IXtLayer == null))
                {
                    if ((InputTocItem as IXtLayer).HasSelection)
                    {
                        InputTocItemConstraintsVM.Value = XtInputFeaturesConstraintType.Selected;
                    }
                }
            }

            // The query control gets the new default item before deciding whether to reset the
            // query.
            QueryControlVM.DefaultTocItem = InputTocItem;
            // An empty query needs no prompt; for a non-empty one the user decides, and declining
            // keeps the existing expressions.
            if (!QueryControlVM.Expressions.IsEmpty)
            {
                if (_ioProvider.SuggestToRemoveQuery())
                {
                    QueryControlVM.Initialize(InputTocItem);
                }
            }

            // A layer with a selection gets every output value; any other input gets only the
            // three-entry list below.
            var outputValues = InputTocItem as IXtLayer != null && (InputTocItem as IXtLayer).HasSelection
                                   ? Enum.GetValues(typeof(XtFindFeaturesOutputType)).OfType<XtFindFeaturesOutputType>()
                                   : new[]
                                         {
                                             XtFindFeaturesOutputType.CreateSelectionLayer,
                                             default(XtFindFeaturesOutputType),   // Separator
                                             XtFindFeaturesOutputType.CreateFeatureClass,
                                         };
            OutputOptionsVM.SupportedValues = outputValues;
        }

        private void OnOutputOptionChanged(object sender, EventArgs e)
        {
            // Every property derived from OutputOption is re-raised, plus IsOutputSpecified and
            // Error, so the view refreshes its bindings.
            OnPropertyChanged(nameof(OnTheMapString), nameof(UnspecifiedParametersMessage), "IsOutputSpecified", nameof(Error));
        }
        #endregion

        #region Dispose

        /// <summary>
        /// There is no finalizer, so only this path runs and it always passes true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases all managed and unmanaged resources consumed by the <see cref="XtFindFeaturesVM"/>.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The null checks keep Dispose from throwing when a child view model is absent.
                if (InputTocItemManager != null)
                {
                    InputTocItemManager.TocItemChanged -= OnInputTocItemChanged;
                }
                if (OutputOptionsVM != null)
                {
                    OutputOptionsVM.ValueChanged -= OnOutputOptionChanged;
                }
            }
            // Set outside the disposing branch so a second call returns early in every case.
            _disposed = true;
        }

        #endregion
    }
}
