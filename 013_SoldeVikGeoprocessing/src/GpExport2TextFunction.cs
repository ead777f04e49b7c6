/*
 * Provides a geoprocessing tool that writes the attribute rows of a table to a text file.
 * GetParameters builds four parameters (source table, field list, output file and an optional
 * domain/subtype flag) and keeps them in fields. DoExecute later reads their values, so
 * GetParameters must have run first. DoExecute checks the input for a selection, passes all
 * settings to an executor that writes the file, and reports cancellation or failure as GP messages
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Geoprocessing
{
    /// <summary>
    /// Geoprocessing function for exporting an attribute table to a text file.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", MessageId = "message")]
    public sealed class GpExport2TextFunction
        : SoldeVikGPFunctionBase
    {
        #region Fields

        /// <summary>
        /// These parameter objects are created in GetParameters and read back in DoExecute, so they
        /// stay null until GetParameters runs.
        /// </summary>
        private SoldeVikGPAttributeTableParameter m_pTableSource;
        private SoldeVikGPFieldsListParameter m_pFields;
        private SoldeVikGPFileParameter m_pTxtFilename;
        private SoldeVikGPBooleanParameter m_pDomains;

        #endregion

        #region Constructors

        public GpExport2TextFunction()
        {
        }

        #endregion

        #region Properties

        public override string Name
        {
            get { return "IxdaVan_Export2Text"; }
        }

        public override String DisplayName
        {
            get
            {
                return Resources.Export2Text_Func_DisplayName;
            }
        }

        public override String Category
        {
            get
            {
                return Resources.Category_Export;
            }
        }

        public override Int32 HelpContext
        {
            get
            {
                return 30020;
            }
        }

        #endregion

        #region Methods

        protected override IList<SoldeVikGPParameterBase> GetParameters()
        {
            m_pTableSource = new SoldeVikGPAttributeTableParameter("input", Resources.Misc_Table_Param_Description);

            m_pFields = new SoldeVikGPFieldsListParameter("input_fields", Resources.Export2Text_Fields_Param_Description);
            // The table parameter is created before this call, so it already exists when it is
            // registered as the field list's dependency.
            m_pFields.AddDependency(m_pTableSource);

            // Only field types that the file executor reports as supported are added as filters on
            // the field list.
            foreach (esriFieldType fieldType in Enum.GetValues(typeof(esriFieldType)))
            {
                if (!BriteTra.Executors.ExportAttributesToFileExecutor.IsFieldTypeSupported(fieldType))
                    continue;

                m_pFields.AddFilter(fieldType);
            }

            // Marked with output direction because the tool writes this file rather than reading
            // it.
            m_pTxtFilename = new SoldeVikGPFileParameter("output", Resources.Export2Text_File_Param_Description)
            {
                Direction = esriGPParameterDirection.esriGPParameterDirectionOutput
            };
            m_pTxtFilename.AddType("Text Files|*.txt");

            // Optional, so the tool can run without it; its Value becomes the executor's
            // DomainAndSubtypeDescriptions setting.
            m_pDomains = new SoldeVikGPBooleanParameter("domain_subtype", Resources.DomainsAndSubtypes_Param_Description)
            {
                ParameterType = esriGPParameterType.esriGPParameterTypeOptional
            };

            // The list order sets the parameter order: table, fields, file, flag.
            List<SoldeVikGPParameterBase> parameters = new List<SoldeVikGPParameterBase>();
            parameters.Add(m_pTableSource);
            parameters.Add(m_pFields);
            parameters.Add(m_pTxtFilename);
            parameters.Add(m_pDomains);
            return parameters;
        }

        public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message)
        {
            IAttributeTable pSourceTable = m_pTableSource.Table;

            // Selection on input?
            ISelectionSet oSelSet = null;
            // The checks run in this order: display table, then feature selection, then table
            // selection, and the first match wins. A source that is none of these leaves oSelSet
            // null.
            IDisplayTable pDispTable = pSourceTable as IDisplayTable;
            if (null != pDispTable)
            {
                oSelSet = pDispTable.DisplaySelectionSet;
            }
            else if (pSourceTable is IFeatureSelection)
            {
                oSelSet = ((IFeatureSelection)pSourceTable).SelectionSet;
            }
            else if (pSourceTable is ITableSelection)
            {
                oSelSet = ((ITableSelection)pSourceTable).SelectionSet;
            }

            // JustSelectedItems is true only when a selection set exists and holds at least one
            // row. An empty selection is treated the same as no selection, for example Count 0
            // gives false.
            BriteTra.Executors.ExportAttributesToCsvFileExecutor exec = new BriteTra.Executors.ExportAttributesToCsvFileExecutor
            {
                DataSource = pSourceTable,
                JustSelectedItems = oSelSet != null && oSelSet.Count > 0,
                SourceName = m_pTableSource.TableName,
                FieldNames = m_pFields.SelectedFields,
                FileName = m_pTxtFilename.Path,
                DomainAndSubtypeDescriptions = m_pDomains.Value,
            };

            // Cancellation is reported as an abort. Any other exception is logged and added as an
            // error with code 0 and the exception's message, so DoExecute itself does not throw
            // from here.
            try
            {
                exec.Execute(trackCancel);
            }
            catch (OperationCanceledException)
            {
                message.AddAbort(Resources.Exception_Cancel);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                message.AddError(0, String.Format(Resources.Exception_Exec_Base, ex.Message));
            }

            // Runs after both a successful export and a handled failure, clearing the value held
            // by the output file parameter.
            m_pTxtFilename.GpValue.Empty();
        }

        #endregion
    }
}
