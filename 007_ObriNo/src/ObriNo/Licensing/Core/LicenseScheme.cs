using App.Holders;



namespace ObriNo.Licensing.Core

{
public class LicenseScheme {

private IKeyStore store;



/// <summary>
/// Internal, so only this assembly can reach the scheme's key store.
/// </summary>
internal IKeyStore SchemeStore {

get;

}



public object this[int id] {

get { return store.GetItem(id); }

}

}

}
