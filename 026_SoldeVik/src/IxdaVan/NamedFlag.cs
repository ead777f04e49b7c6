/*
 * Pairs a name with an enabled state, both fixed by the internal constructor; All is one shared
 * instance, created disabled.
 */
namespace IxdaVan
{
	internal class NamedFlag
	{
		private string _name;
		private bool _isEnabled;

		internal NamedFlag(string name, bool isEnabled)
		{
			Name = name;
			IsEnabled = isEnabled;
		}

		internal string Name { get { return this._name; } private set { this._name = value; } }

		internal bool IsEnabled { get { return this._isEnabled; } private set { this._isEnabled = value; } }

		internal static readonly NamedFlag All = new NamedFlag(StringLookup.Decrypt("", 57551), false);
	}
}
