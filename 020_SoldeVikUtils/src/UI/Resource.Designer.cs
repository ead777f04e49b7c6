using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using IxdaVan;

namespace SoldeVik.Utils.UI {
	[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal sealed class Resource {
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager Manager {
			get {
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager(StringLookup.blr("\u1aef쨔홸꺩보ᙢ嵥Ɨꄪ쮬", 58143), typeof(Resource).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static Bitmap DefaultLayerImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("❴䨩", 61533), resourceCulture);
			}
		}

		internal static Bitmap MultipatchImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("䚔㚖", 60516), resourceCulture);
			}
		}

		internal static Bitmap MultipointImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("✶三", 62416), resourceCulture);
			}
		}

		internal static Bitmap NullGeometryImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("⩼䩊争", 62826), resourceCulture);
			}
		}

		internal static Bitmap PointImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("⚕⥠", 61571), resourceCulture);
			}
		}

		internal static Bitmap PolygonImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("❅◍丞", 59826), resourceCulture);
			}
		}

		internal static Bitmap PolylineImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("「094", 59073), resourceCulture);
			}
		}

		internal static Bitmap GraphicsImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("硎瘼❅◖", 58149), resourceCulture);
			}
		}

		internal static Bitmap GenericImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("∅ₘↄ", 61713), resourceCulture);
			}
		}

		internal static Bitmap RasterImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("✗ⲵⰧ", 62044), resourceCulture);
			}
		}

		internal static Bitmap TableImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("⌕ₘ∎⌧┷☸◍┸㰯㰢⸅", 59947), resourceCulture);
			}
		}

		internal static Bitmap TinImage {
			get {
				return (Bitmap)Resource.Manager.GetObject(StringLookup.blr("⌕ₘ∎⌧─㸥╂❅◍┸●", 57982), resourceCulture);
			}
		}

		internal Resource() {}

		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;
	}
}
