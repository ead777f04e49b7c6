/*
 * Wraps a license store and reads scheme values by integer id.
 */
using App.Holders;



namespace ObriNo.Licensing.Core

{
public class LicenseScheme {

private global::IxdaVan.ILicenseStore store;



internal global::IxdaVan.ILicenseStore Value {

get;

}



public object this[int id] {

// The lookup is forwarded unchanged to the wrapped store.
get { return store.GetValue(id); }

}

}

}
