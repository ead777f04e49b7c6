/*
 * Named component with a display name that can load its stored settings.
 */
namespace SoldeVik.IxdaVan.Tools
{
	public interface IXtComponent
	{
		string Name { get; }

		string DisplayName { get; }

		void LoadSettings();
	}
}
