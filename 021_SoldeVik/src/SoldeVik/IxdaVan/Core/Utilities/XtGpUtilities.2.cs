/*
 * Validates, and in one case repairs, output dataset and field names typed into geoprocessing
 * parameters, using the naming rules of the target workspace. Each name check parses the text into
 * an ArcObjects dataset name and opens its workspace. For shapefile workspaces it strips the file
 * suffix, then compares the input with the workspace's corrected and qualified form of the name.
 * CheckFeatureClassName also appends a numeric suffix to avoid existing names and writes the
 * adjusted path back into the parameter, while CheckFeatureClass only reports a corrected path.
 * ValidateFieldName builds an ordered field list for the output table and validates the new field
 * at its intended position. Exceptions inside the name checks' try blocks become a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    public partial class XtGpUtilities
    {
        /// <summary>
        /// Checks given feature class name.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static bool CheckFeatureClassName(IXtParameter parameter)
        {
            // An unset or empty value counts as valid, so a parameter that has not been filled in
            // yet is not flagged.
            IGPValue value = parameter.GpParameter.GpValue;
            if (value == null || value.IsEmpty())
                return true;

            string strFeatureClassName = value.GetAsText();
            try
            {
                // If the text does not parse as a dataset name the cast yields null and the name
                // is accepted as is. Errors from parsing or from opening the workspace reach the
                // catch and return false.
                IName name = GpUtilities.CreateFeatureClassName(strFeatureClassName) as IName;
                IDatasetName sourceDatasetName = name as IDatasetName;
                if (sourceDatasetName == null)
                    return true;

                string sourceName = sourceDatasetName.Name;
                IWorkspace fws = (IWorkspace) ((IName) sourceDatasetName.WorkspaceName).Open();

                // Shapefile names may carry ".shp", which is stripped so the comparison works on
                // the base name. Example: "roads.shp" becomes "roads" and stays so if the file
                // part of NameString is "roads.shp"; if the file part differs, that file part is
                // used instead.
                if (fws.IsShapefileWorkspace())
                {
                    string suffix = ".shp";

                    if (sourceName.EndsWith(suffix, StringComparison.InvariantCultureIgnoreCase))
                        sourceName = sourceName.Substring(0, sourceName.Length - suffix.Length);

                    string predictedFcName = Path.GetFileName(name.NameString);
                    if (String.Compare(sourceName + suffix, predictedFcName, StringComparison.InvariantCultureIgnoreCase) != 0)
                        sourceName = predictedFcName;
                }

                // The workspace first replaces invalid characters and then qualifies the result.
                // If that equals the input, ignoring case, the name already satisfies the
                // workspace and nothing changes.
                string fcName = fws.CorrectDatasetName(sourceName, true);
                fcName = fws.GetQualifiedDatasetName(fcName);
                if (String.Compare(fcName, sourceName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return true;

                // In SDE workspaces qualification can add a different user prefix than the one
                // typed. When both names resolve to the same database with two non-empty,
                // differing users, the corrected name takes back the user from the input.
                if (fws.IsSdeWorkspace())
                {
                    string db, db2, user, user2;
                    fws.GetDatabaseAndUser(sourceName, out db, out user);
                    fws.GetDatabaseAndUser(fcName, out db2, out user2);
                    if (String.Compare(db, db2, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                        !string.IsNullOrEmpty(user) &&
                        !string.IsNullOrEmpty(user2) &&
                        String.Compare(user, user2, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        // --> databases are identical ==> replace the prefix with the one we found within the input name 
                        fcName = fcName.Replace(user2, user);
                    }
                }

                // Only corrections that keep the input's length are repaired automatically; any
                // change in length is reported as invalid.
                if (fcName.Length != sourceName.Length)
                    return false;

                // Inside a feature dataset, uniqueness is checked against that dataset's subset
                // names; otherwise it is checked against the workspace's feature classes.
                IDatasetName /* IFeatureDatasetName */ parent = (name as IFeatureClassName)?.FeatureDatasetName as IDatasetName;
                IEnumDatasetName enumDatasetName = parent != null ? parent.SubsetNames : null;
                if (parent != null && enumDatasetName.NameExists(fcName)
                    || parent == null && fws.NameExists(esriDatasetType.esriDTFeatureClass, fcName))
                {
                    int num;
                    // The empty loop stops at the smallest free number: if "roads" and "roads_1"
                    // exist, num ends at 2 and fcName becomes "roads_2".
                    for (num = 1; 
                        parent != null && enumDatasetName.NameExists(fcName + "_" + num) 
                        || parent == null && fws.NameExists(esriDatasetType.esriDTFeatureClass, fcName + "_" + num);
                        ++num)
                    {
                    }

                    fcName += "_" + num;
                }

                // Equality here means neither correction nor uniqueness altered the name, ignoring
                // case, so the parameter is left untouched.
                if (String.Compare(fcName, sourceName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return true;

                // The full path is rebuilt from the workspace path, the feature dataset name if
                // any, and the corrected name, with ".shp" restored for shapefile workspaces.
                string newFcName = fcName;
                if (parent != null)
                    newFcName = Path.Combine(parent.Name, newFcName);
                newFcName = Path.Combine(fws.PathName, newFcName);
                if (fws.IsShapefileWorkspace())
                    newFcName += ".shp";

                // The change notification is forced before the new text is assigned. The check
                // still returns true because the name was repaired rather than rejected.
                parameter.ForcePropertyChanged("Value");
                parameter.ValueAsText = newFcName;
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks given feature class name.
        /// </summary>
        public static bool CheckFeatureClass(string fcPath, out string correctedPath)
        {
            // correctedPath starts as the input, so every early return and every failure hands
            // back the unchanged path.
            correctedPath = fcPath;

            if (String.IsNullOrEmpty(fcPath))
                return true;

            try
            {
                // Same parsing and correction steps as CheckFeatureClassName, but with no
                // uniqueness suffix, no length rule and no write-back.
                IName name = GpUtilities.CreateFeatureClassName(fcPath) as IName;
                IDatasetName sourceDatasetName = name as IDatasetName;
                if (sourceDatasetName == null)
                    return true;

                string sourceName = sourceDatasetName.Name;
                IWorkspace fws = (IWorkspace)((IName)sourceDatasetName.WorkspaceName).Open();

                if (fws.IsShapefileWorkspace())
                {
                    const string suffix = ".shp";

                    if (sourceName.EndsWith(suffix, StringComparison.InvariantCultureIgnoreCase))
                        sourceName = sourceName.Substring(0, sourceName.Length - suffix.Length);

                    string predictedFcName = Path.GetFileName(name.NameString);
                    if (String.Compare(sourceName + suffix, predictedFcName, StringComparison.InvariantCultureIgnoreCase) != 0)
                        sourceName = predictedFcName;
                }

                string fcName = fws.CorrectDatasetName(sourceName, true);
                fcName = fws.GetQualifiedDatasetName(fcName);
                if (String.Compare(fcName, sourceName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return true;

                if (fws.IsSdeWorkspace())
                {
                    string db, db2, user, user2;
                    fws.GetDatabaseAndUser(sourceName, out db, out user);
                    fws.GetDatabaseAndUser(fcName, out db2, out user2);
                    if (
                        String.Compare(db, db2, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                        !string.IsNullOrEmpty(user) &&
                        !string.IsNullOrEmpty(user2) &&
                        String.Compare(user, user2, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        // databases are identical ==> replace the prefix with the one we found within the input name 
                        fcName = fcName.Replace(user2, user);
                    }
                }

                // A corrected path is produced only when the names differ; it joins the workspace
                // path and the name with the platform separator, and adds no feature dataset part
                // or ".shp" suffix.
                if (String.Compare(fcName, sourceName, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    correctedPath = fws.PathName + Path.DirectorySeparatorChar + fcName;
                    return true;
                }
            }
            catch
            {
                return false;
            }

            // Reached when the SDE user adjustment made the corrected name match the input again.
            return true;
        }

        /// <summary>
        /// Checks if the given dataset name is valid. 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static bool CheckTableName(IXtParameter parameter)
        {
            // As with feature classes, an empty value passes.
            IGPValue value = parameter.GpParameter.GpValue;
            if (value == null || value.IsEmpty())
                return true;

            try
            {
                // Unlike the feature class checks, text that cannot be turned into a table name is
                // reported as invalid.
                IDatasetName dn = CreateTableName(value.GetAsText());

                if (dn == null)
                    return false;

                string sourceName = dn.Name;
                IWorkspace featureWorkspace = (IWorkspace)((IName)dn.WorkspaceName).Open();

                // special handling for dbase files.
                if (featureWorkspace.IsShapefileWorkspace())
                {
                    // dBASE tables in a shapefile workspace may carry ".dbf", which is removed
                    // before the comparison.
                    const string suffix = ".dbf";

                    if (sourceName.EndsWith(suffix, StringComparison.InvariantCultureIgnoreCase))
                        sourceName = sourceName.Substring(0, sourceName.Length - suffix.Length);
                }

                // Nothing is repaired here; any case-insensitive difference between the corrected,
                // qualified name and the input makes the name invalid.
                string name = featureWorkspace.CorrectDatasetName(sourceName, true);
                name = featureWorkspace.GetQualifiedDatasetName(name);
                if (String.Compare(name, sourceName, StringComparison.InvariantCultureIgnoreCase) != 0)
                    return false;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks given raster dataset name.
        /// </summary>
        /// <param name="gpParameter"></param>
        /// <returns></returns>
        public static bool CheckRasterDatasetName(SoldeVikGPParameterBase gpParameter)
        {
            IWorkspace targetWorkspace = null;

            IGPValue value = gpParameter.GpValue;
            if (value == null || value.IsEmpty())
                return true;

            try
            {
                // check if sye name gets truncated when name contains invalid characters
                IDatasetName dn = GpUtilities.CreateRasterDatasetName(value.GetAsText()) as IDatasetName;

                // A value that cannot be parsed into a raster dataset name falls through to true.
                if (dn != null)
                {
                    string sourceName = dn.Name;
                    targetWorkspace = (IWorkspace)((IName)dn.WorkspaceName).Open();

                    string extension = Path.GetExtension(sourceName);
                    // For the three extensions looked up by message id, the extension is dropped.
                    // In a file system workspace, FileSystemNameChecker's verdict on the base name
                    // within the folder is returned directly, bypassing workspace correction.
                    // Other workspace types continue to the comparison below with the extension
                    // removed.
                    if (FileExtensions.Equals(extension, StringLookup.GetMessage("", 60707))
                        || FileExtensions.Equals(extension, StringLookup.GetMessage("", 63310))
                        || FileExtensions.Equals(extension, StringLookup.GetMessage("", 60210)))
                    {
                        // for files we simply verify adapted name == original name                            
                        sourceName = Path.GetFileNameWithoutExtension(sourceName);
                        
                        if (targetWorkspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                        {
                            return FileSystemNameChecker.ValidateFileName(targetWorkspace.PathName, sourceName, out _);
                        }
                    }

                    // Same rule as for tables: the name must survive correction and qualification
                    // unchanged, ignoring case.
                    string name = targetWorkspace.CorrectDatasetName(sourceName, true);
                    name = targetWorkspace.GetQualifiedDatasetName(name);
                    if (String.Compare(name, sourceName, StringComparison.InvariantCultureIgnoreCase) != 0)
                        return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks validity of input and outputfilename
        /// and returns a Gp-type.
        /// </summary>
        /// <param name="inTableParam"></param>
        /// <param name="outTableParam"></param>
        /// <param name="fieldNameParam"></param>
        /// <param name="additionalFields">Potential (new!) fields that do not exist in the given out dataset but will be created by some other parameter.</param>
        /// <param name="treatAdditionalFieldsAsExisting">If true, the additional fields will be treated as if they already exist in the table and the given field will not get a warning for existing in the table.</param>
        /// <param name="placeNewFieldAfterAdditional">If true, the new field is presumably to be added after the fields given in <see cref="additionalFields"/> or doesn't matter.</param>
        /// <returns>An instance that describes the (potential) problem with the field name.</returns>
        public static FieldValidationResult ValidateFieldName(
            IXtParameter inTableParam, IXtParameter outTableParam, IXtParameter fieldNameParam,
            IEnumerable<IXtField> additionalFields = null, bool treatAdditionalFieldsAsExisting = true, bool placeNewFieldAfterAdditional = true)
        {
            // anything empty (or impossible to specify: outTable not null, but field empty) -> return ok.
            if (outTableParam == null || fieldNameParam == null)
                return FieldValidationResult.Ok;
            // Missing parameters, GP parameters or values all yield Ok, because there is nothing
            // yet to compare.
            SoldeVikGPParameterBase outTable = outTableParam.GpParameter, fieldParameter = fieldNameParam.GpParameter;
            if (outTable == null || fieldParameter == null)
                return FieldValidationResult.Ok;
            IGPValue outValue = outTable.GpValue, fieldValue = fieldParameter.GpValue;
            if (outValue == null || outValue.IsEmpty() || fieldValue == null || fieldValue.IsEmpty())
                return FieldValidationResult.Ok;

            string fieldName = fieldValue.GetAsText();

            // get existing fields (if any).
            IDETable outTableDE = null;
            try
            {
                // Existing fields come from the input table parameter. If decoding fails,
                // outTableDE stays null and validation proceeds against an empty field set.
                if (inTableParam != null && inTableParam.GpParameter != null)
                {
                    var param = inTableParam.GpParameter.GpValue;
                    if (param != null && !param.IsEmpty())
                        outTableDE = GpUtilities.DecodeDETable(param);
                }
            }
            catch
            {
                // Ignore any error.
            }

            // get workspace of the out table.
            IWorkspace ws = null;
            try
            {
                // For a layer value the catalog path of its data is used instead of the displayed
                // text. The path is tried first as a feature class name, then as a table name, and
                // without an openable workspace the result is Ok.
                string outTableStr = outValue.GetAsText();
                IGPLayer lay = outValue as IGPLayer;
                if (lay != null)
                    outTableStr = lay.DataElement.CatalogPath;
                IDatasetName dsName = GpUtilities.CreateFeatureClassName(outTableStr) as IDatasetName ?? CreateTableName(outTableStr);
                ws = ((IName)dsName.WorkspaceName).Open() as IWorkspace;
            }
            catch
            {
                // Ignore any error.
            }
            if (ws == null)
                return FieldValidationResult.Ok;

            IFieldEdit newField;
            // A field descriptor on the parameter supplies the field object, and both its name and
            // alias are set to the typed text. Otherwise a new nullable, editable integer field
            // with default -1 carries the typed name.
            if (fieldNameParam is XtStringValueParameter && ((XtStringValueParameter) fieldNameParam).FieldDescriptor != null)
            {
                // field descriptor. mind alias.
                newField = ((XtStringValueParameter) fieldNameParam).FieldDescriptor.OriginalObject as IFieldEdit;
                newField.Name = fieldName;
                newField.AliasName = fieldName;
            }
            else
            {
                newField = new FieldClass
                {
                    Name = fieldName,
                    Type = esriFieldType.esriFieldTypeInteger,
                    IsNullable = true,
                    Required = false,
                    Editable = true,
                };
                // dummy default value.
                newField.DefaultValue = -1;
            }

            IXtField field = XtAoFactory.Instance.ConstructXtField((IField)newField);

            // search for new fields.
            int index = -1;
            // The decoded fields are cloned so that adding fields here does not alter the decoded
            // table.
            var fieldsEdit = outTableDE == null ? new FieldsClass() as IFields : (IFields) ((IClone)outTableDE.Fields).Clone();
            var originalFields = XtAoFactory.Instance.ConstructXtFields(fieldsEdit);
            // The type of the output parameter decides whether the feature class or the table
            // default fields are merged in.
            var newFields = outTableParam is XtFeatureClassParameter 
                ? XtAoFactory.Instance.ConstructFeatureClassXtFields() 
                : XtAoFactory.Instance.ConstructTableXtFields();
            AddMissingFields(originalFields, newFields, true);
            // the additional fields count as new ones.
            int alreadyExistingFields = 0;
            if (!treatAdditionalFieldsAsExisting)
                alreadyExistingFields = originalFields.Count;
            if (!placeNewFieldAfterAdditional)
            {
                // store position -> place the new field before the additional fields.
                index = originalFields.Count;
                originalFields.Add(field);
            }
            AddMissingFields(originalFields, additionalFields, false);
            if (treatAdditionalFieldsAsExisting)
                alreadyExistingFields = originalFields.Count;
            if (placeNewFieldAfterAdditional)
            {
                // store position -> place the new field after existing and additional fields.
                index = originalFields.Count;
                originalFields.Add(field);
            }

            IXtWorkspace workspace = XtAoFactory.Instance.ConstructXtWorkspace(ws);
            // Validate yields one result per field in list order, so ElementAt(index) selects the
            // result for the new field at the position recorded above.
            XtFieldValidationResult validationResult = originalFields.Validate(workspace, null, alreadyExistingFields, null, null).ElementAt(index);
            // The result and its message are wrapped together so callers get both the validation
            // detail and displayable text.
            string errorMessage = validationResult.GetErrorMessage(false);

            return new FieldValidationResult(validationResult, errorMessage);
        }
    }
}
