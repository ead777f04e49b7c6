/*
 * Builds a new table in a workspace and fills it with near results for the layer held in a
 * NearRunContext. Run first creates the table, dropping any table with the same corrected name.
 * The table gets the required object-class fields plus one field per enabled option, and each new
 * field's index is recorded in a NearFieldIndexesHolder. It then hands the table, those indexes,
 * the layers and the options to a NearConverter. The order matters, because the converter is given
 * the table and the indexes before it runs.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.IxdaVan.Tools.Near;

    internal sealed class NearTableBuilder
    {
        private readonly NearRunContext m_Context;
        private readonly NearOptions m_Holder;
        private readonly NearFieldIndexesHolder m_NearFieldHolder;
        private ITable m_OutputTable;
        private bool m_Succeeded;

        /// <summary>
        /// Settings is read once here and kept. Later replacing context.Settings is not seen by
        /// AddOutputFields, while Convert reads context.Settings afresh.
        /// </summary>
        public NearTableBuilder(NearRunContext context)
        {
            this.m_NearFieldHolder = new NearFieldIndexesHolder();
            this.m_Context = context;
            this.m_Holder = context.Settings;
        }

        public bool Succeeded
        {
            get
            {
                return this.m_Succeeded;
            }
            set
            {
                this.m_Succeeded = value;
            }
        }

        /// <summary>
        /// CreateOutputTable must come first. Until it runs, m_OutputTable is null and the index
        /// holder is unfilled, and Convert passes both straight to the converter.
        /// </summary>
        public void Run(ITrackCancel trackCancel)
        {
            this.CreateOutputTable();
            this.Convert(trackCancel);
        }

        private void Convert(ITrackCancel trackCancel)
        {
            // The context's layer is cast to IAttributeTable, so it must also implement that
            // interface or the cast throws.
            NearConverter converter = new NearConverter((IAttributeTable) this.m_Context.FeatureLayer, this.m_Context.UseSelection);
            converter.OutputTable = this.m_OutputTable;
            converter.FieldIndexes = this.m_NearFieldHolder;
            converter.FeatureLayers = this.m_Context.FeatureLayers;
            converter.Parameters = this.m_Context.Settings;
            converter.Run(trackCancel, null);
            // Succeeded ends up holding whatever LabelTrimmed reports after the run. Nothing else
            // in this class sets it.
            this.Succeeded = converter.LabelTrimmed;
        }

        private void CreateOutputTable()
        {
            IWorkspace workspace = (IWorkspace) this.m_Context.Workspace;
            // The name is corrected before the existence check, so the check and the drop below
            // look for the same name that CreateTable will use.
            string tableName = SoldeVik.Utils.AL.DatasetUtils.CorrectDatasetName(workspace, this.m_Context.OutputName.Trim(), true);
            // An existing table with that name is removed first, so a rerun replaces earlier
            // output instead of colliding with it on creation.
            if (SoldeVik.Utils.AL.DatasetUtils.NameExists(workspace, esriDatasetType.esriDTTable, tableName))
            {
                SoldeVik.Utils.AL.DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTTable, tableName);
            }
            // Starting from the required fields of a plain object class gives the table its object
            // ID field before the option fields are appended.
            IFields fields = new ObjectClassDescriptionClass().RequiredFields;
            this.AddOutputFields(fields);
            this.m_OutputTable = SoldeVik.Utils.AL.TableUtils.CreateTable(workspace, tableName, fields, "");
        }

        /// <summary>
        /// Each index is taken with FindField on this same collection right after the field is
        /// added. The indexes are therefore positions within the collection that CreateOutputTable
        /// then passes to CreateTable.
        /// </summary>
        public void AddOutputFields(IFields fields)
        {
            IFieldsEdit fieldsEdit = (IFieldsEdit) fields;
            // Each enabled option adds one field, named by a paired option property, and stores
            // its index in a holder slot. For example, UseGeodesic adds a double field named by
            // OutputPath, and its index goes to Distance.
            if (this.m_Holder.UseGeodesic)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.OutputPath, esriFieldType.esriFieldTypeDouble, 0));
                this.m_NearFieldHolder.Distance = fieldsEdit.FindField(this.m_Holder.OutputPath);
            }
            if (this.m_Holder.AppendToTable)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.TableName, esriFieldType.esriFieldTypeInteger, 0));
                this.m_NearFieldHolder.Fid = fieldsEdit.FindField(this.m_Holder.TableName);
            }
            if (this.m_Holder.UseInputYField)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.InputYFieldName, esriFieldType.esriFieldTypeInteger, 0));
                this.m_NearFieldHolder.InputFid = fieldsEdit.FindField(this.m_Holder.InputYFieldName);
            }
            // This is the only text field and the only one given a non-zero length. Every other
            // field gets length 0.
            if (this.m_Holder.OverwriteExisting)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.InputFieldName, esriFieldType.esriFieldTypeString, 0xfe));
                this.m_NearFieldHolder.DatasetPath = fieldsEdit.FindField(this.m_Holder.InputFieldName);
            }
            if (this.m_Holder.UseInputFid)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.InputFidField, esriFieldType.esriFieldTypeDouble, 0));
                this.m_NearFieldHolder.X = fieldsEdit.FindField(this.m_Holder.InputFidField);
            }
            if (this.m_Holder.UseDatasetPath)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.DatasetPathField, esriFieldType.esriFieldTypeDouble, 0));
                this.m_NearFieldHolder.Y = fieldsEdit.FindField(this.m_Holder.DatasetPathField);
            }
            if (this.m_Holder.UseAngleField)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.AngleFieldName, esriFieldType.esriFieldTypeDouble, 0));
                this.m_NearFieldHolder.InputX = fieldsEdit.FindField(this.m_Holder.AngleFieldName);
            }
            if (this.m_Holder.UseDistanceAlongField)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.DistanceAlongFieldName, esriFieldType.esriFieldTypeDouble, 0));
                this.m_NearFieldHolder.InputY = fieldsEdit.FindField(this.m_Holder.DistanceAlongFieldName);
            }
            if (this.m_Holder.UseXField)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.XFieldName, esriFieldType.esriFieldTypeDouble, 0));
                this.m_NearFieldHolder.Angle = fieldsEdit.FindField(this.m_Holder.XFieldName);
            }
            if (this.m_Holder.UseYField)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.YFieldName, esriFieldType.esriFieldTypeDouble, 0));
                this.m_NearFieldHolder.DistanceAlong = fieldsEdit.FindField(this.m_Holder.YFieldName);
            }
            if (this.m_Holder.UseInputXField)
            {
                fieldsEdit.AddField(CreateField(this.m_Holder.InputXFieldName, esriFieldType.esriFieldTypeSmallInteger, 0));
                this.m_NearFieldHolder.LineSide = fieldsEdit.FindField(this.m_Holder.InputXFieldName);
            }
        }

        /// <summary>
        /// Builds an editable field with the given name, type and length. Every caller except the
        /// string field passes a length of 0.
        /// </summary>
        private static IField CreateField(string fieldName, esriFieldType fieldType, int fieldLength = 0)
        {
            FieldClass field = new FieldClass();
            ((IFieldEdit) field).Name_2 = fieldName;
            ((IFieldEdit) field).Editable_2 = true;
            ((IFieldEdit) field).Type_2 = fieldType;
            ((IFieldEdit) field).Length_2 = fieldLength;
            return field;
        }
    }
}
