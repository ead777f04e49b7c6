/*
 * Base class for named components: the constructor stores the name, looks up a localized display
 * name and then applies customization settings. PropertyNames gives the names of the Name and
 * DisplayName properties, worked out once from expression trees instead of being written as string
 * literals.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using System;
    using System.Linq.Expressions;
    using SoldeVik.Utils.Configurator;
    using ConfigurationManager = SoldeVik.Utils.AL.ConfigurationManager;
    using Resources = Properties.Resources;
    using SoldeVik.IxdaVan.Tools.Customization;

    /// <summary>
    ///Base component
    /// </summary>
    public abstract class XtBaseComponent : IXtComponent
    {
        protected string _name;
        protected string _displayName;

        public XtBaseComponent(string name)
        {
            _name = name;
            // Looks up the resource key name + "_DisplayName" for the current UI culture;
            // ResourceManager.GetString returns null for a missing key, so DisplayName can be
            // null.
            _displayName = Resources.ResourceManager.GetString(_name + @"_DisplayName", ConfigurationManager.CurrentUiCulture);
            // This runs inside the base constructor, so XtToolCustomizer.Apply receives the
            // instance before the body of any derived constructor has run.
            LoadSettings();
        }

        #region Properties

        /// <summary>
        ///     Component's name
        /// </summary>
        public string Name => _name;

        /// <summary>
        ///     Component's display name
        /// </summary>
        public string DisplayName => _displayName;

        /// <summary>
        ///     tool's load settings
        /// </summary>
        public void LoadSettings()
        {
            XtToolCustomizer.Apply(this);
        }

        #endregion

        public static class PropertyNames
        {
            #region Member variables

            public static readonly string Name;
            public static readonly string DisplayName;

            #endregion

            static PropertyNames()
            {
                // Builds lambdas of the form tool => tool.Name over a parameter typed as
                // XtBaseTool, using the base class getters, and lets ReflectionUtils read the
                // property name from each one.
                var comp = Expression.Parameter(typeof(XtBaseTool), "tool");

                Name = ReflectionUtils.GetPropertyName<XtBaseTool, string>(
                    Expression.Lambda<Func<XtBaseTool, string>>(
                        Expression.Property(comp, typeof(XtBaseComponent).GetMethod("get_Name")), comp));
                DisplayName = ReflectionUtils.GetPropertyName<XtBaseTool, string>(
                    Expression.Lambda<Func<XtBaseTool, string>>(
                        Expression.Property(comp, typeof(XtBaseComponent).GetMethod("get_DisplayName")), comp));
            }
        }
    }

    /// <summary>
    ///Base simple tool implementation
    /// </summary>
    public abstract class XtBaseSimpleTool : XtBaseComponent
    {
        public XtBaseSimpleTool(string name) : base(name)
        {}
    }
}
