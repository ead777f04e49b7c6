/*
 * Same as IXtPropertySet, except that it exposes the underlying set as an object and IsEqual
 * compares against another bridge.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtPropertySetBridge {
        object PropertySet { get; }
        int Count { get; }

        void GetAllProperties(out object names, out object values);
        void GetProperties(object names, out object values);
        object GetProperty(string name);
        bool IsEqual(IXtPropertySetBridge propertySet);
        void RemoveProperty(string name);
        void SetProperties(object names, object values);
        void SetProperty(string name, object Value);
    }
}
