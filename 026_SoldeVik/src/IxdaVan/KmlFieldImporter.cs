using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Geodatabase;

using SoldeVik.Utils.AL;

using BriteTra.Executors.Kml.ImportFromKml;

namespace IxdaVan
{
    internal class KmlFieldImporter
	{
        #region Methods

        #region operation methods

        /// <summary>
        /// Generates a collection of field proxy objects representing fields to be created.
        /// </summary>
        /// <param name="outputWorkspace">The workspace the features will be written to.</param>
        /// <param name="owner">The group of fields to process.</param>
        /// <param name="fieldDescriptions">The original sets of field names and attribute names.</param>
        /// <returns>A collection of field proxy objects.</returns>
        public static List<KmlFieldImporter.FieldMapping> BuildFieldMappings(IWorkspace outputWorkspace, AttributeFieldOwner owner, List<AttributeField> fieldDescriptions)
        {
            IFields newFields;

            //create a copy of the original description
            //since the List<T> class doesn't have a
            //clone method
            List<KmlFieldImporter.FieldMapping> vm = new List<KmlFieldImporter.FieldMapping>(fieldDescriptions.Count);
            IEnumerable<KmlFieldImporter.FieldMapping> fieldDescriptionProxies =
                fieldDescriptions.Select(dc => new KmlFieldImporter.FieldMapping
                            {
                                SourceField = dc,
                                TargetField = dc.Clone() as AttributeField,
                                HasError = false
                            }
                );
            vm.AddRange(fieldDescriptionProxies);

            // A service field applies only when its owner flags include every flag of the
            // requested owner.
            List<ServiceField> serviceFields =
                BriteTra.Executors.Kml.ImportFromKml.ServiceField.ServiceFields
                  .Where(f => (f.Owner & owner) == owner)
                  .ToList();

            List<string> reservedFieldNames = serviceFields.Select(f => f.FieldName).ToList();

            // Workspaces that are neither shapefile nor SDE get the local geodatabase list;
            // shapefile workspaces get only the service field names.
            if (!outputWorkspace.IsShapefileWorkspace() && !outputWorkspace.IsSdeWorkspace())
            {
                reservedFieldNames.AddRange(FieldExtensionMethods.LocalGdbReservedFieldNames);
                reservedFieldNames.AddRange(FieldExtensionMethods.ShapeRelatedFieldNames);
            }
            else if (outputWorkspace.IsSdeWorkspace())
            {
                reservedFieldNames.AddRange(FieldExtensionMethods.SdeReservedFieldNames);
                reservedFieldNames.AddRange(FieldExtensionMethods.ShapeRelatedFieldNames);
            }

            //enforce reserved word prohibition
            foreach (AttributeField descriptor in fieldDescriptions.Where(desc => desc.IsKept && reservedFieldNames.Any(word => string.Equals(word, desc.FieldName, StringComparison.InvariantCultureIgnoreCase))))
            {
                // Lookup relies on AttributeField.Equals to find the mapping built from this
                // descriptor.
                KmlFieldImporter.FieldMapping fieldDescriptionProxy = vm.First(f => f.SourceField.Equals(descriptor));
                // The target keeps the reserved name; the field checker below decides the
                // corrected name.
                fieldDescriptionProxy.TargetField.FieldName = descriptor.FieldName;
                fieldDescriptionProxy.ErrorMessage = string.Format(BriteTra.Resources.Resource.ImportFromKmlFieldNameErrorReservedWord, descriptor.FieldName);
                fieldDescriptionProxy.HasError = true;
            }

            //build a field collection of the new fields
            var fieldEdit = new FieldCheckerClass { ValidateWorkspace = outputWorkspace };
            var fields = new FieldsClass();

            foreach (KmlFieldImporter.FieldMapping fieldDescriptionProxy in vm)
            {
                // Fields that are not kept are left out of validation, so the checker's indexes
                // count kept fields only.
                if (fieldDescriptionProxy.SourceField.IsKept)
                {
                    //add the new field name
                    IFieldEdit field = KmlFieldImporter.CreateField
                           (
                            string.IsNullOrEmpty(fieldDescriptionProxy.TargetField.FieldName)
                            ? fieldDescriptionProxy.SourceField.FieldName
                            : fieldDescriptionProxy.TargetField.FieldName
                           );

                    fields.AddField(field);
                }

            }

            //now see what our field name validation engine says about this list
            IEnumFieldError enumFieldError;
            // The checker returns a parallel collection in which invalid names are replaced, so
            // the same index addresses the old and the corrected field.
            fieldEdit.Validate(fields, out enumFieldError, out newFields);

            if (enumFieldError != null)
            {
                //cross check invalid fields with what we put in and
                //mark those in error
                IFieldError fieldError;
                while ((fieldError = enumFieldError.Next()) != null)
                {

                    IField oldField = fields.get_Field(fieldError.FieldIndex);
                    IField newField = newFields.get_Field(fieldError.FieldIndex);

                    // A mapping is matched by source name first and by target name second; if
                    // neither matches, First throws.
                    KmlFieldImporter.FieldMapping fieldDescriptionProxy = vm.FirstOrDefault(fd => string.Equals(fd.SourceField.FieldName, oldField.Name));
                    if (fieldDescriptionProxy == null)
                    {
                        fieldDescriptionProxy = vm.First(fd => string.Equals(fd.TargetField.FieldName, oldField.Name));
                    }

                    //first use the new field name
                    fieldDescriptionProxy.TargetField.FieldName = newField.Name;

                    //then provide errors about the new name
                    string oldFieldInfo = fieldDescriptionProxy.ErrorMessage;
                    string newFieldInfo = FieldExtensionMethods.GetFieldErrorString(fieldError.FieldError);
                    // Several errors for one field are joined into one message, keeping earlier
                    // text such as the reserved-word error.
                    fieldDescriptionProxy.ErrorMessage = string.IsNullOrEmpty(oldFieldInfo)
                                         ? newFieldInfo
                                         : oldFieldInfo + StringLookup.Decrypt("\uF4D4", 62670) + newFieldInfo;

                    fieldDescriptionProxy.HasError = true;
                }
            }

            return vm;
        }

        #endregion


        #region private methods


        /// <summary>
        /// Creates a field with the specified name.
        /// </summary>
        /// <param name="name">The name of the new field.</param>
        /// <returns>An <see cref="IFieldEdit"/> object representing the new field.</returns>
        private static IFieldEdit CreateField(string name)
        {
            var field = new FieldClass
            {
                Name = name,
                AliasName = name,
                Editable = true
            };

            return field;
        }

        #endregion

        #endregion

        #region Embedded Types
        /// <summary>
        /// Proxy for <see cref="AttributeField"/>.
        /// </summary>
        public class FieldMapping
        {
            #region Members
            private bool hasError;
            private AttributeField sourceField;
            private AttributeField targetField;
            private string errorMessage;
            #endregion Members

            #region Properties

            /// <summary>
            /// Indicates if the field name is in error.
            /// </summary>
            public bool HasError
            {
                get { return hasError; }
                set { hasError = value; }
            }

            /// <summary>
            /// Gets the original field descriptor.
            /// </summary>
            public AttributeField SourceField
            {
                get { return sourceField; }
                set { sourceField = value; }
            }

            /// <summary>
            /// Gets the copy of the field descriptor that
            /// can be renamed.
            /// </summary>
            public AttributeField TargetField
            {
                get { return targetField; }
                set { targetField = value; }
            }

            /// <summary>
            /// Gets the description of the field if in error.
            /// </summary>
            public string ErrorMessage
            {
                get { return errorMessage; }
                set { errorMessage = value; }
            }
            #endregion Properties
        }
        #endregion Embedded Types

    }
}
