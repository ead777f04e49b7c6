/*
 * Groups a SymbolConverter.SymbolHolder, a caption string and a StyleDefinition into one object;
 * all three are set once by the constructor and can afterwards only be read, since every setter is
 * private.
 */
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan;

namespace IxdaVan {
	internal class ElementBinding {
		private SymbolConverter.SymbolHolder container;
		private string caption;
		private StyleDefinition style;
		internal SymbolConverter.SymbolHolder Container {
			get {
				return this.container;
			}
			private set {
				this.container = value;
			}
		}
		internal string Caption {
			get {
				return this.caption;
			}
			private set {
				this.caption = value;
			}
		}
		internal StyleDefinition Style {
			get {
				return this.style;
			}
			private set {
				this.style = value;
			}
		}
		internal ElementBinding(SymbolConverter.SymbolHolder a, string b, StyleDefinition c) {
			this.Container = a;
			this.Caption = b;
			this.Style = c;
		}
	}
}
