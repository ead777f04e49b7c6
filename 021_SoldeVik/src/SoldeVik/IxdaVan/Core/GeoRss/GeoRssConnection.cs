using System.Xml.Serialization;

namespace SoldeVik.IxdaVan.Core.GeoRss {
	/// <summary>
	/// A serializable setting class for remembering GeoRSS connections
	/// </summary>
	public sealed class GeoRssConnection {
		/// <summary>
		/// The name of the connection
		/// </summary>
		[XmlElement("name")]
		public string Name { get; set; }
		/// <summary>
		/// The URL of the GeoRSS resource
		/// </summary>
		[XmlElement("url")]
		public string Url { get; set; }

		/// <summary>
		/// Tests if <see cref="Name"/>s and <see cref="Url"/>s are the same
		/// </summary>
		/// <exclude/>
		public override bool Equals(object obj) {
			GeoRssConnection other = obj as GeoRssConnection;
			if (other == null) return false;
			return Name == other.Name && Url == other.Url;
		}
		/// <summary>
		/// Returns a hash of <see cref="Name"/> and <see cref="Url"/>.
		/// </summary>
		/// <exclude/>
		public override int GetHashCode() {
			return Name.GetHashCode() ^ Url.GetHashCode();
		}
	}
}
