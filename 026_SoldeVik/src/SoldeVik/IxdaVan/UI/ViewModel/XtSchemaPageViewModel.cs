/*
 * Drives a wizard page where the user defines a tool's output field schema, held in a
 * SchemaDefinitionViewModel. The constructor subscribes to the schema model's shape, field and
 * error events, then fills the fields. In edit mode they come from the input table's fields,
 * checked against the output workspace; otherwise defaults are used. Each field or shape change
 * saves the schema to a new temporary file, whose path becomes the Schema file parameter, and then
 * revalidates. Changes to the table or output dataset parameter either re-run initialization or
 * replace the workspace rules helper, and UpdateErrors merges the tool's validation with the
 * schema model's own messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.ModifyTable;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtSchemaPageViewModel : XtBaseParamPageVM
    {
        /// <summary>
        /// Set once InitializeFields finishes a pass. After that, output dataset changes only
        /// refresh the workspace helper. In edit mode with no output workspace and default output
        /// generation off, a further initialization is skipped.
        /// </summary>
        private bool _isFieldsInitialized;
        /// <summary>
        /// Last seen value of SchemaDefinition.HasShapeField, so OnShapeFieldChanged acts only when
        /// the value actually flips. It starts false.
        /// </summary>
        private bool _hasShapeField;
        private bool _isInEditMode;
        /// <summary>
        /// PathName of the output workspace that WorkspaceHelper was last built for. Null means no
        /// workspace.
        /// </summary>
        private string _workspaceName;
        /// <summary>
        /// Guard that makes a nested call to InitializeFields return at once while one is already
        /// running. It is cleared in a finally block.
        /// </summary>
        private bool _initialization;

        public XtSchemaPageViewModel(IXtTool tool,
            XtBaseToolVM toolVM,
            bool editing,
            bool canUseGeometryField = true)
            : base(tool, toolVM, IxdaVanEncryption.Get("kIwrgIqsjpVzk720")/*Schema*/)
        {
            _isInEditMode = editing;

            // The schema model's owner title is this page's title, a fixed suffix and the tool's
            // display name.
            SchemaDefinition = new SchemaDefinitionViewModel(tool, toolVM) {OwnerTitle = Title + IxdaVanEncryption.Get("wIfECKQ=")/*" for: "*/ + tool.DisplayName, CanUseGeometryField = canUseGeometryField};

            SchemaDefinition.ShapeFieldChanged += OnShapeFieldChanged;
            SchemaDefinition.FieldsChanged += OnFieldsChanged;
            SchemaDefinition.ErrorsChanged += OnErrorsChanged;

            // Runs after the subscriptions, so events the schema model raises while being filled
            // reach this page's handlers.
            InitializeFields();
        }

        

        /// <summary>
        /// Rewrites the schema file and revalidates on every field edit. For an XtModifyTableTool
        /// it also recomputes two flags: whether any source field has a domain, and whether a
        /// source field is the table's subtype field. It asks the tool to rebuild its parameters
        /// only when one of them changed.
        /// </summary>
        private void OnFieldsChanged(object sender, EventArgs e)
        {
            UpdateSchemaParameter();

            UpdateErrors();


            XtModifyTableTool tool;
            if ((tool = Tool as XtModifyTableTool) != null)
            {

                // Collects the source fields of those output fields whose value is taken from
                // another field and whose source is set.
                List<XtFieldViewModelSimple> calculatedFields =
                    SchemaDefinition.FieldsCollection.Where(f => f.ValueSource == FieldValueSourceType.Field && f.SourceField != null)
                        .Select(f => f.SourceField).ToList();
                bool oldFieldSourceHasDomains = tool.FieldSourcesHasDomains;
                tool.FieldSourcesHasDomains = calculatedFields.Any(f => f.Model.Domain != null);
                bool oldFieldSourcesHasSubtypes = tool.FieldSourcesHasSubtypes;
                var tableParameters = (XtTableViewParameter)_toolVM.Parameters[IxdaVanEncryption.Get("v5AhSIU=")/*Table*/];
                var subtypeFieldName = tableParameters.SubtypeFieldName;
                // With no subtype field named, FieldSourcesHasSubtypes keeps its previous value.
                if (!string.IsNullOrWhiteSpace(subtypeFieldName))
                {
                    // The match is culture-invariant and ignores case, so "SubType" matches
                    // "SUBTYPE".
                    tool.FieldSourcesHasSubtypes =
                        calculatedFields.Any(a => string.Compare(a.Name, subtypeFieldName, StringComparison.InvariantCultureIgnoreCase) == 0);
                }

                // Parameters are rebuilt only on a real change of either flag.
                if ((oldFieldSourceHasDomains != tool.FieldSourcesHasDomains)
                    || (oldFieldSourcesHasSubtypes != tool.FieldSourcesHasSubtypes))
                {
                    tool.UpdateParameters(_toolVM.Parameters);
                }
            }
        }

        public SchemaDefinitionViewModel SchemaDefinition { get; }

        /// <summary>
        /// Passes the coordinate system parameter's value to the schema model. It does nothing when
        /// the tool has no such parameter.
        /// </summary>
        public void UpdateFields()
        {
            if (CoordinateSystemParameter != null)
            {
                SchemaDefinition.UpdateSpatialReference(CoordinateSystemParameter.CoordinateSystem);
            }
        }

        public void UpdateSchema()
        {
            UpdateSchemaParameter();

            UpdateErrors();
        }

        /// <summary>
        /// Deletes the previous schema file if it still exists, then saves the current fields under
        /// a new unique temporary name. Because of this, every call gives the Schema parameter a
        /// different path.
        /// </summary>
        private void UpdateSchemaParameter()
        {
            string fileName = SchemaParameter.FullName;

            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            // Path.GetTempFileName supplies a unique name, and its extension is replaced with the
            // one marked xml.
            fileName = Path.ChangeExtension(Path.GetTempFileName(),
                IxdaVanEncryption.Get("AwIVTwAl")/*xml*/);
            SchemaDefinition.SaveToFile(fileName, SchemaDefinition.GetXtFields());
            SchemaParameter.FullName = fileName;
        }

        /// <summary>
        /// Null when the tool has no Table parameter. Otherwise the explicit cast throws if the
        /// parameter is of another type.
        /// </summary>
        private IXtDataSourceParameter InputDatasetParameter
        {
            get
            {
                if (((XtParameters)_toolVM.Parameters).Contains(IxdaVanEncryption.Get("v5AhSIU=")/*Table*/)) return (IXtDataSourceParameter) _toolVM.Parameters[IxdaVanEncryption.Get("v5AhSIU=")/*Table*/];

                return null;
            }
        }

        private XtDatasetParameter OutputDatasetParameter
        {
            get { return ((XtParameters)_toolVM.Parameters).Contains(IxdaVanEncryption.Get("iwrthJyVM0x9MZJhj1iHNA==")/*OutputDatasetName*/) ? (XtDatasetParameter) _toolVM.Parameters[IxdaVanEncryption.Get("iwrthJyVM0x9MZJhj1iHNA==")/*OutputDatasetName*/] : null; }
        }

        private XtCoordinateSystemParameter CoordinateSystemParameter
        {
            get { return ((XtParameters)_toolVM.Parameters).Contains(IxdaVanEncryption.Get("ukiIDCIVMEylDyUwHEcxfw==")/*CoordinateSystem*/) ? (XtCoordinateSystemParameter) _toolVM.Parameters[IxdaVanEncryption.Get("ukiIDCIVMEylDyUwHEcxfw==")/*CoordinateSystem*/] : null; }
        }

        /// <summary>
        /// Unlike the other accessors, this one has no Contains check, so the Schema parameter must
        /// exist.
        /// </summary>
        private IXtFileParameter SchemaParameter
        {
            get { return (IXtFileParameter) _toolVM.Parameters[IxdaVanEncryption.Get("kIwrgIqsjpVzk720")/*Schema*/]; }
        }

        /// <summary>
        /// The page is complete when the base check passes and, if a workspace helper exists, the
        /// helper accepts the current field set. With no output workspace the helper is null and
        /// the extra check is skipped.
        /// </summary>
        public override bool Complete
        {
            get
            {
                if (!base.Complete) return false;

                if (SchemaDefinition.WorkspaceHelper == null) return true;

                var xtOutputFields = XtAoFactory.Instance.ConstructXtFields();
                xtOutputFields.Add(SchemaDefinition.GetXtFields());
                return SchemaDefinition.WorkspaceHelper.CanCreateDataset(xtOutputFields);
            }
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtSchemaPage();
        }

        /// <summary>
        /// Detaches all three handlers before disposing the schema model, so its events stop
        /// reaching this page. Nothing is done a second time once IsDisposed is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (SchemaDefinition != null)
                    {
                        SchemaDefinition.ShapeFieldChanged -= OnShapeFieldChanged;
                        SchemaDefinition.ErrorsChanged -= OnErrorsChanged;
                        SchemaDefinition.FieldsChanged -= OnFieldsChanged;
                        SchemaDefinition.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A change to the Table value, or one with no property name, re-runs initialization. An
        /// output dataset change initializes the fields if that has not happened yet, and otherwise
        /// only refreshes the workspace helper. Every call, for any parameter, ends by
        /// revalidating.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            if (parameter.Name == IxdaVanEncryption.Get("v5AhSIU=")/*Table*/)
            {
                if (string.IsNullOrEmpty(paramPropertyName) ||
                    string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0)
                {
                    InitializeFields();
                }
            }
            else if (parameter.Name == IxdaVanEncryption.Get("iwrthJyVM0x9MZJhj1iHNA==")/*OutputDatasetName*/ && (string.IsNullOrEmpty(paramPropertyName) ||
                                                                string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.ValueAsText) ==
                                                                0))
            {
                if (!_isFieldsInitialized)
                {
                    InitializeFields();
                }
                else
                {
                    var outputParameter = OutputDatasetParameter;
                    var outputWorkspace = outputParameter == null ? null : outputParameter.Workspace;
                    UpdateWorkspaceHelper(outputWorkspace);
                }
            }

            UpdateErrors();
        }

        /// <summary>
        /// Edit mode builds the fields from the input table. If the input is missing, has no fields
        /// or fails validation, the method returns before setting _isFieldsInitialized, so a later
        /// parameter change tries again.
        /// </summary>
        private void InitializeFields()
        {
            if (_initialization)
            {
                return;
            }

            try
            {
                _initialization = true;

                if (_isInEditMode)
                {
                    var outputParameter = OutputDatasetParameter;
                    var outputWorkspace = outputParameter == null ? null : outputParameter.Workspace;
                    // Without an output workspace or default output generation, fields already
                    // built are left untouched.
                    if ((outputWorkspace == null) && (!XtSingleton<XtBehaviorTool>.Instance.GenerateDefaultOutputValue))
                    {
                        if (_isFieldsInitialized)
                        {
                            return;
                        }
                    }

                    var inputParameter = InputDatasetParameter as XtTableViewParameter;
                    if (inputParameter == null) return;
                    var inputFields = inputParameter.Fields;
                    if (inputFields == null)
                    {
                        // Clears the schema model when the input table has no fields.
                        SchemaDefinition.Reset();
                        return;
                    }

                    if (_tool.ValidateParameter(InputDatasetParameter, _toolVM.Parameters).HasErrors)
                    {
                        SchemaDefinition.Reset();
                        return;
                    }

                    UpdateWorkspaceHelper(outputWorkspace);

                    IXtFields xtInputFields = XtAoFactory.Instance.ConstructXtFields();
                    // Hidden fields are dropped, but OID and geometry fields are kept even when
                    // not visible.
                    xtInputFields.Add(inputFields.Where(x => x.IsVisible || (x.Type == XtFieldType.XtOID) || (x.Type == XtFieldType.XtGeometry)));

                    // -1 means no length field. A found index marks a position to drop from the
                    // validation results below.
                    int lengthFieldIndex = -1;
                    string lengthFieldName = inputParameter.LengthFieldName;
                    if (!string.IsNullOrWhiteSpace(lengthFieldName))
                    {
                        lengthFieldIndex = xtInputFields.Find(lengthFieldName);
                    }

                    int areaFieldIndex = -1;
                    string areaFieldName = inputParameter.AreaFieldName;
                    if (!string.IsNullOrWhiteSpace(areaFieldName))
                    {
                        areaFieldIndex = xtInputFields.Find(areaFieldName);
                    }

                    IXtFields xtOutputFields = xtInputFields;

                    if (outputWorkspace != null)
                    {
                        // Shapefile output resets both indices to -1, so length and area fields
                        // are kept there instead of dropped.
                        if (outputWorkspace.IsShapefileWks())
                        {
                            lengthFieldIndex = areaFieldIndex = -1;
                        }

                        // Validates the fields against the output and input workspaces and skips
                        // results by position. For example, with the length field at index 3 and
                        // the area field at index 5, the fourth and sixth results are dropped.
                        var validationResults = xtInputFields.Validate(outputWorkspace, inputParameter.Workspace).Where((a, b) =>
                            (b != lengthFieldIndex) && (b != areaFieldIndex)).ToList();
                        xtOutputFields = XtAoFactory.Instance.ConstructXtFields();
                        xtOutputFields.Add(validationResults.Select(XtModifyTableTool.GetField));
                    }

                    // Both the adjusted output fields and the unfiltered input fields are passed
                    // to the schema model.
                    SchemaDefinition.Initialize(xtOutputFields, xtInputFields);
                }
                else
                {
                    SchemaDefinition.AddDefaultFields();
                }

                _isFieldsInitialized = true;

                UpdateErrors();
            }
            finally
            {
                _initialization = false;
            }
        }

        /// <summary>
        /// Rebuilds the rules helper only when the workspace path changes, so two workspaces with
        /// the same PathName keep one helper. A null workspace clears it.
        /// </summary>
        private void UpdateWorkspaceHelper(IXtWorkspace outputWorkspace)
        {
            var newWorkspaceName = outputWorkspace == null ? null : outputWorkspace.PathName;
            if (_workspaceName == newWorkspaceName) return;
            _workspaceName = newWorkspaceName;
            SchemaDefinition.WorkspaceHelper = outputWorkspace == null ? null : global::IxdaVan.WorkspaceFieldRules.Create(outputWorkspace);
        }

        public string FieldName { get; set; }

        /// <summary>
        /// Reacts only when the shape field appears or disappears. It then rewrites the schema file
        /// and has the tool rebuild its parameters before revalidating.
        /// </summary>
        private void OnShapeFieldChanged(object sender, EventArgs e)
        {
            bool hasShapeField = SchemaDefinition.HasShapeField;
            if (_hasShapeField == hasShapeField) return;
            _hasShapeField = hasShapeField;
            UpdateSchemaParameter();
            _tool.UpdateParameters(_toolVM.Parameters);
            UpdateErrors();
        }

        private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            UpdateErrors();
        }

        /// <summary>
        /// Errors combine the tool's validation of the Schema parameter with the schema model's
        /// error lines, and blank lines are dropped by the split. Warnings are collected only when
        /// there are no errors; otherwise an empty list is set. The tool view model and this page
        /// then raise their change notifications.
        /// </summary>
        private void UpdateErrors()
        {
            IXtValidationResult result = _tool.ValidateParameter(SchemaParameter, _toolVM.Parameters);

            IEnumerable<string> errors = result == null ? null : result.Errors;
            List<string> allErrors = new List<string>();
            if (errors != null)
            {
                allErrors.AddRange(errors);
            }

            allErrors.AddRange(
                SchemaDefinition.Error.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries));
            Messages.SetErrors(IxdaVanEncryption.Get("kIwrgIqsjpVzk720")/*Schema*/, allErrors);

            List<string> allWarnings = new List<string>();
            if (!allErrors.Any())
            {
                IEnumerable<string> warnings = result == null ? null : result.Warnings;
                if (warnings != null)
                {
                    allWarnings.AddRange(warnings);
                }

                allWarnings.AddRange(
                    SchemaDefinition.Warning.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries));
            }

            Messages.SetWarnings(IxdaVanEncryption.Get("kIwrgIqsjpVzk720")/*Schema*/, allWarnings);

            _toolVM.OnErrorPropertyChange();
            _toolVM.OnWarningPropertyChange();
            OnErrorsChanged("");
            // The property name passed here comes from IxdaVanEncryption.Get with a key that
            // differs from the Table key.
            OnPropertyChanged(IxdaVanEncryption.Get("V5AhSIU="));
        }

    }
}
