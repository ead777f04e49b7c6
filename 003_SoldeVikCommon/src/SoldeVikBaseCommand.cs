/*
 * Command base that seals click handling: after counting the click, it requires both a passing
 * license check and the enabled extension before DoExecute, so derived commands cannot skip
 * either.
 */
using SoldeVik.Common.Extensions;

namespace SoldeVik.Common
{
    public abstract class SoldeVikBaseCommand : FreeBaseCommand
    {
        #region Class methods

        protected SoldeVikBaseCommand() { }

        #endregion

        #region --- Overrides ---

        protected internal sealed override void OnClick()
        {
            NativeMethods.CountCommandClick(Name);
            if (!NativeMethods.CheckLicense())
            {
                return;
            }
            if (!IxdaVanExtensionHelper.Enabled)
            {
                return;
            }
            DoExecute();
        }

        #endregion
    }
}
