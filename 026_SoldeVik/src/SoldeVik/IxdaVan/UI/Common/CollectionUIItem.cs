/*
 * Wraps a string value as a list item with a display name and description; it is shown by
 * DisplayName but compared only by Value, so items with equal values and different names count as
 * equal.
 */
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.Common {
	[System.Diagnostics.DebuggerDisplay ("{DisplayName} ({Value,nq})")]
	public sealed class CollectionUIItem :XtBaseVM, UIItem<string>, System.IEquatable<CollectionUIItem> {
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public string Value { get; set; }
		/// <summary>
		/// Mirrors Value, so setting either one changes both.
		/// </summary>
		public string RealValue {
			get {
				return this.Value;
			}
			set {
				this.Value = value;
			}
		}
		public bool HasIcon { get { return false; } }
		#region Constructors
		/// <summary>
		/// For example, new CollectionUIItem("A") uses "A" as its value, display name and
		/// description.
		/// </summary>
		public CollectionUIItem (string value) {
			this.SetProperties (value, value, value);
		}
		#endregion

		/// <summary>
		/// The description falls back to the value, not to the display name.
		/// </summary>
		public CollectionUIItem (string value, string displayName) {
			this.SetProperties (value, displayName, value);
		}
		private void SetProperties (string value, string displayName, string description) {
			this.Value = value;
			DisplayName = displayName;
			this.Description = description;
		}
		public bool Equals (CollectionUIItem other) {
			if (other == null) {
				return false;
			}
			if ((object)this == (object)other) {
				return true;
			}
			// The comparison is ordinal, so "a" and "A" differ, and Value must be non-null because
			// Equals is called on it.
			return this.Value.Equals (other.Value, System.StringComparison.Ordinal);
		}
		public override bool Equals (object obj) {
			return this.Equals (obj as CollectionUIItem);
		}
		public override int GetHashCode () {
			// Hashes the same string that equality compares, so equal items hash alike.
			return this.Value.GetHashCode ();
		}
		public override string ToString () {
			return this.DisplayName;
		}
	}
}
