namespace DorbeLia.UI
{
    /// <summary>
    /// Names shared by the DorbeLia views (written from their callers): the form's name is the key its settings are kept under.
    /// </summary>
    internal static class Globals
    {
        internal const string FormDorbeLiaName = "FormDorbeLia";
    }
}
