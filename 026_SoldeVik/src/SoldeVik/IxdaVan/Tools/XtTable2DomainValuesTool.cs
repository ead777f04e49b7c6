/*
 * Fills an existing domain from the rows of a table or table view, in one of two ways. For a range
 * domain it sets the minimum and maximum to the extremes of the code column. For a coded-value
 * domain it gathers each distinct code, keeps the first non-blank description found for it, and
 * then adds these entries to the domain, after clearing it first if asked to. ConstructParameters,
 * UpdateParameters, ValidateParameterInternal and Execute all find the four parameters by the
 * constant names at the end of the class. The domain given to the second constructor decides which
 * field types are offered and accepted. Execute passes that domain to UpdateDomain, which reads
 * its Type, so running the tool needs the constructor that supplies a domain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Statistics;

namespace SoldeVik.IxdaVan.Tools
{
  internal sealed class XtTable2DomainValuesTool : XtBaseTool
  {
    /// <summary>
    /// Passed to the base constructor as the tool's name, together with the group name.
    /// </summary>
    private static readonly string _subToolName = "Table To Coded-Value Domain";

    private readonly XtDomainManager _domainManager;

    /// <summary>
    /// Null when the parameterless constructor is used, in which case the field filters accept
    /// every listed type and UpdateParameters leaves the enabled state alone.
    /// </summary>
    private readonly XtDomain _domain;

    public XtTable2DomainValuesTool() : base(_subToolName, "Coded-Value Domains") { }

    public XtTable2DomainValuesTool(XtDomainManager domainManager, XtDomain domain)
      : this()
    {
      _domainManager = domainManager;
      _domain = domain;
    }
    /// <summary>
    /// The tool never runs in the background, so Execute works in the foreground.
    /// </summary>
    public override bool CanBeExecutedInBackground(IXtParameters parameters)
    {
      return false;
    }

    public override bool IsGpTool
    {
      get { return false; }
    }

    /// <summary>
    /// Builds the four parameters in the order table, code field, description field, update option,
    /// and each one is added under the name that later lookups use.
    /// </summary>
    public override IXtParameters ConstructParameters()
    {
      var parameters = new XtParameters();

      var tableParam = new XtTableViewParameter(Name, InputTableParameterName);

      parameters.Add(tableParam);

      var codeFieldParam = new XtFieldParameter(Name, CodeFieldParameterName);

      // With a domain, the code field offers the domain's own field type plus types that can widen
      // into it. For example, a Double domain also offers SmallInteger, Integer, Single and OID. A
      // type not listed in the switch, such as Date, offers only itself.
      if (_domain != null)
      {
        codeFieldParam.AddFilter(_domain.FieldType);

        switch (_domain.FieldType)
        {
          case XtFieldType.Integer:
            codeFieldParam.AddFilter(XtFieldType.SmallInteger);
            codeFieldParam.AddFilter(XtFieldType.OID); break;
          case XtFieldType.Single:
            codeFieldParam.AddFilter(XtFieldType.SmallInteger);
            codeFieldParam.AddFilter(XtFieldType.Integer);
            codeFieldParam.AddFilter(XtFieldType.OID); break;
          case XtFieldType.Double:
            codeFieldParam.AddFilter(XtFieldType.SmallInteger);
            codeFieldParam.AddFilter(XtFieldType.Integer);
            codeFieldParam.AddFilter(XtFieldType.Single);
            codeFieldParam.AddFilter(XtFieldType.OID); break;
          case XtFieldType.String:
            codeFieldParam.AddFilter(XtFieldType.Date);
            codeFieldParam.AddFilter(XtFieldType.Double);
            codeFieldParam.AddFilter(XtFieldType.Integer);
            codeFieldParam.AddFilter(XtFieldType.Single);
            codeFieldParam.AddFilter(XtFieldType.SmallInteger);
            codeFieldParam.AddFilter(XtFieldType.OID); break;
        }
      }
      else
      {
        // Without a domain, every one of the seven supported types is offered as a code field.
        codeFieldParam.AddFilter(XtFieldType.Date);
        codeFieldParam.AddFilter(XtFieldType.Double);
        codeFieldParam.AddFilter(XtFieldType.Integer);
        codeFieldParam.AddFilter(XtFieldType.Single);
        codeFieldParam.AddFilter(XtFieldType.SmallInteger);
        codeFieldParam.AddFilter(XtFieldType.String);
        codeFieldParam.AddFilter(XtFieldType.OID);
      }

      // Ties the field list to the chosen table, so the choices are the fields of that table.
      codeFieldParam.AddDependency(tableParam);

      parameters.Add(codeFieldParam);

      // Optional because a coded-value entry can have no description; any of the seven types is
      // allowed, since values become strings through Convert.ToString.
      var descriptionFieldParam = new XtFieldParameter(Name,
                                                       DescriptionFieldParameterName,
                                                       XtParameterType.Optional);

      descriptionFieldParam.AddFilter(XtFieldType.Date);
      descriptionFieldParam.AddFilter(XtFieldType.Double);
      descriptionFieldParam.AddFilter(XtFieldType.Integer);
      descriptionFieldParam.AddFilter(XtFieldType.Single);
      descriptionFieldParam.AddFilter(XtFieldType.SmallInteger);
      descriptionFieldParam.AddFilter(XtFieldType.String);
      descriptionFieldParam.AddFilter(XtFieldType.OID);

      descriptionFieldParam.AddDependency(tableParam);

      parameters.Add(descriptionFieldParam);

      // Defaults to Append, so existing codes stay unless the user picks Replace; UpdateDomain
      // called directly defaults to Replace instead.
      var updateOptionParam = new XtEnumValueParameter<XtDomainUpdateOption>(Name,
                                                                             UpdateOptionParameterName,
                                                                             XtParameterType.Optional)
      {
        Value = XtDomainUpdateOption.Append
      };

      parameters.Add(updateOptionParam);

      return parameters;
    }

    public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
    {
      base.UpdateParameters(parameters, gpEnvManager);

      // A range domain takes only min and max from the code field, so the update option and the
      // description field are disabled for it.
      if (_domain != null)
      {
        ((XtEnumValueParameter<XtDomainUpdateOption>)parameters[UpdateOptionParameterName]).Enabled = (_domain.Type == XtDomainType.CodedValue);

        ((XtFieldParameter)parameters[DescriptionFieldParameterName]).Enabled = (_domain.Type == XtDomainType.CodedValue);
      }
    }

    protected override IXtValidationResult
      ValidateParameterInternal(
        IXtValidationResult result,
        IXtParameter param,
        IXtParameters parameters,
        XtGpEnvManager gpEnvManager = null,
        bool invokedFromGpTool = false)
    {
      // Field types accepted as a code. String is added only for a coded-value domain, so with a
      // range domain or with no domain at all a string code field fails validation below.
      var supportedNumberFieldTypes = new HashSet<XtFieldType>(new[]
                                                               {
                                                                 XtFieldType.Date,
                                                                 XtFieldType.SmallInteger,
                                                                 XtFieldType.Integer,
                                                                 XtFieldType.OID,
                                                                 XtFieldType.Single,
                                                                 XtFieldType.Double
                                                               });

      if (_domain != null && _domain.Type == XtDomainType.CodedValue)
      {
        supportedNumberFieldTypes.Add(XtFieldType.String);
      }

      switch (param.Name)
      {
        case InputTableParameterName:
        {
          // An empty parameter is left unreported here.
          if (param.IsEmpty)
          {
            break;
          }

          // Field checks run only once the table value exists, so a bad path does not also produce
          // field errors.
          if (XtGpUtilities.GpUtilities.Exists(param.GpParameter.GpValue))
          {
            var tableView = (XtTableViewParameter)param;

            var fields = tableView.Fields;

            // Reports an error when no field of an accepted type is present, because no code field
            // could then be chosen.
            if (fields == null || !fields.Any(field => supportedNumberFieldTypes.Contains(field.Type)))
            {
                result.AddError(Resources.LocalizedText187, XtErrorType.Undefined);
            }

            // Adds a warning when the table has no records.
            XtParameterValidator.WarnIfNoRecords(result, tableView);
          }

          break;
        }
        case CodeFieldParameterName:
        {
          var codeFieldParam = (XtFieldParameter)param;

          if (codeFieldParam.IsEmpty)
          {
            break;
          }

          string codeFieldName = codeFieldParam.SelectedFieldName;

          var tableParam = (XtTableViewParameter)parameters[InputTableParameterName];

          // Without a table there is no field list to check the chosen name against.
          if (tableParam.IsEmpty)
          {
            break;
          }

          var fields = tableParam.Fields;
          int codeFieldIndex = -1;

          // The assignment inside the condition stores the index; a missing list or a negative
          // index means the selected field is not in the table.
          if (fields == null || (codeFieldIndex = fields.Find(codeFieldName)) < 0)
          {
                result.AddError(Resources.LocalizedText167, XtErrorType.Undefined);

            break;
          }

          XtFieldType type = fields[codeFieldIndex].Type;
          
          // An accepted type ends the check without error; any other type falls through to the
          // error below.
          if (supportedNumberFieldTypes.Contains(type))
          {
            break;
          }

          result.AddError(Resources.LocalizedText197, XtErrorType.Undefined);

          break;
        }
        case DescriptionFieldParameterName:
        {
          var descriptionFieldParam = (XtFieldParameter)param;

          if (descriptionFieldParam.IsEmpty)
          {
            break;
          }

          // A disabled description field, as with a range domain, is skipped because Execute will
          // not use it for range domains.
          if (!descriptionFieldParam.Enabled)
          {
            break;
          }

          string descriptionFieldName = descriptionFieldParam.SelectedFieldName;

          var tableParam = (XtTableViewParameter)parameters[InputTableParameterName];

          if (tableParam.IsEmpty)
          {
            break;
          }
          
          var fields = tableParam.Fields;
          int descriptionFieldIndex = -1;

          if (fields == null || (descriptionFieldIndex = fields.Find(descriptionFieldName)) < 0)
          {
                result.AddError(Resources.LocalizedText167, XtErrorType.Undefined);

            break;
          }

          XtFieldType type = fields[descriptionFieldIndex].Type;

          // These are the same seven types that UpdateDomain can turn into strings; any other type
          // is reported as an error.
          switch (type)
          {
            case XtFieldType.SmallInteger:
            case XtFieldType.Integer:
            case XtFieldType.Single:
            case XtFieldType.Double:
            case XtFieldType.String:
            case XtFieldType.Date:
            case XtFieldType.OID:
              break;
            default:
                result.AddError(Resources.LocalizedText197, XtErrorType.Undefined);

              break;
          }

          break;
        }
      }

      return result;
    }

    /// <summary>
    /// Reads the parameters, records usage statistics, and hands the real work to UpdateDomain with
    /// the tool's own domain.
    /// </summary>
    public override void Execute(IXtParameters parameters, 
                                 TrackCancelHelper tracker = null, 
                                 XtGpEnvManager gpEnvManager = null, 
                                 IGPMessages gpMessages = null)
    {
      var tableView = (XtTableViewParameter)parameters[InputTableParameterName];

      var attributeTable = tableView.GpParameter.Table;

      var updateOptionParam = ((XtEnumValueParameter<XtDomainUpdateOption>)
                               parameters[UpdateOptionParameterName]);

      var updateOption = updateOptionParam.Value;

      ParameterStatistics.WriteTableViewInput(tableView, Name);

      ParameterStatistics.WriteEnumValue(updateOptionParam, Name, StatisticsPropertyType.UpdateDomainValuesType);

      var codeField = ((XtFieldParameter)parameters[CodeFieldParameterName]).SelectedField;

      var descriptionField = ((XtFieldParameter)parameters[DescriptionFieldParameterName]).SelectedField;

      UpdateDomain(_domain,
                   attributeTable,
                   codeField,
                   descriptionField,
                   tableView.CanUseSelectedObjects(gpEnvManager) && tableView.UseSelectedObjects && tableView.HasSelectedObjects,
                   updateOption,
                   tracker);
    }

    /// <summary>
    /// Changes the given domain in place, and only after the whole cursor has been read, so a
    /// cancellation during the scan leaves the domain as it was. A cancellation while entries are
    /// being added can leave them partly added.
    /// </summary>
    internal static void UpdateDomain(XtDomain                  domain,
                                      IAttributeTable           attributeTable,
                                      IXtField                  codeField,
                                      IXtField                  descriptionField,
                                      bool                      useSelectedItems = false,
                                      XtDomainUpdateOption      updateOption     = XtDomainUpdateOption.Replace,
                                      TrackCancelHelper         tracker          = null)
    {
      // Null codes are removed by the query itself, so the loops below mostly see non-null values.
      var filter = new QueryFilterClass
      {
        WhereClause = codeField.Name + " is not null"
      };

      // The attribute table may already be a table; otherwise its AttributeTable property gives
      // the table to search.
      var table = attributeTable as ITable ?? 
                  attributeTable.AttributeTable;

      ICursor cursor = null;

      // Recycling cursors are requested, so each row object is reused on the next NextRow call and
      // its values are read at once.
      if (useSelectedItems)
      {
        Localization2.TableUtils.GetSelectionSet(attributeTable).Search(filter, true, out cursor);
      }
      else
      {
        cursor = table.Search(filter, true);
      }

      if (tracker != null)
      {
        tracker.VerifyCancellation<UserCancelException>();
      }

      // With no cursor the domain is left unchanged.
      if (cursor == null)
      {
        return;
      }

      try
      {
        int codeFieldIndex = cursor.FindField(codeField.Name);

        // We just go ahead in this case and scan the table and determine
        // the min and max values from the table itself...
        if (domain.Type == XtDomainType.Range)
        {
          // Both stay null until the first convertible value, which then becomes both the min and
          // the max.
          object min = null;

          object max = null;

          var comparer = domain.Comparer;

          IRow row;

          while ((row = cursor.NextRow()) != null)
          {
            if (tracker != null) { tracker.VerifyCancellation<UserCancelException>(); }

            var value = row.Value[codeFieldIndex];

            if (value != null && !Convert.IsDBNull(value))
            {
              object temp;

              // Values that cannot be converted to the domain's type are skipped rather than
              // failing the whole scan.
              if (domain.TryChangeType(value, out temp))
              {
                // The domain's comparer orders the values. For example, codes 5, 2, 9 give min 2
                // and max 9.
                if (min == null || comparer.Compare(min, temp) > 0)
                {
                  min = temp;
                }

                if (max == null || comparer.Compare(max, temp) < 0)
                {
                  max = temp;
                }
              }
            }
          }

          var domainRange = (XtRangeDomain)domain;

          // If no row gave a convertible value, both bounds fall back to the domain's default
          // value.
          domainRange.MinValue = min ?? domain.GetDefaultValue();

          domainRange.MaxValue = max ?? domain.GetDefaultValue();
        }
        else
        {
          // Any domain that is not a range domain is treated as coded-value, and this cast throws
          // if it is not one.
          var codedValueDomain = (XtCodedValueDomain)domain;

          int descriptionFieldIndex = -1;

          // Stays null for types outside the list, and then no description is read.
          Func<object, string> getDescriptionString = null;

          if (descriptionField != null)
          {
            descriptionFieldIndex = cursor.FindField(descriptionField.Name);

            switch (descriptionField.Type)
            {
              case XtFieldType.SmallInteger:
              case XtFieldType.Integer:
              case XtFieldType.Single:
              case XtFieldType.Double:
              case XtFieldType.String:
              case XtFieldType.Date:
              case XtFieldType.OID:
                getDescriptionString = Convert.ToString;
                break;

              default:
                break;
            }
          }

          // Entries are keyed by the converted code and keep the order in which codes first appear
          // in the cursor.
          var entries = new CodedValueEntryEntries();

          object temp = null;

          IRow row;

          while ((row = cursor.NextRow()) != null)
          {
            if (tracker != null) { tracker.VerifyCancellation<UserCancelException>(); }

            var value = row.Value[codeFieldIndex];

            if (value != null && !Convert.IsDBNull(value))
            {
              // Converting to the domain's type first means that, for example, row values 1 and
              // 1.0 in a Double domain become the same key.
              if (codedValueDomain.TryChangeType(value, out temp) && temp != null && !Convert.IsDBNull(temp))
              {
                string description = null;

                if (descriptionFieldIndex > -1 && getDescriptionString != null)
                {
                  var descriptionValue = row.Value[descriptionFieldIndex];

                  if (descriptionValue != null && !Convert.IsDBNull(descriptionValue))
                  {
                    description = getDescriptionString(descriptionValue);
                  }
                }

                // The first row for a code creates its entry, and later rows only fill a blank
                // description. For example, rows (1, null), (1, "A"), (1, "B") give code 1 with
                // description "A".
                if (!entries.Contains(temp))
                {
                  entries.Add(new CodedValueEntry(temp, description));
                }
                else if (!String.IsNullOrWhiteSpace(description))
                {
                  var entry = entries[temp];

                  if (String.IsNullOrWhiteSpace(entry.Description))
                  {
                    entry.Description = description;
                  }
                }
              }
            }
          }

          // Replace empties the domain before adding; Append adds the collected entries to the
          // codes already present.
          if (updateOption == XtDomainUpdateOption.Replace)
          {
            codedValueDomain.Clear();
          }

          // Entries are added in order of first appearance, and cancellation is checked before
          // each one.
          foreach (var entry in entries)
          {
            if (tracker != null) { tracker.VerifyCancellation<UserCancelException>(); }

            codedValueDomain.Add(entry.Key, entry.Description);
          }
        }
      }
      finally
      {
        // Releases the COM cursor even when cancellation throws during the scan; the cursor is
        // never null here because of the earlier return.
        if (Marshal.IsComObject(cursor))
        {
          Marshal.ReleaseComObject(cursor);
        }
      }
    }

    /// <summary>
    /// Gives lookup by code together with insertion order; keys are compared with the default
    /// equality of the boxed values.
    /// </summary>
    private sealed class CodedValueEntryEntries : KeyedCollection<object, CodedValueEntry>
    {
      protected override object GetKeyForItem(CodedValueEntry item)
      {
        return item.Key;
      }
    }
    
    private sealed class CodedValueEntry
    {
      public CodedValueEntry(object code, string description = null)
      {
        // A null code cannot be a collection key, so it is rejected.
        if (code == null) { throw new ArgumentNullException("code"); }

        Key = code;

        Description = description;
      }

      /// <summary>
      /// The key is fixed after construction because it is the collection key; the description
      /// stays settable so later rows can fill it.
      /// </summary>
      public object Key { get; private set; }
      
      public string Description { get; set; }
    }  

    #region UI parameters

    /// <summary>
    /// These names are the keys into the parameter collection and the case labels in validation, so
    /// they must stay constants and match in both places.
    /// </summary>
    public const string InputTableParameterName = "in_table";

    public const string CodeFieldParameterName = "code_field";

    public const string DescriptionFieldParameterName = "desc_field";

    public const string UpdateOptionParameterName = "update_option";

    #endregion
  }
}
