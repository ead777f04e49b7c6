/*
 * COM-visible front for the two attribute-table settings, forwarding reads and writes to
 * AttributeTableSettings. Each setter checks the value first and throws ArgumentException, so an
 * undefined value never reaches that class's InvalidEnumArgumentException check.
 */
using System;
using System.Runtime.InteropServices;
using SoldeVik.AttributeInfo.Independent.Enums;
using IxdaVan;

namespace SoldeVik.AttributeInfo.Persistence
{
	[Guid("f6d76599-de93-43dd-8657-f8f2312255b0")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class AttributeInfoConfig : IAttributeInfoConfig
	{
		public OpenAttributeTableModeStub DefaultOpenTableMode
		{
			get
			{
				return global::IxdaVan.AttributeTableSettings.OpenAttributeTableModeSetting;
			}
			set
			{
				if (!Enum.IsDefined(typeof(OpenAttributeTableModeStub), value))
				{
					// The message is formatted with the rejected value, for example 99.
					throw new ArgumentException(string.Format(StringLookup.Decrypt("", 58746), value), StringLookup.Decrypt("", 58860));
				}
				global::IxdaVan.AttributeTableSettings.OpenAttributeTableModeSetting = value;
			}
		}

		public DrawFeatureImageModeStub DrawFeatureImageMode
		{
			get
			{
				return global::IxdaVan.AttributeTableSettings.DrawFeatureImageModeSetting;
			}
			set
			{
				if (!Enum.IsDefined(typeof(DrawFeatureImageModeStub), value))
				{
					throw new ArgumentException(string.Format(StringLookup.Decrypt("", 58746), value), StringLookup.Decrypt("", 58860));
				}
				// Through AttributeTableSettings, this also updates Configs and raises
				// DrawFeatureImageModeChanged.
				global::IxdaVan.AttributeTableSettings.DrawFeatureImageModeSetting = value;
			}
		}
	}
}
