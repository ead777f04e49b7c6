/*
 * Turns a component event's arguments into one report part titled with the component's display
 * name. Its children are the custom parameters first, then, only for tool-parameter events, the
 * collected details of each non-output parameter. Parameters are collected one at a time, and each
 * wrapper is awaited before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public class ComponentInfoBuilder : IReportPartBuilder
    {
        private readonly XtComponentEventArgs _args;


        public ComponentInfoBuilder(XtComponentEventArgs args)
        {
            _args = args;
        }


        public async Task<ReportPart> Build()
        {
            // With no arguments there is nothing to describe, so the task yields null rather than
            // an empty part.
            if (_args == null)
                return null;

            var subparts = new List<ReportPart>();

            try
            {
                var custProps = _args.CustomParameters;
                if (custProps != null && custProps.Count > 0)
                {
                    foreach (var param in custProps)
                    {
                        // Each custom parameter becomes a titled part holding one child whose
                        // title is the value's text; a null value throws here, and the outer catch
                        // then ends the listing while keeping the parts already added.
                        subparts.Add(new ReportPart
                        {
                            Title = param.Key,
                            SubParts = new[]
                            {
                                new ReportPart { Title = param.Value.ToString() }
                            }
                        });
                    }
                }

                // Do this below, after custom properties

                var args2 = _args as XtToolParametersEventArgs;
                if (args2 != null)
                {
                    var parameters = args2.Parameters;
                    // Output parameters are left out; a null parameter list gives a null plist,
                    // which skips this step.
                    var plist = parameters?.Where(x => x.ParamType != XtParameterType.Output).ToList();
                    if (plist != null && plist.Count > 0)
                    {
                        foreach (var param in plist)
                        {
                            // A failure for one parameter is swallowed, so the remaining
                            // parameters are still reported.
                            try
                            {
                                var helper = ReportParameterWrapperFactory.Create(param);
                                var subparts2 = await helper.CollectInfo();
                                var subpart = new ReportPart()
                                {
                                    Title = param.DisplayName,
                                    SubParts = subparts2,
                                };
                                subparts.Add(subpart);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }

            // Falls back to the event-args type name when the component or its display name is
            // missing.
            return new ReportPart
            {
                Title = _args.Component?.DisplayName ?? nameof(XtComponentEventArgs),
                SubParts = subparts,
            };
        }
    }
}
