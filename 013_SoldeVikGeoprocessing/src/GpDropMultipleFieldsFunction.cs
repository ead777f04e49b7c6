/*
 * Implements a geoprocessing tool that deletes several chosen fields from one table. GetParameters
 * creates the input table, a field list tied to that table, and a derived output table. It must
 * run before DoExecute, because DoExecute reads the fields that GetParameters assigns. DoExecute
 * checks the table and the selection and passes both to DropMultipleFieldsExecutor. It reports any
 * failure as errors and then writes a summary of deleted versus requested fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.Common;
using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using BriteTra.Executors;

namespace SoldeVik.Geoprocessing {
    public sealed class GpDropMultipleFieldsFunction : SoldeVikGPFunctionBase {
        private SoldeVikGPAttributeTableParameter _inputTableParameter;
        private SoldeVikGPFieldsListParameter _foldFieldsParameter;
        private SoldeVikGPAttributeTableParameter _outputTableParameter;

        #region IGPFunction Members
        public override string Name {
            get { return "DropMultipleFields"; }
        }

        public override string DisplayName {
            get { return Resources.TitleDropMultipleFields; }
        }

        public override string Category {
            get { return Resources.CategoryTable; }
        }

        public override int HelpContext {
            get { return 30031; }
        }

        #endregion

        protected override IList<SoldeVikGPParameterBase> GetParameters() {
            this._inputTableParameter = new SoldeVikGPAttributeTableParameter("Input_Table", Resources.DescDropMultipleFieldsInputTable, esriGPParameterType.esriGPParameterTypeRequired, esriGPParameterDirection.esriGPParameterDirectionInput);
            this._foldFieldsParameter = new SoldeVikGPFieldsListParameter("Drop_field", Resources.DescDropMultipleFieldsTargetFields);
            // The field list depends on the input table, so the field choices come from whichever
            // table is chosen there.
            this._foldFieldsParameter.AddDependency(this._inputTableParameter);
            // Nine types are listed in total; OID, geometry, GUID and GlobalID field types are not
            // among them.
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeSmallInteger);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeInteger);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeSingle);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeDouble);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeString);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeDate);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeBlob);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeRaster);
            this._foldFieldsParameter.AddFilter(esriFieldType.esriFieldTypeXML);

            // A derived output that depends on the input table; DoExecute never reads or sets its
            // value.
            this._outputTableParameter = new SoldeVikGPAttributeTableParameter("Output_Table", Resources.DescDropMultipleFieldsOutputTable, esriGPParameterType.esriGPParameterTypeDerived, esriGPParameterDirection.esriGPParameterDirectionOutput);
            this._outputTableParameter.AddDependency(this._inputTableParameter);
            return new SoldeVikGPParameterBase[] {
                this._inputTableParameter,
                this._foldFieldsParameter,
                this._outputTableParameter };
        }

        public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message) {
            IAttributeTable r = this._inputTableParameter.Table;
            // Both the wrapper and its underlying table are checked, since either may be missing.
            // The tool returns before any executor is created.
            if (r == null || r.AttributeTable == null) {
                // If we can't read the input table/feature layer then report an error
                message.AddError(0, Resources.MissingInputFields);
                return;
            }

            List<String> fieldList = this._foldFieldsParameter.SelectedFields;
            // A selection holding only empty names, for example ["", null], counts as no
            // selection, so an error is reported and nothing is deleted.
            if (fieldList == null || fieldList.Count == 0 || fieldList.All(String.IsNullOrEmpty)) {
                message.AddError(0, Resources.RemoveFieldsParamEmpty);
                return;
            }

            DropMultipleFieldsExecutor executer = new DropMultipleFieldsExecutor();
            try {
                executer.Table = r.AttributeTable;
                // The executor receives a read-only view over fieldList.
                executer.Fields = fieldList.AsReadOnly();
                executer.Execute(trackCancel);
            } catch (Exception e) {
                // The top message is reported first. If the exception is a
                // SoldeVikAggregateException, it is flattened and each inner message that is not
                // empty is added as its own error.
                message.AddError(0, e.Message);
                SoldeVikAggregateException ex = e as SoldeVikAggregateException;
                if (ex != null) {
                    SoldeVikAggregateException exflat = ex.Flatten();
                    for (int index = 0; index < exflat.InnerExceptions.Count; index++) {
                        if (!String.IsNullOrEmpty(exflat.InnerExceptions[index].Message)) {
                            message.AddError(0, exflat.InnerExceptions[index].Message);
                        }
                    }
                }
            }
            // This runs after the catch as well, so the summary appears even when execution
            // failed, for example "1 of 3" if the executor threw after one deletion. The second
            // count is the full list size, including any empty names.
            message.AddMessage(String.Format(Resources.DropMultipleFieldsDelOutput, executer.DeletedFieldCount, fieldList.Count));
        }
    }
}
