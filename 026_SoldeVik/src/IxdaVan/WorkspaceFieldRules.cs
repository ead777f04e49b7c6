/*
 * Describes, for one workspace, which field types it accepts and which field properties can be
 * edited for each type, along with name-length, field-count, domain and message values. Instances
 * come only from Create. Its private constructor reads all of these values from the workspace
 * once, through InitProperties, so they are a snapshot taken at construction. InitProperties picks
 * one of three per-type property lists, or an empty one, by workspace kind and stores the result
 * in a dictionary keyed by supported type, which GetFieldPropertyTypes then reads. Reserved names,
 * validation and dataset capacity are instead passed to the workspace on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;

namespace IxdaVan
{
    /// <summary>
    /// Information about the constraints of a workspace that apply to modification of fields.
    /// </summary>
    internal sealed class WorkspaceFieldRules
    {
        /// <summary>
        /// The workspace every rule is read from; it is checked for null in the constructor and
        /// kept for the checks that delegate to it after construction.
        /// </summary>
        [NotNull]
        private readonly IXtWorkspace _workspace;
        /// <summary>
        /// Maps each supported field type, and only those, to its editable properties; it is filled
        /// once in InitProperties and read by GetFieldPropertyTypes.
        /// </summary>
        private IDictionary<XtFieldType, IReadOnlyCollection<FieldPropertyType>> _fieldTypeToProperties;

        private bool _isShapefile;
        private bool _isSdeWorkspace;
        private int _maxFieldNameLength;
        private int? _maxFieldCount;
        private string _primaryMessage;
        private string _secondaryMessage;
        private IReadOnlyList<XtDomain> _domains;
        private IReadOnlyList<XtFieldType> _supportedFieldTypes;

        /// <summary>
        /// Being private, this is reached only through Create; the null check runs before
        /// InitProperties because that method calls into the workspace straight away.
        /// </summary>
        private WorkspaceFieldRules([NotNull] IXtWorkspace workspace)
        {
            if (workspace == null)
            {
                throw new ArgumentNullException(nameof(workspace));
            }

            _workspace = workspace;
            // Every property below is assigned here and has a private setter, so later changes in
            // the workspace are not reflected in them.
            InitProperties();
        }

        public bool IsShapefile
        {
            get => _isShapefile;

            private set => _isShapefile = value;
        }

        public bool IsSdeWorkspace
        {
            get => _isSdeWorkspace;

            private set => _isSdeWorkspace = value;
        }

        /// <summary>
        /// When the workspace reports no limit this holds int.MaxValue, so a length comparison
        /// against it always passes and callers need not handle a missing value.
        /// </summary>
        public int MaxFieldNameLength
        {
            get => _maxFieldNameLength;

            private set => _maxFieldNameLength = value;
        }

        /// <summary>
        /// Unlike MaxFieldNameLength, a missing limit is kept as null here, so callers must handle
        /// the no-limit case themselves.
        /// </summary>
        public int? MaxFieldCount
        {
            get => _maxFieldCount;

            private set => _maxFieldCount = value;
        }

        /// <summary>
        /// Empty for shapefiles and the cannot-be-set text for every other workspace, while
        /// SecondaryMessage holds the same text for all workspaces.
        /// </summary>
        public string PrimaryMessage
        {
            get => _primaryMessage;

            private set => _primaryMessage = value;
        }

        public string SecondaryMessage
        {
            get => _secondaryMessage;

            private set => _secondaryMessage = value;
        }

        /// <summary>
        /// True only when at least one domain was read; the null test makes a missing list count as
        /// having no domains.
        /// </summary>
        public bool HasDomains => Domains != null && Domains.Count > 0;

        public IReadOnlyList<XtDomain> Domains
        {
            get => _domains;

            private set => _domains = value;
        }

        /// <summary>
        /// Stored as an array at construction, so the repeated Contains checks in SupportsFieldType
        /// and GetFieldPropertyTypes do not enumerate the workspace again.
        /// </summary>
        public IReadOnlyList<XtFieldType> SupportedFieldTypes
        {
            get => _supportedFieldTypes;

            private set => _supportedFieldTypes = value;
        }

        /// <summary>
        /// Gets whether workspace has enough space to hold the fields required for supplied <see cref="IXtFields"/>.
        /// </summary>
        /// <param name="xtFields"></param>
        /// <returns></returns>
        public bool CanCreateDataset([NotNull]IXtFields xtFields)
        {
            // The fields object makes the decision from the workspace itself; none of the values
            // cached in this class take part.
            return xtFields.IsEnoughFieldsToCreateNewDataset(_workspace);
        }

        public bool SupportsFieldType(XtFieldType fieldType)
        {
            // Uses the snapshot taken at construction, so it agrees with the keys of the property
            // dictionary.
            return _supportedFieldTypes.Contains(fieldType);
        }

        public bool IsReservedFieldName([NotNull]string name)
        {
            // Asked of the workspace on each call rather than cached.
            return _workspace.IsFieldNameReserved(name);
        }

        /// <summary>
        /// Validates fields of <see cref="IXtFields"/> considering workspace's constraints.
        /// </summary>
        /// <param name="xtFields"></param>
        /// <returns></returns>
        public IEnumerable<XtFieldValidationResult> Validate([NotNull]IXtFields xtFields)
        {
            // The result is whatever the validator returns for this workspace; none of the limits
            // cached here are passed to it.
            return XtFieldsValidator.Validate(xtFields, _workspace);
        }

        /// <summary>
        /// Gets properties of the field type that can be modified in the workspace.
        /// For field types not supported by the workspace only name and type are returned.
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public IReadOnlyCollection<FieldPropertyType> GetFieldPropertyTypes(XtFieldType fieldType)
        {
            // This check has to come first because the dictionary holds only supported types;
            // indexing it with any other type would throw KeyNotFoundException.
            if (!_supportedFieldTypes.Contains(fieldType))
            {
                // A new array on each call. Any type absent from SupportedFieldTypes yields
                // exactly Name, then Type, whatever the workspace kind.
                return new[]{ FieldPropertyType.Name, FieldPropertyType.Type };
            }

            // For a shapefile workspace that supports Text, this returns Name, Type, Length,
            // Capitalization, ErrorValue, Expression and SourceField, in the order
            // GetBasicProperties yields them. For a workspace that matches none of the kind
            // checks, it returns an empty array for every supported type.
            return _fieldTypeToProperties[fieldType];
        }

        private void InitProperties()
        {
            IsShapefile = _workspace.IsShapefileWks();
            // The null-coalescing operator turns a missing limit into int.MaxValue: a reported 10
            // stays 10, while no value becomes 2147483647.
            MaxFieldNameLength = _workspace.GetMaxFieldNameLength() ?? int.MaxValue;
            MaxFieldCount = _workspace.GetMaxFieldCount();
            PrimaryMessage = IsShapefile ? string.Empty : CommonTexts.MakePropertyCannotBeSetByCurrentWorkspace;
            SecondaryMessage = CommonTexts.WorkspaceConnectedToDatabase;
            // Must run before the loop at the end of this method, which iterates this list to
            // build the dictionary.
            SupportedFieldTypes = _workspace.GetSupportedFieldTypes().ToArray();

            // These three kinds share the full property list, but they are tested only after the
            // shapefile check.
            var isLocalOrInMemory = _workspace.IsFileGeodatabase() || _workspace.IsPersonalGeodatabase() || _workspace.IsInMemoryWks();
            var isSDE = _workspace.IsSDE();
            // Materialized so that HasDomains and callers see a fixed list.
            Domains = _workspace.GetDomains().ToArray();

            Func<XtFieldType, IEnumerable<FieldPropertyType>> propertySelector;
            // The order of these branches decides the list when a workspace matches several
            // checks: shapefile wins over local or in-memory, which wins over SDE.
            if (IsShapefile)
            {
                propertySelector = GetBasicProperties;
            }
            else if (isLocalOrInMemory)
            {
                propertySelector = GetFullProperties;
            }
            else if (isSDE)
            {
                propertySelector = GetPrecisionProperties;
            }
            else
            {
                // Fallback for any other workspace, under which every supported type gets no
                // editable properties at all.
                propertySelector = fieldType => Enumerable.Empty<FieldPropertyType>();
            }

            // Built from scratch here. Assigning through the indexer means a type listed twice in
            // SupportedFieldTypes overwrites its entry rather than throwing as Add would.
            _fieldTypeToProperties = new Dictionary<XtFieldType, IReadOnlyCollection<FieldPropertyType>>();
            foreach (var fieldType in SupportedFieldTypes)
            {
                // The selectors are lazy iterators, and ToArray runs each one once and stores a
                // fixed result. A supported type missing from the selector's switch, such as Blob
                // under GetBasicProperties, falls out of the switch, yields nothing and gets an
                // empty array.
                _fieldTypeToProperties[fieldType] = propertySelector(fieldType).ToArray();
            }
        }

        /// <summary>
        /// Property list used for shapefiles. It has no Alias, Nullable, DefaultValue or Domain,
        /// and only Text adds Length and Capitalization. Types not listed, including Blob, Raster,
        /// Guid and GlobalId, yield an empty sequence. The yield order becomes the order of the
        /// stored array.
        /// </summary>
        private IEnumerable<FieldPropertyType> GetBasicProperties(XtFieldType fieldType)
        {
            switch (fieldType)
            {
                case XtFieldType.Int16:
                case XtFieldType.Int32:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Single:
                case XtFieldType.Double:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Text:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Length;
                    yield return FieldPropertyType.Capitalization;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Date:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                // ObjectId offers only name and type here, with no Expression or SourceField.
                case XtFieldType.ObjectId:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield break;

                case XtFieldType.Geometry:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.CoordinateSystem;
                    yield return FieldPropertyType.GeometryType;
                    yield return FieldPropertyType.HasM;
                    yield return FieldPropertyType.HasZ;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;
            }
        }

        /// <summary>
        /// Property list for file, personal and in-memory geodatabases. It adds Alias to every
        /// listed type, and Nullable, DefaultValue and Domain to the scalar types. Compared with
        /// GetPrecisionProperties, it has no Precision or Scale, adds IsManaged for Raster, and is
        /// the only list that covers GlobalId.
        /// </summary>
        private IEnumerable<FieldPropertyType> GetFullProperties(XtFieldType fieldType)
        {
            switch (fieldType)
            {
                case XtFieldType.Int16:
                case XtFieldType.Int32:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Single:
                case XtFieldType.Double:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Text:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.Length;
                    yield return FieldPropertyType.Capitalization;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Date:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.ObjectId:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield break;

                case XtFieldType.Geometry:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.CoordinateSystem;
                    yield return FieldPropertyType.GeometryType;
                    yield return FieldPropertyType.HasM;
                    yield return FieldPropertyType.HasZ;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                // Blob has no DefaultValue, Domain or Expression, but it can still be copied from
                // a SourceField.
                case XtFieldType.Blob:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Raster:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Description;
                    yield return FieldPropertyType.IsManaged;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Guid:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                // GlobalId offers only name, type and alias, and appears in no other list, so
                // under an SDE workspace a supported GlobalId maps to an empty array.
                case XtFieldType.GlobalId:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield break;
            }
        }

        /// <summary>
        /// Property list for SDE workspaces. It is like GetFullProperties, except that integer
        /// types add Precision, floating types add Precision and Scale, Raster lacks IsManaged, and
        /// GlobalId yields nothing.
        /// </summary>
        private IEnumerable<FieldPropertyType> GetPrecisionProperties(XtFieldType fieldType)
        {
            switch (fieldType)
            {
                case XtFieldType.Int16:
                case XtFieldType.Int32:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.Precision;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Single:
                case XtFieldType.Double:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.Precision;
                    // Scale appears only for Single and Double; integer types get Precision alone.
                    yield return FieldPropertyType.Scale;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Text:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.Length;
                    yield return FieldPropertyType.Capitalization;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Date:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.DefaultValue;
                    yield return FieldPropertyType.Domain;
                    yield return FieldPropertyType.ErrorValue;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.ObjectId:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield break;

                case XtFieldType.Geometry:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.CoordinateSystem;
                    yield return FieldPropertyType.GeometryType;
                    yield return FieldPropertyType.HasM;
                    yield return FieldPropertyType.HasZ;
                    yield return FieldPropertyType.Expression;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Blob:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Nullable;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Raster:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.Description;
                    yield return FieldPropertyType.SourceField;
                    yield break;

                case XtFieldType.Guid:
                    yield return FieldPropertyType.Name;
                    yield return FieldPropertyType.Type;
                    yield return FieldPropertyType.Alias;
                    yield return FieldPropertyType.SourceField;
                    yield break;
            }
        }

        /// <summary>
        /// The only way to obtain an instance; a null workspace throws ArgumentNullException from
        /// the constructor before anything is read.
        /// </summary>
        public static WorkspaceFieldRules Create([NotNull]IXtWorkspace workspace)
        {
            return new WorkspaceFieldRules(workspace);
        }
    }
}
