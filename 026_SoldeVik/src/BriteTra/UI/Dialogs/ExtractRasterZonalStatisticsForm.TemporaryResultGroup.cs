/*
 * Checks proposed output field names against the naming rules of the place where results will be
 * written. The form assigns Dataset (the input layer's dataset or the chosen result workspace) and
 * then Name (the zone field name), and calls ValidateField for each checked statistic.
 * ValidateField builds a field set that mirrors the target: a clone of the existing table's
 * fields, or the required fields of a new object class plus the zone field. It appends the
 * candidate, runs the geodatabase field checker, and turns the first error on the candidate into a
 * message. ValidateField must not be called before a dataset is assigned.
 */
using ESRI.ArcGIS.Geodatabase;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
  partial class ExtractRasterZonalStatisticsForm
  {
    private class TemporaryResultGroup
    {
      /// <summary>
      /// A single checker serves every call; the Dataset setter retargets its ValidateWorkspace
      /// whenever the dataset changes.
      /// </summary>
      private IFieldChecker m_FieldChecker = new FieldCheckerClass();

      private IDataset m_ResultDataset;
      /// <summary>
      /// Set through Name. Only the new-table branch of ValidateField adds it as an extra field.
      /// </summary>
      private string m_TemporaryResultTableName;

      internal TemporaryResultGroup() {}

      internal bool IsValid
      {
        // Without a dataset there is no workspace to check against, so the form skips validation
        // and ValidateField throws.
        get { return m_ResultDataset != null; }
      }

      internal IDataset Dataset
      {
        get { return m_ResultDataset; }

        set
        {
          // Assigning the same dataset again keeps the current Name and checker settings.
          if (Equals(m_ResultDataset, value))
            return; // same dataset

          string error = null;
          // A different dataset clears Name; OnRefreshResultTableName sets it again from the zone
          // field right after assigning Dataset.
          Name = error;

          m_ResultDataset = value;
          if (m_ResultDataset == null)
            return;

          // A workspace (new-table output) is itself the validation target; any other dataset is
          // validated against the workspace that contains it.
          var workspace = m_ResultDataset as IWorkspace;
          if (workspace == null)
            m_FieldChecker.ValidateWorkspace = m_ResultDataset.Workspace;
          else
            m_FieldChecker.ValidateWorkspace = workspace;
        }
      }
      internal string Name
      {
        get { return m_TemporaryResultTableName; }
        set { m_TemporaryResultTableName = value; }
      } 

      internal bool ValidateField(string name, out string errorText)
      {
        if (!IsValid)
          throw new System.InvalidOperationException();

        IFieldsEdit fields;
        // do/while(false) runs once and lets break jump straight to the success return when the
        // checker reports no errors.
        do
        {
          // A workspace means a new table will be created; anything else is cast to ITable as an
          // existing table.
          var objClassDesc = m_ResultDataset as IWorkspace;
          if (objClassDesc == null)
          {
            // The fields are cloned so that adding the candidate does not touch the live table's
            // field set.
            fields = GetFields(((ITable) m_ResultDataset).Fields) as IFieldsEdit;
          }
          else
          {
            var objClassDesc2 = new ObjectClassDescriptionClass();
            // A new table starts from the required fields of an object class description.
            fields = (IFieldsEdit) objClassDesc2.RequiredFields;
            if (!string.IsNullOrEmpty(m_TemporaryResultTableName))
            {
              // The zone field is added so that a statistic name equal to it is caught as a
              // duplicate.
              IFieldEdit field = new FieldClass {Name = m_TemporaryResultTableName};
              fields.AddField(field);
            }
          }

          {
            IFieldEdit field = new FieldClass {Name = name};
            fields.AddField(field);

            IFields newFields;
            IEnumFieldError enumFieldError;
            // Besides the error list, the checker returns a corrected field set; the messages
            // below take the candidate's name from that set.
            m_FieldChecker.Validate(fields, out enumFieldError, out newFields);

            if (enumFieldError == null)
              break;
            enumFieldError.Reset();
            IFieldError fieldError;
            while ((fieldError = enumFieldError.Next()) != null)
            {
              // Entries with no error, and errors on other fields such as existing columns, are
              // skipped; only an error on the candidate field just added counts.
              if (fieldError.FieldError == esriFieldNameErrorType.esriNoFieldError || !Equals(fields.get_Field(fieldError.FieldIndex), field))
                continue;

              switch (fieldError.FieldError)
              {
                case esriFieldNameErrorType.esriDuplicatedWord:
                  errorText = string.Format(Resource.ExtractRasterValuesForm_Message6, newFields.get_Field(fieldError.FieldIndex).Name);
                  return false;

                case esriFieldNameErrorType.esriInvalidCharacter:
                  errorText = string.Format(Resource.ExtractRasterValuesForm_Message7, newFields.get_Field(fieldError.FieldIndex).Name);
                  return false;

                case esriFieldNameErrorType.esriInvalidFieldNameLength:
                  errorText = string.Format(Resource.ExtractRasterValuesForm_Message8, newFields.get_Field(fieldError.FieldIndex).Name);
                  return false;

                case esriFieldNameErrorType.esriSQLReservedWord:
                  errorText = string.Format(Resource.ExtractRasterValuesForm_Message9, newFields.get_Field(fieldError.FieldIndex).Name);
                  return false;

                // Other error kinds are not reported, so a name with only such errors passes.
                default:
                  break;
              }
            }
          }
        }while (false);

        // Reached when there are no errors or none concerns the candidate; the empty text clears
        // the grid cell's error marker.
        errorText = string.Empty;
        return true;
      }

      private static IFields GetFields(IFields fields)
      {
        var cloneable = fields as ESRI.ArcGIS.esriSystem.IClone;
        // Clone through IClone gives an independent copy of the field collection.
        return cloneable.Clone() as IFields;
      }
    }
  }
}
