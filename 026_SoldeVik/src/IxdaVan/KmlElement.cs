/*
 * Base for elements that convert to and from XML: subclasses name the element through Tag,
 * ReadFromXElement fills Id from an attribute, and ToXElement writes it back.
 */
using System.Xml.Linq;

namespace IxdaVan {
	internal abstract class KmlElement {
		private const string IdAttributeName = "id";
		private string id;
		private string url;
		protected abstract string Tag {
			get;
		}
		protected KmlElement() {
		}
		protected KmlElement(string a) {
			this.Id = a;
		}
		internal string Id {
			get {
				return this.id;
			}
			set {
				// Setting Id also rebuilds Url as a fixed prefix followed by the new id, so the
				// two always change together.
				this.Url = StringLookup.Decrypt("", 57634) + (this.id = value);
			}
		}
		internal string Url {
			get {
				return this.url;
			}
			private set {
				this.url = value;
			}
		}
		protected internal virtual void ReadFromXElement(XElement a) {
			XAttribute xAttribute = XmlExtensions.FindAttribute(a, StringLookup.Decrypt("", 62933));
			this.Id = ((xAttribute == null) ? string.Empty : ((string)xAttribute));
		}
		protected internal virtual XElement ToXElement() {
			XElement xElement = new XElement(this.Tag);
			if (!string.IsNullOrEmpty(this.Id)) {
				xElement.Add(new XAttribute(StringLookup.Decrypt("", 62933), this.Id));
			}
			return xElement;
		}
	}
}
