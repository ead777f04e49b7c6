/*
 * A COM-visible class whose two properties read and write static OpenTableSettings values, so
 * every instance shares the same state. Each setter rejects values not defined in its enum,
 * throwing ArgumentException with a message formatted from that value.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SoldeVik;
using SoldeVik.AttributeInfo.Independent.Enums;
using AttributeTable;

namespace SoldeVik.AttributeInfo.Persistence
{
	/// <summary>
	/// A fixed GUID with ClassInterfaceType.None means COM clients reach this class only through
	/// IAttributeInfoConfig.
	/// </summary>
	[Guid("f6d76599-de93-43dd-8657-f8f2312255b0")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public sealed class AttributeInfoConfig : IAttributeInfoConfig
	{
		/// <summary>
		/// COM activation needs a public parameterless constructor.
		/// </summary>
		public AttributeInfoConfig() { }

		public OpenAttributeTableMode DefaultOpenTableMode
		{
			get { return OpenTableSettings.OpenTableMode; }
			set
			{
				if (!Enum.IsDefined(typeof(OpenAttributeTableMode), value))
					throw new ArgumentException(string.Format(ResourceLoader.LookupString(3080), value), "value");

				OpenTableSettings.OpenTableMode = value;
			}
		}

		public DrawFeatureImageMode DrawFeatureImageMode
		{
			get { return OpenTableSettings.FeatureImagePreviewMode; }
			set
			{
				if (!Enum.IsDefined(typeof(DrawFeatureImageMode), value))
					throw new ArgumentException(string.Format(ResourceLoader.LookupString(3080), value), "value");

				OpenTableSettings.FeatureImagePreviewMode = value;
			}
		}
	}
}
