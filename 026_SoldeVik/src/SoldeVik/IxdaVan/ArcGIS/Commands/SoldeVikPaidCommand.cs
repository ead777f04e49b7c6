using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Command that will only execute for users with a paid SoldeVik license.
    /// </summary>
    public abstract class SoldeVikPaidCommand : SoldeVikBaseCommand
    {
        protected SoldeVikPaidCommand() { }
        protected SoldeVikPaidCommand(IXtTool xtTool) : base(xtTool) { }
        protected override bool IsLicenseValid() => base.IsLicenseValid() && TimeLimitedLicense.Check(freeLicense: false, silent: false);
    }
}
