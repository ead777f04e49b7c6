// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.TimeClass): a plain class written from the suite's calls; no GIS engine.
// Keeps the time it is set from: a date, or an OLE automation date.
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public class TimeClass
    {
        private DateTime _time;

        public void SetFromObject(object time) => _time = time is double oleTime ? DateTime.FromOADate(oleTime) : Convert.ToDateTime(time);
        public DateTime QueryOleTime() => _time;
    }
}
