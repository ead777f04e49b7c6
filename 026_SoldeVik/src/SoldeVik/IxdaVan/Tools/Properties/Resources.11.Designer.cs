namespace SoldeVik.IxdaVan.Tools.Properties
{
    internal partial class Resources
    {
        public static string ResourceText01
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60683), resourceCulture);
            }
        }

        public static string ResourceText02
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62873), resourceCulture);
            }
        }

        public static string ResourceText03
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62169), resourceCulture);
            }
        }

        public static string ResourceText04
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61139), resourceCulture);
            }
        }

        public static string ResourceText05
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57741), resourceCulture);
            }
        }

        public static string ResourceText06
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58896), resourceCulture);
            }
        }

        public static string ResourceText07
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62283), resourceCulture);
            }
        }

        public static string ResourceText08
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62376), resourceCulture);
            }
        }

        public static string ResourceText09
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57841), resourceCulture);
            }
        }

        public static string ResourceText10
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60977), resourceCulture);
            }
        }

        public static string ResourceText11
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59419), resourceCulture);
            }
        }

        public static string ResourceText12
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58095), resourceCulture);
            }
        }

        public static string ResourceText13
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58765), resourceCulture);
            }
        }

        public static string ResourceText14
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62998), resourceCulture);
            }
        }

        public static string ResourceText15
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60336), resourceCulture);
            }
        }

        public static string ResourceText16
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61587), resourceCulture);
            }
        }

        public static string ResourceText17
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58943), resourceCulture);
            }
        }

        public static string ResourceText18
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58285), resourceCulture);
            }
        }

        public static string ResourceText19
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58399), resourceCulture);
            }
        }

        public static string ResourceText20
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57546), resourceCulture);
            }
        }

        public static string ResourceText21
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62778), resourceCulture);
            }
        }

        public static string ResourceText22
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61912), resourceCulture);
            }
        }

        public static string ResourceText23
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62792), resourceCulture);
            }
        }

        public static string ResourceText24
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63590), resourceCulture);
            }
        }

        public static string ResourceText25
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60609), resourceCulture);
            }
        }

        public static string ResourceText26
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62766), resourceCulture);
            }
        }

        public static string ResourceText27
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62580), resourceCulture);
            }
        }

        public static string ResourceText28
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58570), resourceCulture);
            }
        }

        public static string ResourceText29
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62903), resourceCulture);
            }
        }

        public static string ResourceText30
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59793), resourceCulture);
            }
        }

        public static string ResourceText31
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58538), resourceCulture);
            }
        }

        public static string ResourceText32
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58873), resourceCulture);
            }
        }

        public static string ResourceText33
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61591), resourceCulture);
            }
        }

        public static string ResourceText34
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60791), resourceCulture);
            }
        }

        public static string ResourceText35
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59548), resourceCulture);
            }
        }

        public static string ResourceText36
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62168), resourceCulture);
            }
        }

        public static string ResourceText37
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62322), resourceCulture);
            }
        }

        public static string ResourceText38
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61080), resourceCulture);
            }
        }

        public static string ResourceText39
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59670), resourceCulture);
            }
        }

        public static string ResourceText40
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57854), resourceCulture);
            }
        }

        public static string ResourceText41
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60433), resourceCulture);
            }
        }

        public static string ResourceText42
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60252), resourceCulture);
            }
        }

        public static string ResourceText43
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63503), resourceCulture);
            }
        }

        public static string ResourceText44
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60990), resourceCulture);
            }
        }

        public static string ResourceText45
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63442), resourceCulture);
            }
        }

        public static string ResourceText46
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58595), resourceCulture);
            }
        }

        public static string ResourceText47
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63053), resourceCulture);
            }
        }

        public static string ResourceText48
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58554), resourceCulture);
            }
        }

        public static string ResourceText49
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61970), resourceCulture);
            }
        }

        public static string ResourceText50
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62931), resourceCulture);
            }
        }

        public static string ResourceText51
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59247), resourceCulture);
            }
        }

        public static string ResourceText52
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60364), resourceCulture);
            }
        }

        public static string ResourceText53
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59693), resourceCulture);
            }
        }

        public static string ResourceText54
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60181), resourceCulture);
            }
        }

        public static string ResourceText55
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57525), resourceCulture);
            }
        }

        public static string ResourceText56
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62513), resourceCulture);
            }
        }
    }
}
