// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.UIDClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public class UIDClass : UID, IUID
    {
        public int SubType { get; set; }
        public object Value { get; set; }

        /// <summary>Whether <paramref name="otherID"/> names the same class and subtype.</summary>
        public bool Compare(UID otherID) => otherID != null && SubType == otherID.SubType &&
            string.Equals(Value?.ToString(), otherID.Value?.ToString(), System.StringComparison.OrdinalIgnoreCase);
        public void Generate() { }
    }
}
