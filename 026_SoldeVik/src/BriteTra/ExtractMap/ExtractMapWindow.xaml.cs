namespace BriteTra.ExtractMap
{
  /// <summary>
  /// NavigationWindow - переходное окно.
  /// </summary>
  public partial class NavigationWindow : System.Windows.Navigation.NavigationWindow
  {
    public NavigationWindow()
    {
    }
  }
}
