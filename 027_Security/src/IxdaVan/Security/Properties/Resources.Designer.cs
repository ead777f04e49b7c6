namespace IxdaVan.Security.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceManager;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceManager == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IxdaVan.Security.Properties.Resources", typeof(Resources).Assembly);
                    resourceManager = temp;
                }
                return resourceManager;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Affirm
        {
            get
            {
                return ResourceManager.GetString("Affirm", resourceCulture);
            }
        }

        internal static string Arg_KeyAndIV_Underfined
        {
            get
            {
                return ResourceManager.GetString("Arg_KeyAndIV_Underfined", resourceCulture);
            }
        }

        internal static string ErrIncorrectPassword
        {
            get
            {
                return ResourceManager.GetString("ErrIncorrectPassword", resourceCulture);
            }
        }

        internal static string IncorrectPassword
        {
            get
            {
                return ResourceManager.GetString("IncorrectPassword", resourceCulture);
            }
        }

        internal static string Key
        {
            get
            {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }
    }
}
