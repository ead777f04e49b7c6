using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Command that will execute for any user with a valid SoldeVik license.
    /// </summary>
    public abstract class SoldeVikFreeCommand : SoldeVikBaseCommand
    {
        protected SoldeVikFreeCommand() { }
        protected SoldeVikFreeCommand(IXtTool xtTool) : base(xtTool) { }
        protected override bool IsLicenseValid() => base.IsLicenseValid() && TimeLimitedLicense.Check(freeLicense: true, silent: false);
    }
}
