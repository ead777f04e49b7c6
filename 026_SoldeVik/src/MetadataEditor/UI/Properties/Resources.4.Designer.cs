namespace MetadataEditor.UI.Properties
{
    internal partial class Resources
    {
        internal static string LocalizedText01 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57468), aixe);
        }

        internal static string LocalizedText02 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59170), aixe);
        }

        internal static string LocalizedText03 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61110), aixe);
        }

        internal static string LocalizedText04 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62575), aixe);
        }

        internal static string LocalizedText05 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58509), aixe);
        }

        internal static string LocalizedText06 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58162), aixe);
        }

        internal static string LocalizedText07 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59741), aixe);
        }

        internal static string LocalizedText08 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58297), aixe);
        }

        internal static string LocalizedText09 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62157), aixe);
        }

        internal static string LocalizedText10 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61311), aixe);
        }

        internal static string LocalizedText11 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62171), aixe);
        }

        internal static string LocalizedText12 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57591), aixe);
        }

        internal static string LocalizedText13 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59584), aixe);
        }

        internal static string LocalizedText14 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62787), aixe);
        }

        internal static string LocalizedText15 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59810), aixe);
        }

        internal static string LocalizedText16 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62814), aixe);
        }

        internal static string LocalizedText17 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58995), aixe);
        }

        internal static string LocalizedText18 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62970), aixe);
        }

        internal static string LocalizedText19 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62766), aixe);
        }

        internal static string LocalizedText20 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59671), aixe);
        }

        internal static string LocalizedText21 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63150), aixe);
        }

        internal static string LocalizedText22 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58819), aixe);
        }

        internal static string LocalizedText23 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62501), aixe);
        }

        internal static string LocalizedText24 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61613), aixe);
        }

        internal static string LocalizedText25 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61135), aixe);
        }

        internal static string LocalizedText26 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61411), aixe);
        }

        internal static string LocalizedText27 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63115), aixe);
        }

        internal static string LocalizedText28 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57755), aixe);
        }

        internal static string LocalizedText29 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58608), aixe);
        }

        internal static string LocalizedText30 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63047), aixe);
        }

        internal static string LocalizedText31 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63147), aixe);
        }

        internal static string LocalizedText32 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63090), aixe);
        }

        internal static string LocalizedText33 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61565), aixe);
        }

        internal static string LocalizedText34 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60645), aixe);
        }

        internal static string LocalizedText35 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63020), aixe);
        }

        internal static string LocalizedText36 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60089), aixe);
        }

        internal static string LocalizedText37 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62455), aixe);
        }

        internal static string LocalizedText38 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58943), aixe);
        }

        internal static string LocalizedText39 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63449), aixe);
        }

        internal static string LocalizedText40 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59283), aixe);
        }

        internal static string LocalizedText41 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59886), aixe);
        }

        internal static string LocalizedText42 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62274), aixe);
        }

        internal static string LocalizedText43 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60742), aixe);
        }

        internal static string LocalizedText44 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57569), aixe);
        }

        internal static string LocalizedText45 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57997), aixe);
        }

        internal static string LocalizedText46 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60896), aixe);
        }

        internal static string LocalizedText47 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58715), aixe);
        }

        internal static string LocalizedText48 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60710), aixe);
        }

        internal static string LocalizedText49 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63624), aixe);
        }

        internal static string LocalizedText50 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61396), aixe);
        }

        internal static string LocalizedText51 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63664), aixe);
        }

        internal static string LocalizedText52 
        {
            get => Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61085), aixe);
        }
    }
}
