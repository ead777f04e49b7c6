/*
 * Named property store with single and batch get and set, removal and comparison. Batch names and
 * values are passed as untyped objects, and GetAllProperties returns both through out parameters.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtPropertySet {
        IXtPropertySetBridge Bridge { get; }
        int Count { get; }

        void GetAllProperties(out object names, out object values);
        void GetProperties(object names, out object values);
        object GetProperty(string name);
        bool IsEqual(IXtPropertySet propertySet);
        void RemoveProperty(string name);
        void SetProperties(object names, object values);
        void SetProperty(string name, object Value);
    }
}
