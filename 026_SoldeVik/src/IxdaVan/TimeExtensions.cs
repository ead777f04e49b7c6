/*
 * Copies CIM time settings onto ArcObjects time interfaces. Each public Apply overload takes one
 * CIM definition and writes its fields to the matching ArcObjects target, and returns at once,
 * leaving the target unchanged, when that definition is null. Private helpers build the nested
 * values: a time reference from a Windows time zone id, a time extent from nullable millisecond
 * timestamps, and esri time units from the CIM enum. A caller with several definitions calls each
 * overload in turn, since none calls another.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using System;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Utilities;
namespace IxdaVan{
internal static class TimeExtensions
{
internal static void Apply(this ITimeData timeData,CIMTimeDataDefinition timeDataDefinition)
{
if(timeDataDefinition==null)
{
return;
}
// HasLiveData is set through ITimeData2, so the target must also implement that interface or the
// cast throws after UseTime has already been written.
timeData.UseTime=timeDataDefinition.UseTime;
((ITimeData2)timeData).HasLiveData=timeDataDefinition.HasLiveData;
}
internal static void Apply(this ITimeTableDefinition timeTableDefinition,CIMTimeDataDefinition timeDataDefinition)
{
if(timeDataDefinition==null)
{
return;
}
// A null CIM time reference or extent is passed through as null, which clears the target's value.
timeTableDefinition.TimeReference=timeDataDefinition.TimeReference.ToTimeReference();
timeTableDefinition.CustomTimeExtent=timeDataDefinition.CustomTimeExtent.ToTimeExtent();
}
internal static void Apply(this ITimeTableDefinition timeTableDefinition,CIMTimeTableDefinition timeFields)
{
if(timeFields==null)
{
return;
}
// Field names and the value format are copied unchanged, nulls included.
timeTableDefinition.StartTimeFieldName=timeFields.StartTimeField;
timeTableDefinition.EndTimeFieldName=timeFields.EndTimeField;
timeTableDefinition.TimeValueFormat=timeFields.TimeValueFormat;
timeTableDefinition.TrackIDFieldName=timeFields.TrackIDField;
}
internal static void Apply(this ITimeDimensionDefinition timeDimensionDefinition,CIMTimeDimensionDefinition timeDimensionFields)
{
if(timeDimensionFields==null)
{
return;
}
timeDimensionDefinition.TimeDimensionName=timeDimensionFields.TimeDimensionName;
timeDimensionDefinition.TimeDimensionFormat=timeDimensionFields.TimeDimensionFormat;
}
internal static void Apply(this ITimeDataDisplay timeDataDisplay,CIMTimeDisplayDefinition timeDisplayDefinition)
{
if(timeDisplayDefinition==null)
{
return;
}
// Interval and offset values are copied as they are; only their units are translated.
timeDataDisplay.TimeDataCumulative=timeDisplayDefinition.Cumulative;
timeDataDisplay.TimeInterval=timeDisplayDefinition.TimeInterval;
timeDataDisplay.TimeIntervalUnits=timeDisplayDefinition.TimeIntervalUnits.ToEsriTimeUnits();
timeDataDisplay.TimeOffset=timeDisplayDefinition.TimeOffset;
timeDataDisplay.TimeOffsetUnits=timeDisplayDefinition.TimeOffsetUnits.ToEsriTimeUnits();
}
private static ITimeReference ToTimeReference(this CIMTimeReference timeReference)
{
if(timeReference==null)
{
return null;
}
// The time reference is created from the CIM Windows time zone id, and the daylight saving and
// dynamic rule flags are then copied onto it.
ITimeReference val=new TimeZoneFactoryClass().CreateTimeReferenceFromWindowsID(timeReference.TimeZoneNameID);
val.RespectsDaylightSavingTime=timeReference.RespectsDaylightSavingTime;
val.RespectsDynamicAdjustmentRules=timeReference.RespectsDynamicAdjustmentRules;
return val;
}
private static ITimeExtent ToTimeExtent(this CIMTimeExtent timeExtent)
{
if(timeExtent==null)
{
return null;
}
// Start and end are converted separately, so a missing timestamp gives a null ITime for that end
// only, and the Empty flag and the extent's own time reference are copied too.
ITimeExtent val=new TimeExtentClass{StartTime=timeExtent.StartTime.ToTime(),EndTime=timeExtent.EndTime.ToTime(),Empty=timeExtent.Empty,TimeReference=timeExtent.TimeReference.ToTimeReference()};
return val;
}
private static ITime ToTime(this long? unixMilliseconds)
{
if(!unixMilliseconds.HasValue)
{
return null;
}ITime val=new TimeClass();
// The millisecond count is turned into a DateTime by the utility and then stored through
// SetFromOleTime.
DateTime dateTime=DateTimeUtilities.FromUnixTimeMilliseconds(unixMilliseconds.Value);
val.SetFromOleTime(dateTime);
return val;
}
private static esriTimeUnits ToEsriTimeUnits(this TimeUnits timeUnits)
{
// The CIM and esri unit enums share member names and map one to one; any unlisted value becomes
// unknown.
switch(timeUnits){case TimeUnits.esriTimeUnitsUnknown:return esriTimeUnits.esriTimeUnitsUnknown;
case TimeUnits.esriTimeUnitsMilliseconds:return esriTimeUnits.esriTimeUnitsMilliseconds;
case TimeUnits.esriTimeUnitsSeconds:return esriTimeUnits.esriTimeUnitsSeconds;
case TimeUnits.esriTimeUnitsMinutes:return esriTimeUnits.esriTimeUnitsMinutes;
case TimeUnits.esriTimeUnitsHours:return esriTimeUnits.esriTimeUnitsHours;
case TimeUnits.esriTimeUnitsDays:return esriTimeUnits.esriTimeUnitsDays;
case TimeUnits.esriTimeUnitsWeeks:return esriTimeUnits.esriTimeUnitsWeeks;
case TimeUnits.esriTimeUnitsMonths:return esriTimeUnits.esriTimeUnitsMonths;
case TimeUnits.esriTimeUnitsYears:return esriTimeUnits.esriTimeUnitsYears;
case TimeUnits.esriTimeUnitsDecades:return esriTimeUnits.esriTimeUnitsDecades;
case TimeUnits.esriTimeUnitsCenturies:return esriTimeUnits.esriTimeUnitsCenturies;
default:return esriTimeUnits.esriTimeUnitsUnknown;
}
}
}
}
