/*
 * Copies the rows of an attribute table into an output table, filling each output field from a
 * per-field mapping. A field is filled by copying an input field, evaluating an expression or
 * writing a default, then optionally capitalizing, formatting, translating coded-domain values to
 * descriptions and truncating to the field length. TableRestructurer configures a run:
 * PrepareExecution decides whether attachments can be copied, MakeOperator builds a
 * ConverterOperator, and AfterExecution sets Message if any value was truncated. ConverterOperator
 * inserts rows through a buffered cursor and caches each row's attachments under the new object
 * ID. It writes those attachments only after the cursor is flushed. The operator reports
 * truncation back through the owner's hasInvalidValues flag.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using IxdaVan;

#endregion

namespace SoldeVik.Common.Converters
{
    /// <summary>
    /// Restructures the specified attribute table.
    /// </summary>
    public class TableRestructurer : CursorCreatorConverter<SortedCursorCreator>
    {
        #region Private Fields

        /// <summary>
        /// Set by ConverterOperator when a string is truncated to fit its output field and read in
        /// AfterExecution; nothing here clears it, so it stays true for the rest of the instance's
        /// life.
        /// </summary>
        private bool hasInvalidValues;
        /// <summary>
        /// Handed to each ConverterOperator at construction; the operator then replaces its own
        /// copy with every input row before evaluating expressions.
        /// </summary>
        private ESRI.ArcGIS.Geodatabase.IRow evalContext;

        private string message;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TableRestructurer class.
        /// </summary>
        public TableRestructurer(ESRI.ArcGIS.Carto.IAttributeTable attributeTable, bool skipEmptyLayers, bool useSelection, ESRI.ArcGIS.Geodatabase.IQueryFilter filter)
            : base(attributeTable, skipEmptyLayers, filter)
        {
            Creator.UseSelection = useSelection;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Status message.
        /// </summary>
        public string Message { get { return message; } private set { message = value; } }

        /// <summary>
        /// Gets or sets information on how fields convert for each table.
        /// </summary>
        public ConversionInfo[] FieldMapping { get; set; }

        /// <summary>
        /// Subtypes is null whenever the source table does not implement ISubtypes, and
        /// FieldOrderData reads and writes the sort fields of the cursor creator directly.
        /// </summary>
        public ESRI.ArcGIS.Geodatabase.IRow EvalContext { get => evalContext; set => evalContext = value; }
        public bool CopyAttachments { get; set; }
        public ESRI.ArcGIS.Geodatabase.ISubtypes Subtypes { get => Table as ESRI.ArcGIS.Geodatabase.ISubtypes; }
        public System.Collections.Generic.IList<FieldOrderInfo> FieldOrderData { get => Creator.SortFields; set => Creator.SortFields = value; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Any exception here, including one from ResetUneditableIndexes, is swallowed and only
        /// disables attachment copying. ConverterOperator reads CopyAttachments in its constructor,
        /// and turning it off keeps the operator from asking a table without attachments for an
        /// attachment manager.
        /// </summary>
        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            try
            {
                ResetUneditableIndexes(FieldMapping);

                ITableAttachments ta = Table as ITableAttachments;
                if (ta == null || !ta.HasAttachments)
                    CopyAttachments = false;
            }
            catch (Exception)
            {
                CopyAttachments = false;
            }
        }

        /// <summary>
        /// The truncation message is set only after the base class has finished. When no value was
        /// truncated, Message keeps whatever value it already had.
        /// </summary>
        protected override void AfterExecution(TrackCancelHelper tracker)
        {
            base.AfterExecution(tracker);
            if (hasInvalidValues)
                Message = Properties.Resources.TextResource27;
        }

        /// <summary>
        /// The input cursor is ignored; the operator takes its mapping, tables and flags from the
        /// restructurer itself.
        /// </summary>
        protected override AttributeTableProcessor.RowOperator MakeOperator(ESRI.ArcGIS.Geodatabase.ICursor inputCursor)
        {
            return new ConverterOperator(this);
        }

        #endregion

        #region Nested Types
        /// <summary>
        /// Writes one output row per input row. The geometry comes from the input feature or from
        /// an expression, and every other field is converted by its mapping entry. Each attachment
        /// of the input row is buffered and written out after the next flush. _fieldMapping is
        /// indexed by output field position, in step with RowBuffer.Fields.
        /// </summary>
        protected class ConverterOperator : AttributeTableOutput.RowWriter
        {
            protected ConversionInfo[] _fieldMapping;
            protected int _geometryFieldIndex;
            protected ESRI.ArcGIS.Geometry.ISpatialReference _spatialReference;

            private ESRI.ArcGIS.Geodatabase.IRow evalContext;
            protected long _processedRows;
            private bool performGeometryOperations;
            private bool shouldProject;
			private bool copyAttachments;
			private bool hasSubtypes;
			private ESRI.ArcGIS.Geodatabase.ISubtypes inputSubtypes;
			private ESRI.ArcGIS.Geodatabase.ITableAttachments sourceTableAttachments;
			private ESRI.ArcGIS.Geodatabase.IAttachmentManager sourceAttachmentManager;
			private ESRI.ArcGIS.Geodatabase.ITableAttachments outputTableAttachments;
			private ESRI.ArcGIS.Geodatabase.IAttachmentManager outputAttachmentManager;
			private System.Collections.Generic.Dictionary<int, string> subtypes;
			private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ESRI.ArcGIS.Geodatabase.IAttachment>> attachmentCache = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ESRI.ArcGIS.Geodatabase.IAttachment>>();

            private Dictionary<ICodedValueDomain, CodedValueLookup> domainMaps = new Dictionary<ICodedValueDomain, CodedValueLookup>();
            private System.Diagnostics.PerformanceCounter _memoryCounter;
            private TableRestructurer owner;

			public ConverterOperator(TableRestructurer restructurer)
				: base(restructurer)
			{
				_fieldMapping = restructurer.FieldMapping;
				// A negative result means the output has no geometry field; the checks that use
				// this index rely on that.
				_geometryFieldIndex = RowBuffer.Fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry);
				// Null when the output table is not a geodataset, which the IsNullOrUnknown test
				// below treats as no projection.
				_spatialReference = (restructurer.OutputTable as IGeoDataset)?.SpatialReference;
				evalContext = restructurer.EvalContext;

				// perform Operations if a field is mapped to the geometry, and no expression is specified
				performGeometryOperations = _geometryFieldIndex >= 0 && _geometryFieldIndex < _fieldMapping.Length && _fieldMapping[_geometryFieldIndex].Expression == null;

				// project to output spatial reference, if known
				shouldProject = !_spatialReference.IsNullOrUnknown();

				copyAttachments = restructurer.CopyAttachments;
				inputSubtypes = restructurer.Subtypes;
                // True only when the table exposes ISubtypes and reports a subtype field; this
                // decides how GetDomainMapping finds a domain.
                hasSubtypes = inputSubtypes?.HasSubtype == true;

                // Maps subtype code to subtype name, and is empty without subtypes. ToDictionary
                // throws if two subtypes share a code.
                subtypes = GetSubtypes(inputSubtypes)
					.ToDictionary(s => s.Key, s => s.Value);

				if (copyAttachments)
				{
					sourceTableAttachments = restructurer.Table as ITableAttachments;
					sourceAttachmentManager = sourceTableAttachments.AttachmentManager;
					outputTableAttachments = restructurer.OutputTable as ITableAttachments;
					// Attachments are enabled on the output table before its attachment manager is
					// read.
					outputTableAttachments.AddAttachments();
					outputAttachmentManager = outputTableAttachments.AttachmentManager;

					// Reads available physical memory in megabytes; DoOperate flushes early when
					// it drops below 2048, so cached attachment blobs do not pile up.
					_memoryCounter = new PerformanceCounter("Memory", "Available MBytes");
				}

				owner = restructurer;
			}

			#region Overrides

			protected override void DoOperate(ESRI.ArcGIS.Geodatabase.IRow row, TrackCancelHelper tracker)
            {
                // Expressions for this row are evaluated against the current input row.
                this.evalContext = row; // update context per row

                if (performGeometryOperations)
                {
                    // get geometry from the input row
                    var geometry = GetInputGeometry(row);

                    // A null input shape is still written as a null shape. Only a null result from
                    // TopologicalTransform drops the row, and a dropped row is never inserted,
                    // counted or given attachments.
                    if (geometry != null)
                    {
                        // perform topological operations
                        geometry = TopologicalTransform(geometry);

                        // don't input a row without shape!
                        if (geometry == null)
                            return;

                        // project to output spatial reference
                        if (shouldProject)
                            geometry.Project(_spatialReference);
                    }

                    WriteShape(geometry);
                }

                for (int i = 0; i < _fieldMapping.Length; ++i)
                {
                    ConversionInfo conversion = _fieldMapping[i];
                    int inputField = conversion.Index;
                    object defaultValue = conversion.DefaultValue;

                    // Unmapped fields get their default. The geometry field is skipped here
                    // because its value was already written above when it has no expression.
                    if (conversion.Expression == null && (inputField < 0 || i == _geometryFieldIndex))
                    {
                        if (inputField < 0)
                            SetRowValue(i, defaultValue);
                        continue;
                    }

                    try
                    {
                        // A fresh wrapper is built for every field of every row. The second
                        // argument of Calculate is true only for non-string output fields.
                        var context = XtAoFactory.Instance.ConstructXtRow(evalContext);
                        var field = RowBuffer.Fields.Field[i];
                        object value = conversion.Expression != null
                            ? conversion.Expression.Calculate(context, field.Type != esriFieldType.esriFieldTypeString)
                            : row.Value[inputField];

                        // first handle geometry
                        if (i == _geometryFieldIndex)
                        {
							// An expression may return either a plain IGeometry or an IXtGeometry
							// wrapper; anything else becomes a null shape. This path skips
							// TopologicalTransform and projection.
							IGeometry newShape = value as IGeometry ?? ((value as IXtGeometry)?.Bridge.Geometry) as IGeometry;

							WriteShape(newShape);
                            continue;
                        }

                        // In description mode capitalization and numeric formatting are not
                        // applied.
                        if (conversion.WriteDomainDescription)
                            value = GetDomainMapping(row, i, inputField, value);
                        else
                        {
                            // apply capitalization
                            CapitalizationType caps = conversion.Capitalization;
                            // Undefined enum values are ignored. Capitalizing turns the value into
                            // a string first.
                            if (Enum.IsDefined(typeof(CapitalizationType), caps))
                                if (caps != CapitalizationType.None)
                                    value = Capitalize(Convert.ToString(value), caps);

                            // apply conversion format, if any is specified
                            if (conversion is FieldConversionInfo formattable
                                && formattable.FormatProvider != null)
                            {
                                // do not try to convert DBNull values
                                if (!Convert.IsDBNull(value))
                                    value = Convert.ToDouble(value, formattable.FormatProvider);
                            }
                        }

                        // check length restriction
                        IField outputField = RowBuffer.Fields.Field[i];
                        // Example: with an output length of 10, a 12-character value becomes its
                        // first 9 characters plus the sigma character, 10 in all. Strings that are
                        // empty or only whitespace are never truncated.
                        if (outputField.Type == esriFieldType.esriFieldTypeString
                            && value != null && !Convert.IsDBNull(value))
                        {
                            string valueString = Convert.ToString(value);
                            if (!string.IsNullOrWhiteSpace(valueString) && outputField.Length < valueString.Length)
                            {
                                value = valueString.Substring(0, outputField.Length - 1) + Properties.Resources.SigmaCharacter;
                                owner.hasInvalidValues = true;
                            }
                        }

                        SetRowValue(i, value);
                        continue;
                    }
                    catch
                    {
                        // Any failure during conversion gives a null shape for the geometry field.
                        // Other fields get StoredDefaultValue when the mapping is a
                        // FieldConversionInfo, and DefaultValue otherwise.
                        if (i == _geometryFieldIndex)
                            WriteShape(null);
                        else
                            SetRowValue(i, conversion is FieldConversionInfo info ? info.StoredDefaultValue : defaultValue);

                        continue;
                    }
                }


                // The ID of the newly inserted row is the key under which this row's attachments
                // are cached.
                int oid = (int)Cursor.InsertRow(RowBuffer);
                _processedRows++;

				// Attachments are only cached here; WriteCachedAttachments adds them after the
				// cursor has flushed the rows they belong to.
				if (copyAttachments)
				{
					CacheAttachments(row.OID, oid);
				}

                // The count is tested plus one, so flushes come after the 99th, 199th, 299th row
                // and so on. When copying attachments, a flush also follows every row while free
                // memory stays under 2048 MB. The memory counter is only read when copyAttachments
                // is true, which is the only case in which it was created.
                if ((_processedRows + 1) % 100 == 0
                    || copyAttachments && _memoryCounter.NextValue() < 2048)
                {
                    FlushRows();
                }
            }

            /// <summary>
            /// Flushes the rows left since the last counted flush, using the same modulo test.
            /// After 250 rows, 251 is not a multiple of 100, so it flushes. After 199 rows the last
            /// row already flushed, so it skips. The counter is then reset to zero.
            /// </summary>
            protected override void DoFinish(TrackCancelHelper tracker)
            {
                if (_processedRows > 0)
                {
                    if ((_processedRows + 1) % 100 != 0)
                    {
                        if (Cursor != null)
                        {
                            FlushRows();
                        }
                    }
                }

                _processedRows = 0;
            }

            protected override string DoDescription(long count)
            {
                return string.Format(SoldeVik.Common.Properties.Resources.TextResource11, count);
            }

            /// <summary>
            /// Hook for derived operators; returning null makes DoOperate drop the row.
            /// </summary>
            protected virtual IGeometry TopologicalTransform(IGeometry geometry)
            {
                return geometry;
            }


			#endregion

            #region Utilities
            /// <summary>
            /// Returns a copy of the shape only when the geometry field has a mapping entry that
            /// points to an input field and the row is a feature; otherwise it returns null. It
            /// does not check for a negative index, so callers first confirm that a geometry field
            /// exists, as performGeometryOperations does.
            /// </summary>
            protected IGeometry GetInputGeometry(IRow row)
            {
                if (_geometryFieldIndex >= _fieldMapping.Length)
                    return null;

                if (_fieldMapping[_geometryFieldIndex].Index < 0)
                    return null;

                if (!(row is IFeature feature))
                    return null;

                return feature.ShapeCopy;
            }

            /// <summary>
            /// Upper and Lower convert the whole string. Word lowercases the string, then
            /// uppercases the first character after each run of whitespace, so "hELLO  wORLD"
            /// becomes "Hello  World" with the spacing kept. String uppercases only the first
            /// character, giving "Hello world".
            /// </summary>
            protected static string Capitalize(string value, CapitalizationType type)
            {
                if (string.IsNullOrEmpty(value))
                    return value;

                switch (type)
                {
                    case CapitalizationType.Upper:
                        return value.ToUpper();

                    case CapitalizationType.Lower:
                        return value.ToLower();

                    case CapitalizationType.Word:

                        bool upper = true;
                        var builder = new System.Text.StringBuilder();

                        value = value.ToLower();
                        for (int i = 0; i < value.Length; ++i)
                        {
                            char c = value[i];

                            if (char.IsWhiteSpace(c))
                                upper = true;
                            else if (upper)
                            {
                                builder.Append(char.ToUpper(c));
                                upper = false;
                                continue;
                            }
                            builder.Append(c);
                        }

                        return builder.ToString();

                    case CapitalizationType.String:
                        return char.ToUpper(value[0]) + value.Substring(1).ToLower();

                    default:
                        return value;
                }
            }

            /// <summary>
            /// With subtypes, the domain is looked up for the row's subtype code and the input
            /// field's name. If that subtype has no domain and the output is a string, the value is
            /// replaced by the subtype name for any field. An unknown code or a null subtype value
            /// throws, and DoOperate then stores the default. A value is translated only when it
            /// belongs to a coded-value domain.
            /// </summary>
            private object GetDomainMapping(IRow row, int i, int inputField, object value)
            {
                IField inputFieldObj = row.Fields.Field[inputField];
                IDomain domain = null;
                if (hasSubtypes)
                {
                    int subtypeValue = Convert.ToInt32(row.Value[inputSubtypes.SubtypeFieldIndex]);
                    // When the subtype enumeration yielded nothing, no domain is looked up.
                    domain = subtypes.Any() ? inputSubtypes.Domain[subtypeValue, inputFieldObj.Name] : null;

                    if (domain == null
                        && RowBuffer.Fields.Field[i].Type == esriFieldType.esriFieldTypeString)
                    {
                        value = subtypes[subtypeValue];
                    }
                }
                else
                    domain = inputFieldObj.Domain;

                if (domain == null)
                    return value;

                var codedDomain = domain as ICodedValueDomain;
                if (codedDomain == null || !domain.MemberOf(value))
                    return value;

                CodedValueLookup map;

                // One lookup table is built per coded domain and reused for later rows.
                if (!domainMaps.TryGetValue(codedDomain, out map))
                    domainMaps[codedDomain] = map = new CodedValueLookup(codedDomain);

                if (map.TryGetValue(value, out string mapping))
                    value = mapping;

                return value;
            }
            #endregion

			#region Attachment Caching
			/// <summary>
			/// The cursor is flushed first, so the rows referred to by the cached IDs are written
			/// before their attachments are added.
			/// </summary>
			private void FlushRows()
			{
				Cursor.Flush();

				if (copyAttachments)
				{
					WriteCachedAttachments();
				}
			}

			/// <summary>
			/// Each cache key is an output row ID. Clearing the cache afterwards releases the
			/// buffered attachment data.
			/// </summary>
			private void WriteCachedAttachments()
			{
				foreach (KeyValuePair<int, List<IAttachment>> objectid in attachmentCache)
				{
					foreach (IAttachment attachment in objectid.Value)
					{
						outputAttachmentManager.AddAttachment(objectid.Key, attachment);
					}
				}
				attachmentCache.Clear();
			}

			/// <summary>
			/// Fetches the attachments of the one input row, copies each one's content type, data
			/// and name into a new attachment object, and appends it under the output row ID. The
			/// loop ends when the enumerator returns null.
			/// </summary>
			private void CacheAttachments(int input, int output)
			{
				IEnumAttachment attachmentEnumerator;
				ILongArray arr = new LongArrayClass();
				arr.Add(input);

				attachmentEnumerator = sourceAttachmentManager.GetAttachmentsByParentIDs(arr, false);
				attachmentEnumerator.Reset();
				IAttachment attachmentObject = attachmentEnumerator.Next();
				while (attachmentObject is IAttachment)
				{
					// cache the actual data
					IMemoryBlobStream stream = attachmentObject.Data;
					var cache = new AttachmentClass
					{
						ContentType = attachmentObject.ContentType,
						Data = stream,
						Name = attachmentObject.Name,
					};

					if (!attachmentCache.TryGetValue(output, out List<IAttachment> cachedAttachments))
						attachmentCache[output] = cachedAttachments = new List<IAttachment>();

					cachedAttachments.Add(cache);
					attachmentObject = attachmentEnumerator.Next();

					if (attachmentObject == null)
						break;
				}
			}

			#endregion

			#region Sub Types
			/// <summary>
			/// Yields code and name pairs lazily. The sequence is empty when there are no subtypes
			/// or no enumerator, and the enumeration stops when Next returns null.
			/// </summary>
			private static IEnumerable<KeyValuePair<int, string>> GetSubtypes(ISubtypes subtypes)
			{
				if (subtypes == null || !subtypes.HasSubtype)
					yield break;

				IEnumSubtype enumSubtype = subtypes.Subtypes;
				if (enumSubtype == null)
					yield break;

				enumSubtype.Reset();

				string name;
				int value;
				while ((name = enumSubtype.Next(out value)) != null)
					yield return new KeyValuePair<int, string>(value, name);
			}

            #endregion
        }

        /// <summary>
        /// Maps each coded value of the domain to its name; Add throws if the domain lists the same
        /// code twice.
        /// </summary>
        private class CodedValueLookup : Dictionary<object, string>
        {
            public CodedValueLookup(ICodedValueDomain domain)
            {
                for (int i = 0; i < domain.CodeCount; ++i)
                    Add(domain.Value[i], domain.Name[i]);
            }
        }
        #endregion
    }
}
