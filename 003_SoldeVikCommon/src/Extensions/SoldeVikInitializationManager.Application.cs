namespace SoldeVik.Common.Extensions
{
  // The other part of the class, which its first-commit file calls and does not hold: with an application,
  // the start adds the suite's menus to the host's command bars.
  public sealed partial class SoldeVikInitializationManager
  {
    private void InitializeApplication()
    {
      AddApplicationMenus();
    }
  }
}
