/*
 * Adapts an area-units setting for a measure control and accepts either an area parameter, which
 * carries units and a value, or an enum parameter whose value is itself the units. The constructor
 * casts the parameter once into two fields, and at most one of them is non-null. The overrides
 * check whichever field is set to decide what to show, to read and write the units, and to supply
 * the allowed units. Change notifications re-sync the selected units, and a change to the enum's
 * allowed values re-runs initialization.
 */
using System;
using System.Collections.Generic;
using Localization2;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtAreaControlVM : XtMeasureControlVM<XtAreaUnits>
  {
    /// <summary>
    /// Units offered for quick selection, passed to the base constructor.
    /// </summary>
    private static readonly XtAreaUnits[] DefaultQuickAccessUnits = { XtAreaUnits.SquareMeters, XtAreaUnits.Ares };

    private XtAreaParameter _areaParameter;
    private XtEnumValueParameter<XtAreaUnits> _enumValueParameter;

    public XtAreaControlVM(IXtTool tool, XtBaseToolVM toolVM, IXtParameter parameter,
                           Predicate<XtAreaUnits> unitsFilter = null)
      : base(tool, toolVM, parameter, DefaultQuickAccessUnits, unitsFilter)
    {
      _areaParameter = parameter as XtAreaParameter;
      _enumValueParameter = parameter as XtEnumValueParameter<XtAreaUnits>;
    }

    protected override bool CanShowUnits
    {
      // Units are shown for either kind of parameter, but a value is shown only for an area
      // parameter.
      get { return _areaParameter != null || _enumValueParameter != null; }
    }

    protected override bool CanShowValue
    {
      get { return _areaParameter != null; }
    }

    protected override XtAreaUnits UnitsFromParameter
    {
      get
      {
        // Reads the base _parameter rather than the cached fields and falls back to the enum
        // default when neither cast matches.
        var p = _parameter as XtAreaParameter;
        if (p != null)
          return p.XtAreaUnits;

        var enumValueParam = _parameter as XtEnumValueParameter<XtAreaUnits>;
        if (enumValueParam != null)
          return enumValueParam.Value;

        return default(XtAreaUnits);
      }
      set
      {
        if (_areaParameter != null)
          _areaParameter.XtAreaUnits = value;
        else if (_enumValueParameter != null)
          _enumValueParameter.Value = value;
      }
    }

    protected override IEnumerable<XtAreaUnits> UnitsDomain
    {
      // Only an enum parameter supplies a units domain; otherwise this is null.
      get { return _enumValueParameter == null ? null : _enumValueParameter.Values; }
    }

    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      base.OnParameterPropertyChanged(parameter, paramPropertyName);

      if (parameter == _areaParameter)
      {
        if (paramPropertyName == XtAreaParameter.PropertyNames.AreaUnits ||
            paramPropertyName == XtAreaParameter.PropertyNames.XtAreaUnits ||
            ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
        {
          ChangeSelectedUnits(_areaParameter.XtAreaUnits);
          return;
        }
      }
      else if (parameter == _enumValueParameter)
      {
        if (paramPropertyName == XtEnumValueParameter<XtAreaUnits>.PropertyNames.Value ||
            ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
        {
          ChangeSelectedUnits(_enumValueParameter.Value);
          return;
        }
        // The allowed units changed, so the control is rebuilt.
        if (paramPropertyName == XtEnumValueParameter<XtAreaUnits>.PropertyNames.Values)
          Initialize();
      }
    }
  }
}
