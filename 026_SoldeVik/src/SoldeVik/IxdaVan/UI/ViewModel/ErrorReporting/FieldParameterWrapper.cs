/*
 * Gathers error-report details for a field parameter on a background task. When a field is
 * selected, it yields one untitled part whose sub-parts pair each field property name with its
 * text. Otherwise it yields one part holding a single sub-part titled with the parameter's text,
 * or EmptyValue when that text is blank. Any exception is caught, and the task still returns the
 * parts added before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class FieldParameterWrapper : ReportParameterWrapper
    {
        private readonly XtFieldParameter parameter;

        public FieldParameterWrapper(XtFieldParameter parameter)
        {
            this.parameter = parameter;
        }

        public override Task<List<ReportPart>> CollectInfo()
        {
            return Task.Run(() =>
            {
                var parts = new List<ReportPart>();

                try
                {
                    IXtField field = parameter.SelectedField;
                    if (field != null)
                    {
                        // Readonly, when set, decides the result by inversion: Readonly true gives
                        // false whatever field.Editable says, and a null Readonly falls back to
                        // field.Editable.
                        var fieldProperties = new Dictionary<string, object>
                        {
                            { "Name", field.Name },
                            { "Alias", field.Alias },
                            { "Type", field.Type },
                            { "Editable", field.Readonly == null ? field.Editable : !field.Readonly.Value },
                            { "IsNullable", field.IsNullable },
                            { "Required", field.Required },
                            { "Length", field.Length },
                            { "ModelName", field.ModelName },
                            { "Precision", field.Precision },
                            { "Scale", field.Scale }
                        };

                        // Each value is turned into text with ToString. A null property value
                        // throws here before the Add, and the catch below then leaves parts empty.
                        parts.Add(new ReportPart()
                        {
                            SubParts = fieldProperties.Select(x => new ReportPart()
                            {
                                Title = x.Key,
                                Value = x.Value.ToString()
                            }).ToArray()
                        });
                    }
                    else
                    {
                        // Whitespace-only text counts as missing, so "  " reports EmptyValue.
                        string value = EmptyValue;
                        if (!string.IsNullOrWhiteSpace(parameter.ValueAsText))
                            value = parameter.ValueAsText;
                        parts.Add(new ReportPart()
                        {
                            SubParts = new[]
                            {
                                new ReportPart()
                                {
                                    Title = value
                                }
                            }
                        });
                    }
                }
                catch(Exception ex)
                {
                    //the geoprocessing value may not be loaded for some reason
                }
                // Reached after a caught exception too, so a failure returns whatever was
                // collected rather than faulting the task.
                return parts;
            });
        }
    }
}
