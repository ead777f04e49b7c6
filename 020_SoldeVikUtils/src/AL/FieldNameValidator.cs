/*
 * Checks a list of proposed field names and types against names that must stay reserved, against
 * one another and against the fields of an existing table, and gives each clash a numbered suffix.
 * A geodatabase field checker then tests the adjusted names, and any problem it reports is stored
 * by index. The result keeps parallel arrays of new names, error texts and flags for existing
 * fields that can take the values as they are. Callers then ask the user, through OK/Cancel
 * warning boxes, to confirm the renamings and the writes into existing fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Properties;

namespace SoldeVik.Utils.AL
{
    public static class FieldNameValidator
    {
        /// <summary>
        /// Immutable pair of a field name and its geodatabase field type.
        /// </summary>
        public class FieldDescription
        {
            public FieldDescription(string name, esriFieldType type)
            {
                Name = name;
                Type = type;
            }

            public string Name { get; private set; }

            public esriFieldType Type { get; private set; }
        }

        /// <summary>
        /// Holds per-field outcomes in arrays that all share the index of the original description
        /// list.
        /// </summary>
        public class ValidationResult
        {
            public ValidationResult(IEnumerable<FieldDescription> fieldDescriptions)
            {
                // The input is copied to an array once; NewNames start equal to the original
                // names, Errors start empty and no field is marked writable, so an untouched entry
                // means no change.
                OriginalFieldsDescriptions = fieldDescriptions.ToArray();
                var range = Enumerable.Range(0, OriginalFieldsDescriptions.Length);
                NewNames = range.Select(i => OriginalFieldsDescriptions[i].Name).ToArray();
                Errors = range.Select(i => string.Empty).ToArray();
                CanWriteToExisting = range.Select(i => false).ToArray();
            }

            public FieldDescription[] OriginalFieldsDescriptions { get; private set; }

            /// <summary>
            /// Built anew on each read by pairing the current NewNames with the original types, so
            /// later edits to NewNames show up here.
            /// </summary>
            public FieldDescription[] FixedFieldsDescriptions
            {
                get
                {
                    return Enumerable.Range(0, OriginalFieldsDescriptions.Length).Select(
                        i => new FieldDescription(NewNames[i], OriginalFieldsDescriptions[i].Type)).ToArray();
                }
            }

            public string[] NewNames { get; private set; }

            public string[] Errors { get; private set; }

            public bool[] CanWriteToExisting { get; private set; }

            /// <summary>
            /// Asks the user to confirm the renamings and runs the callbacks only on OK; returns
            /// false on Cancel and true when confirmed or when nothing remains to list.
            /// </summary>
            public bool ProcessAutoRenaming<TagType>(
                Func<int, TagType> tagCreator, Func<TagType, object> fieldNameDescriptionGetter,
                Action<IEnumerable<NamesDescriptor<TagType>>> autoRenamingFunction, IWin32Window messageBoxOwner,
                Action sideAutoRenamingFunction = null, Func<string, string> autoRenamingListProcessor = null)
            {
                // Only entries whose name changed are kept; the query is deferred, so tagCreator
                // runs again when autoRenamingFunction enumerates it.
                var namesDescriptors = Enumerable.Range(0, OriginalFieldsDescriptions.Length).Select(
                    i => new NamesDescriptor<TagType>(OriginalFieldsDescriptions[i].Name, NewNames[i], tagCreator(i)))
                    .Where(namesDescriptor => namesDescriptor.OldName != namesDescriptor.NewName);
                // One line per renamed field, holding the old name, the caller's description of
                // its tag and the new name, joined by newlines.
                string names = string.Join(
                    Environment.NewLine,
                    namesDescriptors.Select(namesDescriptor => string.Format(
                        global::IxdaVan.StringLookup.blr("", 59707), namesDescriptor.OldName, 
                        fieldNameDescriptionGetter(namesDescriptor.Tag), namesDescriptor.NewName)).ToArray());
                // The optional processor may rewrite the list; if it returns null or empty, no
                // dialog is shown and no callback runs.
                if (autoRenamingListProcessor != null)
                    names = autoRenamingListProcessor(names);
                if (!string.IsNullOrEmpty(names))
                {
                    if (
                        ShowManySelectProblemsMessageBox(
                            messageBoxOwner, string.Format(
                                Resources.LocalizedText11, names)) != 
                        DialogResult.OK)
                        return false;
                    autoRenamingFunction(namesDescriptors);
                    if (sideAutoRenamingFunction != null)
                        sideAutoRenamingFunction();
                }
                return true;
            }

            /// <summary>
            /// Lists every field marked as writable into an existing field and asks for
            /// confirmation; returns true when there is none or the user presses OK.
            /// </summary>
            public bool ProcessValuesRewriting(IWin32Window messageBoxOwner)
            {
                var newLine = Environment.NewLine;
                string writeToCombined = string.Join(newLine, Enumerable.Range(0, OriginalFieldsDescriptions.Length).
                    Select(x => ValuesRewritingMessage(x)).Where(s => !string.IsNullOrEmpty(s)).ToArray());
                var writeTo = writeToCombined;
                return string.IsNullOrEmpty(writeTo) || ShowManySelectProblemsMessageBox(
                    messageBoxOwner, string.Format(
                        Resources.LocalizedText12, writeTo)) == DialogResult.OK;
            }

            private DialogResult ShowManySelectProblemsMessageBox(IWin32Window messageBoxOwner, string message)
            {
                return MessageBox.Show(
                    messageBoxOwner, message, Resources.LocalizedText62, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning);
            }

            /// <summary>
            /// Gives null for fields not marked writable, so they drop out of the joined list.
            /// </summary>
            private string ValuesRewritingMessage(int i)
            {
                return CanWriteToExisting[i]
                           ? string.Format(
                               global::IxdaVan.StringLookup.blr("", 58994), NewNames[i],
                               OriginalFieldsDescriptions[i].Type)
                           : null;
            }
        }

        /// <summary>
        /// Links a field's old and new name with a caller-defined tag, such as an index-based key
        /// created by tagCreator.
        /// </summary>
        public class NamesDescriptor<TagType>
        {
            public NamesDescriptor(string oldName, string newName, TagType tag)
            {
                OldName = oldName;
                NewName = newName;
                Tag = tag;
            }

            public string OldName { get; private set; }

            public string NewName { get; private set; }

            public TagType Tag { get; private set; }
        }

        /// <summary>
        /// Validates against an existing table: its fields are searched both by bare name and by
        /// the name qualified with the table's dataset name, and its workspace serves as both input
        /// and validation workspace of the checker.
        /// </summary>
        public static ValidationResult Validate(
            IEnumerable<FieldDescription> fieldsDescriptions, IEnumerable<string> constantFieldNames, ITable table)
        {
            var fields = table.Fields;
            var workspace = ((IDataset)table).Workspace;
            return Validate(
                fieldsDescriptions, constantFieldNames, fields, workspace, workspace,
                new[] { string.Empty, DatasetUtils.GetQualifiedDatasetName(workspace, ((IDataset)table).Name) });
        }

        /// <summary>
        /// Validates names for a new class: no existing fields are searched, and if a class
        /// description is given its required field names are added to the reserved names so new
        /// fields never take them.
        /// </summary>
        public static ValidationResult Validate(
            IEnumerable<FieldDescription> fieldsDescriptions, IEnumerable<string> constantFieldNames,
            IWorkspace workspace, IObjectClassDescription newClassDescription = null)
        {
            if (constantFieldNames == null)
                constantFieldNames = Enumerable.Empty<string>();
            if (newClassDescription != null)
                constantFieldNames = constantFieldNames.Concat(
                    FieldExtensionMethods.AsEnumerable(newClassDescription.RequiredFields).Select(field => field.Name));
            return Validate(fieldsDescriptions, constantFieldNames, new FieldsClass(), null, workspace, null);
        }

        /// <summary>
        /// Runs the renaming pass first, then passes the renamed fields to the field checker, which
        /// adds its errors to the same result object.
        /// </summary>
        private static ValidationResult Validate(
            IEnumerable<FieldDescription> fieldsDescriptions, IEnumerable<string> constantFieldNames, IFields fields,
            IWorkspace inputWorkspace, IWorkspace validateWorkspace, string[] prefixes = null)
        {
            var descriptions = fieldsDescriptions.ToArray();
            // An empty prefix means fields are searched by bare name only.
            if (prefixes == null || prefixes.Length == 0)
                prefixes = new[] { string.Empty };
            if (constantFieldNames == null)
                constantFieldNames = Enumerable.Empty<string>();
            var result = Validate(constantFieldNames, descriptions, fields, prefixes);
            return Validate(result, result.FixedFieldsDescriptions, fields, inputWorkspace, validateWorkspace);
        }

        /// <summary>
        /// Uses the geodatabase field checker; checkedFields is built in description order, so each
        /// error's FieldIndex is the same as the result array index.
        /// </summary>
        private static ValidationResult Validate(
            ValidationResult result, FieldDescription[] descriptions, IFields fields, IWorkspace inputWorkspace,
            IWorkspace validateWorkspace)
        {
            if (result == null)
                result = new ValidationResult(descriptions);
            var checker = new FieldCheckerClass();
            if (inputWorkspace != null)
                checker.InputWorkspace = inputWorkspace;
            if (validateWorkspace != null)
                checker.ValidateWorkspace = validateWorkspace;
            // Each field is built as editable and nullable so that the checker judges only the
            // name and type.
            var checkedFields = new FieldsClass();
            for (var index = 0; index < descriptions.Length; ++index)
                checkedFields.AddField(Field(descriptions[index].Name, descriptions[index].Type));
            IEnumFieldError fieldErrors;
            IFields fixedFields;
            checker.Validate(checkedFields, out fieldErrors, out fixedFields);
            if (fieldErrors == null)
                return result;
            IFieldError fieldError;
            while ((fieldError = fieldErrors.Next()) != null)
            {
                if (fieldError.FieldError == esriFieldNameErrorType.esriNoFieldError)
                    continue;
                var error = string.Empty;
                // Error kinds other than these three leave an empty error text for that field.
                switch (fieldError.FieldError)
                {
                    case esriFieldNameErrorType.esriSQLReservedWord:
                        error = Resources.LocalizedText10;
                        break;
                    case esriFieldNameErrorType.esriInvalidCharacter:
                        error = Resources.LocalizedText08;
                        break;
                    case esriFieldNameErrorType.esriInvalidFieldNameLength:
                        error = Resources.LocalizedText09;
                        break;
                }
                result.Errors[fieldError.FieldIndex] = error;
            }
            return result;
        }

        /// <summary>
        /// Gives each description a name unused by the reserved names, the other descriptions and
        /// earlier picks, or reuses an existing compatible field.
        /// </summary>
        private static ValidationResult Validate(
            IEnumerable<string> usedNames, FieldDescription[] descriptions, IFields fields, string[] prefixes)
        {
            var result = new ValidationResult(descriptions);
            for (var index = 0; index < descriptions.Length; ++index)
            {
                var description = descriptions[index];
                var baseName = description.Name;
                var newName = baseName;
                // Other descriptions with the very same name are left out here; duplicates are
                // still separated through usedNames, which grows with each chosen name. Example:
                // descriptions A and A give A for the first, then A clashes with usedNames for the
                // second and it becomes A plus separator plus 1.
                var takenNames = usedNames.Concat(
                    descriptions.Where(other => other != description && other.Name != description.Name)
                        .Select(other => other.Name)).Where(name => !string.IsNullOrEmpty(name));
                // The suffix grows on every retry, so the first renaming uses 1, the next 2, and
                // so on until a name passes.
                for (var suffix = 1; ; ++suffix)
                {
                    // Matching ignores case, so "Name" and "NAME" clash.
                    if (takenNames.Any(name => NamesEqual(name, newName)))
                        newName = string.Concat(baseName, global::IxdaVan.StringLookup.blr("", 63665), suffix);
                    else
                    {
                        // Each prefix is tried in order, bare name for an empty prefix or
                        // prefix-formatted name otherwise; the first index found wins, else -1.
                        var fieldIndex = fields != null
                            ? prefixes.Select(prefix => fields.FindField(
                                string.IsNullOrEmpty(prefix)
                                    ? newName
                                    : string.Format(global::IxdaVan.StringLookup.blr("", 61279), prefix, newName)))
                                .FirstOrValue(found => found >= 0, -1)
                            : -1;
                        var existingField = fieldIndex >= 0 ? fields.get_Field(fieldIndex) : null;
                        // No existing field with this name means the name is free.
                        if (existingField == null)
                            break;
                        // An existing field is reused only if it is editable and its type check
                        // returns 0; otherwise the loop moves to the next suffix.
                        if (existingField.Editable &&
                            FieldExtensionMethods.CheckTypeCompatibility(description.Type, existingField.Type) == 0)
                        {
                            result.CanWriteToExisting[index] = true;
                            break;
                        }
                        newName = string.Concat(baseName, global::IxdaVan.StringLookup.blr("", 63665), suffix);
                    }
                }
                result.NewNames[index] = newName;
                // The chosen name is reserved for all later descriptions.
                usedNames = usedNames.Concat(new[] { newName });
            }
            return result;
        }

        private static IField Field(string name, esriFieldType type)
        {
            return new FieldClass { AliasName = name, Editable = true, IsNullable = true, Name = name, Required = false, Type = type };
        }

        /// <summary>
        /// Compares with invariant culture, ignoring case.
        /// </summary>
        private static bool NamesEqual(string first, string second)
        {
            return first.Equals(second, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the first element matching the predicate, or defaultValue if none match; the
        /// source is enumerated up to twice.
        /// </summary>
        private static T FirstOrValue<T>(this IEnumerable<T> source, Func<T, bool> predicate, T defaultValue)
        {
            return source.Any(predicate) ? source.First(predicate) : defaultValue;
        }
    }
}
