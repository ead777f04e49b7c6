// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ICodedValueDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ICodedValueDomain : IDomain
    {
        int CodeCount { get; }
        void AddCode(object Value, string Name);
        void DeleteCode(object Value);
        string get_Name(int Index);
        object get_Value(int Index);
        // The indexed properties Name[i] and Value[i] (the code's name hides the domain's own Name).
        new IndexedProperty<int, string> Name { get; }
        IndexedProperty<int, object> Value { get; }
    }
}
