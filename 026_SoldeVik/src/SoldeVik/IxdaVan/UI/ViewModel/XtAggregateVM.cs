/*
 * Builds the wizard for the aggregation tool and keeps its input and output parameters in step as
 * the user edits them. The constructor creates five data source selector pages plus group-by
 * field, aggregation and geometry aggregation pages, then selects the first page.
 * OnParameterPropertyChanged reacts only to display value changes. It copies the chosen virtual
 * input table into two hidden input parameters, mirrors the output path between the dataset and
 * table parameters, and lets SwitchPages show exactly one of the two output pages.
 * Save/LoadUIValues move the aggregation page's VisibleAggregation to and from the tool only when
 * the tool is an XtAggregateUITool.
 */
using System;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Geoprocessing;
using SoldeVik.IxdaVan.MvvmDialogs;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtAggregateVM : XtBaseToolVM
    {
        #region Constructors

        /// <summary>
        /// The optional table preselects the three input pages; the two output pages start without
        /// one.
        /// </summary>
        public XtAggregateVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
            : base(tool, document)
        {
            // This is a hard cast, so the aggregation type parameter must be an
            // XtEnumValueParameter<GeometryAggregationType>. Its current value decides which
            // output page starts visible.
            var aggregationType = (XtEnumValueParameter<GeometryAggregationType>)Parameters[SoldeVikGPParameterNames.XtAggregation_AggregationType];

            // Only this virtual input page is shown. The dataset and table-view input pages below
            // stay hidden and are filled from it in InputVirtualTable2RealParameters.
            _inTableVirtualPage = new XtDataSourceSelectorPageVM(
                tool,
                this,
                SoldeVikGPParameterNames.XtAggregation_VirtualInputTable,
                false,
                table) { Visible = true };
            _inDatasetPage = new XtDataSourceSelectorPageVM(
                tool,
                this,
                SoldeVikGPParameterNames.XtAggregation_InputTable,
                false,
                table) { Visible = false };
            // The dataset output page and the table output page below use opposite tests on the
            // same value, so exactly one of them starts visible: the table page for NoCreate and
            // the dataset page for any other type.
            _outDatasetPage = new XtDataSourceSelectorPageVM(
                tool,
                this,
                SoldeVikGPParameterNames.XtAggregation_OutputDataset,
                false)
            {
                Visible = aggregationType.Value != GeometryAggregationType.NoCreate,
                ToolNameToGenerateDefaultPath = SoldeVik.IxdaVan.Resources.ToolNames.CreateFeatureClass
            };
            _inTablePage = new XtDataSourceSelectorPageVM(
                tool,
                this,
                SoldeVikGPParameterNames.XtAggregation_VirtualInputTable_TableView,
                false,
                table) { Visible = false };
            _outTablePage = new XtDataSourceSelectorPageVM(
                tool,
                this,
                SoldeVikGPParameterNames.XtAggregation_OutputTable,
                false)
            {
                ToolNameToGenerateDefaultPath = SoldeVik.IxdaVan.Resources.ToolNames.CreateFeatureClass,
                Visible = aggregationType.Value == GeometryAggregationType.NoCreate
            };

            _pageVMList.Add(_inTableVirtualPage);
            _pageVMList.Add(_inDatasetPage);
            _pageVMList.Add(_outDatasetPage);
            _pageVMList.Add(_inTablePage);
            _pageVMList.Add(_outTablePage);
            _pageVMList.Add(new XtFieldsPageVM(tool, this, Resources.XtAggregate_GroupByFields_Caption, true)
            {
                TextFilterDescription = Resources.XtAggregate_GroupByFields_Description,
                TextFilterWatermark = Resources.XtAggregate_GroupByFields_Watermark
            });
            _pageVMList.Add(_aggregationPageVM = new XtAggregationPageVM(tool, this, Resources.XtAggregate_AggregationPage_Caption));
            _pageVMList.Add(new XtGeometryAggregationPageVM(tool, this));
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);
        }

        #endregion Constructors

        #region Methods

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);

            // Every other property change stops after the base handling and skips the syncing and
            // error clearing below.
            if (parameterPropertyName != ParameterPropertyNames.Parameter.DisplayValue)
                return;

            switch
                (parameter.Name)
            {
                case SoldeVikGPParameterNames.XtAggregation_AggregationType:
                    var outDatasetPageVisible = ((XtEnumValueParameter<GeometryAggregationType>)parameter).Value !=
                                                GeometryAggregationType.NoCreate;

                    // The output path is copied into the parameter whose page is about to appear.
                    // For example, switching away from NoCreate while the table parameter holds
                    // "out1" sets the dataset parameter to "out1" before the dataset page is
                    // shown.
                    if (outDatasetPageVisible)
                        OutputTable2DatasetParameter();
                    else
                        OutputDataset2TableParameter();

                    SwitchPages(outDatasetPageVisible);
                    break;

                case SoldeVikGPParameterNames.XtAggregation_VirtualInputTable:
                    InputVirtualTable2RealParameters();
                    break;

                case SoldeVikGPParameterNames.XtAggregation_OutputDataset:
                    OutputDataset2TableParameter();
                    break;

                case SoldeVikGPParameterNames.XtAggregation_OutputTable:
                    OutputTable2DatasetParameter();
                    break;
            } // switch

            // This runs after every display value change, not only after a page switch, so a
            // hidden output page never keeps errors or warnings from an earlier check.
            if (!_outDatasetPage.Visible)
            {
                _outDatasetPage.ClearErrors();
                _outDatasetPage.ClearWarnings();
            } // if (!_outDatasetPage.Visible)

            if (!_outTablePage.Visible)
            {
                _outTablePage.ClearErrors();
                _outTablePage.ClearWarnings();
            } // if (!_outTablePage.Visible)
        }

        /// <summary>
        /// Errors and warnings are cleared on both pages before visibility changes. Only the page
        /// that is now visible is validated again, so the hidden one stays free of messages.
        /// </summary>
        private void SwitchPages(bool outDatasetPageVisible)
        {
            _outTablePage.ClearErrors();
            _outTablePage.ClearWarnings();
            _outDatasetPage.ClearErrors();
            _outDatasetPage.ClearWarnings();
            _outDatasetPage.Visible = outDatasetPageVisible;
            _outTablePage.Visible = !outDatasetPageVisible;

            if (outDatasetPageVisible)
                _outDatasetPage.ValidateDataSourcePath();
            else
                _outTablePage.ValidateDataSourcePath();
        }

        /// <summary>
        /// Mirrors the virtual input table into the dataset input parameter and the table-view
        /// input parameter. It then picks the output page from the input's dataset type.
        /// </summary>
        private void InputVirtualTable2RealParameters()
        {
            var paramVirtTable = (XtTableViewParameter)Parameters[SoldeVikGPParameterNames.XtAggregation_VirtualInputTable];
            var paramTable = (XtFeatureLayerParameter)Parameters[SoldeVikGPParameterNames.XtAggregation_InputTable];

            //Проверяем значение входной таблицы на то, что она была изменена. ValueAsText содержит имя таблицы.
            if (String.Compare(paramTable.ValueAsText, paramVirtTable.ValueAsText, StringComparison.OrdinalIgnoreCase) != 0)
            {
                paramTable.ValueAsText = paramVirtTable.ValueAsText; // Инициализируем её на основании виртуальной.

                //В случае с нарезкой по сетке, была создана виртуальная входная таблица, не имеющая пути,
                //но нам нужно обработать полученную в результате нарезки таблицу,
                //поэтому задаём ей путь аналогично виртуальной таблице.
                paramTable.DataSourcePath = paramVirtTable.DataSourcePath;

                // After a new value is copied in, messages left from the old value are removed
                // from the hidden dataset input page.
                _inDatasetPage.ClearErrors();
                _inDatasetPage.ClearWarnings();
            }

            var paramVirtInTable = (XtTableViewParameter)Parameters[SoldeVikGPParameterNames.XtAggregation_VirtualInputTable_TableView];

            if (String.Compare(paramVirtInTable.ValueAsText, paramVirtTable.ValueAsText, StringComparison.OrdinalIgnoreCase) != 0)
            {
                paramVirtInTable.ValueAsText = paramVirtTable.ValueAsText; // Инициализируем её на основании виртуальной.
                paramVirtInTable.DataSourcePath = paramVirtTable.DataSourcePath; // См. комментарий выше.

                _inTablePage.ClearErrors();
                _inTablePage.ClearWarnings();
            }
            // После заполнения полей значениями, задаём Visible у страниц в зависимости от типа таблицы.
            SwitchPages(paramVirtTable.DatasetType != XtDatasetType.Table);
        }

        /// <summary>
        /// Copies the output dataset value into the output table parameter only when they differ
        /// ignoring case. Once they match, calling either mirror method again changes nothing.
        /// </summary>
        private void OutputDataset2TableParameter()
        {
            var dataset = Parameters[SoldeVikGPParameterNames.XtAggregation_OutputDataset].ValueAsText;
            var table = Parameters[SoldeVikGPParameterNames.XtAggregation_OutputTable].ValueAsText;

            if (String.Compare(table, dataset, StringComparison.OrdinalIgnoreCase) != 0)
                Parameters[SoldeVikGPParameterNames.XtAggregation_OutputTable].ValueAsText = dataset;
        }

        private void OutputTable2DatasetParameter()
        {
            var dataset = Parameters[SoldeVikGPParameterNames.XtAggregation_OutputDataset].ValueAsText;
            var table = Parameters[SoldeVikGPParameterNames.XtAggregation_OutputTable].ValueAsText;

            if (String.Compare(dataset, table, StringComparison.OrdinalIgnoreCase) != 0)
                Parameters[SoldeVikGPParameterNames.XtAggregation_OutputDataset].ValueAsText = table;
        }

        protected override void SaveUIValues()
        {
            base.SaveUIValues();
            // For any other tool type, only the base values are saved.
            if (!(_tool is XtAggregateUITool tool)) return;
            tool.VisibleAggregation = _aggregationPageVM.VisibleAggregation;
        }

        protected override void LoadUIValues()
        {
            base.LoadUIValues();
            if (!(_tool is XtAggregateUITool tool)) return;
            _aggregationPageVM.VisibleAggregation = tool.VisibleAggregation;
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// The aggregation page is kept so VisibleAggregation can be saved and restored. The five
        /// selector pages are kept so their visibility and messages can be changed after
        /// construction.
        /// </summary>
        private XtAggregationPageVM _aggregationPageVM;
        private XtDataSourceSelectorPageVM _inTableVirtualPage;
        private XtDataSourceSelectorPageVM _inDatasetPage;
        private XtDataSourceSelectorPageVM _outDatasetPage;
        private XtDataSourceSelectorPageVM _inTablePage;
        private XtDataSourceSelectorPageVM _outTablePage;

        #endregion Fields
    }
}
