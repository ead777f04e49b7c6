/*
 * Defines three field settings, each pairing an Add flag that defaults to true with a field name
 * defaulting to WIDTH, PART_ID or ORIG_OID.
 */
namespace SoldeVik.IxdaVan.Tools.Customization {
	public sealed class XtWidthField {
		[XtCustomizableProperty( true )]
		public bool Add { get; set; }

		[XtCustomizableProperty( "WIDTH" )]
		public string FieldName { get; set; }
	}

	public sealed class XtPartIdField {
		[XtCustomizableProperty( true )]
		public bool Add { get; set; }

		[XtCustomizableProperty( "PART_ID" )]
		public string FieldName { get; set; }
    }

	public sealed class XtIdField {
		[XtCustomizableProperty( true )]
		public bool Add { get; set; }

		[XtCustomizableProperty( "ORIG_OID" )]
		public string FieldName { get; set; }
	}
}
