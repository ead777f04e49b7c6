namespace SoldeVik.IxdaVan.Logging
{
    /// <summary>
    /// Describes the vital parameters of module logging infrastructure. 
    /// </summary>
    public interface ILoggerParameters
    {
        string CompanyName { get; }
        string ModuleName { get; }
        string LogsFolder { get; }
        string LogFileName { get; }
        string RegistryKey { get; }
        string EnabledValueName { get; }
        bool Debug { get; }
    }
}
