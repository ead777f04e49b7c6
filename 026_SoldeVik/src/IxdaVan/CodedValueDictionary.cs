/*
 * Turns a geodatabase coded-value domain into a code-to-label dictionary, optionally led by a
 * DBNull entry whose label comes from DomainUtilities.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    public class CodedValueDictionary : Dictionary<object, string>, FieldDomain
    {
        /// <param name="allowNulls">should the domain include null values?</param>
        public CodedValueDictionary(ICodedValueDomain codedValue, bool allowNulls = false)
            : base()
        {
            if (allowNulls)
                this.Add(DBNull.Value, DomainUtilities.GetNullValueLabel());

            // Codes are added in domain order; Dictionary.Add throws if a code repeats or equals
            // an earlier key.
            for (int i = 0; i < codedValue.CodeCount; i++)
            {
                object value = codedValue.Value[i];
                string name = codedValue.Name[i];
                this.Add(value, name);
            }
        }
    }
}
