/*
 * Maps mask variables to the text and regular-expression templates used in renaming masks, and
 * builds display strings and labels from them. FormatVariable and GetVariableLabel look up a
 * variable's template by key in variableTemplates, with a few variables special-cased first. The
 * static constructor fills variableNames, alternateVariableNames and the labels dictionary from
 * StringLookup once, before any static method can run. GetLabel then reads that dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxdaVan
{
    internal class MaskFormatter
    {
        /// <summary>
        /// Every member has exactly one entry in variableTemplates, so the First() lookups below
        /// never throw for a defined value. A value cast from an undefined number would make them
        /// throw InvalidOperationException.
        /// </summary>
        internal enum MaskVariable
        {
            Name,
            NameRange,
            Counter,
            LayerName,
            GeometryType,
            GeodatabaseName,
            SpatialReferenceName,
            SpatialReferenceAbbreviation,
            SpatialReferenceAlias,
            DatumName,
            DatumAbbreviation,
            DatumAlias,
            UnitName,
            UnitAbbreviation,
            UnitAlias,
            StatisticsFieldsCount,
            CurrentDate,
            CreationDate,
            CurrentTime,
            CreationTime,
            DefaultDateTime
        };

        internal enum LabelKind
        {
            Primary,
            Secondary,
            Tertiary,
            Quaternary,
            Quinary,
            Senary
        };

        /// <summary>
        /// Plain entries are literal tokens. Entries written as verbatim strings are regular
        /// expressions whose groups capture the parts, such as the two numbers of NameRange or the
        /// format letters of a date. Lookups go by key, so the order here, which differs from the
        /// enum, has no effect.
        /// </summary>
        static readonly KeyValuePair<MaskVariable, string>[] variableTemplates = new KeyValuePair<MaskVariable, string>[] 
            {
                new KeyValuePair<MaskVariable, string>(MaskVariable.Name, "[name]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.NameRange, @"\[N(\d+)-(\d+)\]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.Counter,"[counter=(number)]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.LayerName, "[layer]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.GeometryType, "[geometry]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.GeodatabaseName, "[database]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.SpatialReferenceName, "[spatialref]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.SpatialReferenceAbbreviation, "[spatialrefabbrev]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.SpatialReferenceAlias, "[spatialrefalias]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.DatumName, "[datum]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.DatumAbbreviation, "[datumabbrev]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.DatumAlias, "[datumalias]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.UnitName, "[unit]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.UnitAbbreviation, "[unitabbrev]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.UnitAlias, "[unitalias]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.StatisticsFieldsCount, "[fieldcount]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.CurrentDate, @"\[currentDT.([YMDhms_\- ]+)\]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.CurrentTime, @"\[currentTM.([hms_\- ]+)\]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.CreationDate, @"\[creationDT.([YMDhms_\- ]+)\]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.CreationTime, @"\[creationTM.([hms_\- ]+)\]"),
                new KeyValuePair<MaskVariable, string>(MaskVariable.DefaultDateTime, @"\[([YMDhms_\- ]+)\]"),
            };

        /// <summary>
        /// DefaultDateTime returns a composite format string with two placeholders instead of its
        /// regex. Every other variable gets its template wrapped in one more pair of brackets, so
        /// Name yields "[[name]]".
        /// </summary>
        internal static string FormatVariable(MaskVariable maskVariable)
        {
            if (maskVariable == MaskVariable.DefaultDateTime)
                return "[dataset{0}.{1}]";

            var template = variableTemplates.First(tmpl => tmpl.Key == maskVariable);
            return string.Format("[{0}]", template.Value);
        }

        /// <summary>
        /// NameRange gets the two-placeholder format string, and DefaultDateTime gets "dataset{0}",
        /// which has one placeholder. The four date and time variables return bare prefixes without
        /// brackets.
        /// </summary>
        internal static string GetVariableLabel(MaskVariable maskVariable)
        {
            if (maskVariable == MaskVariable.NameRange)
                return "[dataset{0}.{1}]";

            switch (maskVariable)
            {
                case MaskVariable.CurrentDate:
                    return "currentDT";

                case MaskVariable.CreationDate:
                    return "creationDT";

                case MaskVariable.CurrentTime:
                    return "currentTM";

                case MaskVariable.CreationTime:
                    return "creationTM";

                case MaskVariable.DefaultDateTime:
                    return "dataset{0}";
            }

            // Only variables with no special case reach this lookup, and they get the same
            // bracket-wrapped template as in FormatVariable.
            var template = variableTemplates.First(tmpl => tmpl.Key == maskVariable);
            return string.Format("[{0}]", template.Value);

        }

        /// <summary>
        /// Assigned only in the static constructor, together with alternateVariableNames and
        /// labels, so all three are set before first use.
        /// </summary>
        internal static readonly IReadOnlyList<string> variableNames;

        static MaskFormatter()
        {
            variableNames = new List<string>
                {
                    StringLookup.Decrypt("", 58675),
                    StringLookup.Decrypt("", 62246),
                    StringLookup.Decrypt("", 60602),
                    StringLookup.Decrypt("", 60141),
                    StringLookup.Decrypt("", 62661),
                    StringLookup.Decrypt("", 63276),
                    StringLookup.Decrypt("", 60819),
                    StringLookup.Decrypt("", 58382),
                    StringLookup.Decrypt("", 58412),
                    StringLookup.Decrypt("", 59514),
                    StringLookup.Decrypt("", 63342)
                };

            alternateVariableNames = new List<string>
                {
                    StringLookup.Decrypt("", 62460),
                    StringLookup.Decrypt("", 57843),
                    StringLookup.Decrypt("", 57880),
                    StringLookup.Decrypt("", 57424),
                    StringLookup.Decrypt("", 62200),
                    StringLookup.Decrypt("", 61811),
                    StringLookup.Decrypt("", 60585),
                };

            // The Primary, Secondary and Tertiary labels use the same lookup arguments as the last
            // three variableNames entries, in a different order. The Quaternary, Quinary and
            // Senary labels use the same arguments as the last three alternateVariableNames
            // entries.
            labels = new Dictionary<LabelKind, string>
                {
                    {LabelKind.Primary, StringLookup.Decrypt("", 58412)},
                    {LabelKind.Secondary, StringLookup.Decrypt("", 63342)},
                    {LabelKind.Tertiary, StringLookup.Decrypt("", 59514)},
                    {LabelKind.Quaternary, StringLookup.Decrypt("", 62200)},
                    {LabelKind.Quinary, StringLookup.Decrypt("", 61811)},
                    {LabelKind.Senary, StringLookup.Decrypt("", 60585)},
                };
        }

        internal static readonly IReadOnlyList<string> alternateVariableNames;

        /// <summary>
        /// Every LabelKind member is a key in labels, so the empty-string fallback is reached only
        /// for a value outside the enum.
        /// </summary>
        internal static string GetLabel(LabelKind labelKind)
        {
            string label;
            if (!labels.TryGetValue(labelKind, out label))
                label = string.Empty;
            return label;
        }

        private static readonly Dictionary<LabelKind, string> labels;
    }
}
