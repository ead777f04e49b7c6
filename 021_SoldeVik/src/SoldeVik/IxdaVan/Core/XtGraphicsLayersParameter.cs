namespace SoldeVik.IxdaVan.Core
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using SoldeVik.Utils.Configurator;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core.Properties;
    using System.Linq.Expressions;

    /// <summary>
    /// Represents a graphics layer parameter.
    /// </summary>
    public class XtGraphicsLayersParameter : INotifyPropertyChanged, IXtParameter
    {
        /// <summary>
        /// True if the parameter is enabled.
        /// </summary>
        bool enabled;

        /// <summary>
        /// Table of names of properties exposed by <see cref="XtGraphicsLayersParameter"/> properties, used when notifying property changes.
        /// </summary>
        public static class PropertyNames
        {
            public static readonly string GraphicsLayers;
            public static readonly string SelectedGraphicsLayers;

            static PropertyNames()
            {
                ParameterExpression p = Expression.Parameter(typeof(XtGraphicsLayersParameter), "p");
                SelectedGraphicsLayers = ReflectionUtils.GetPropertyName<XtGraphicsLayersParameter, XtGraphicsLayer[]>(Expression.Lambda<Func<XtGraphicsLayersParameter, XtGraphicsLayer[]>>(Expression.Property(p, typeof(XtGraphicsLayersParameter).GetMethod("get_SelectedGraphicsLayers")), new ParameterExpression[] { p }));
                GraphicsLayers = ReflectionUtils.GetPropertyName<XtGraphicsLayersParameter, XtGraphicsLayer[]>(Expression.Lambda<Func<XtGraphicsLayersParameter, XtGraphicsLayer[]>>(Expression.Property(p, typeof(XtGraphicsLayersParameter).GetMethod("get_GraphicsLayers")), new ParameterExpression[] { p }));
            }
        }

        /// <summary>
        /// This event is raised whenever the value of a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates a new instance of the <see cref="XtGraphicsLayersParameter"/> class.
        /// </summary>
        /// <param name="toolName">The name of the tool that creates this parameter.</param>
        /// <param name="paramName">The name of the parameter.</param>
        public XtGraphicsLayersParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input)
        {
            Name = paramName;
            DisplayName = Resources.ResourceManager.GetString(toolName + "." + paramName + "_DisplayName", ConfigurationManager.CurrentUiCulture);
            if (DisplayName == null)
            {
                DisplayName = Resources.ResourceManager.GetString(paramName + "_DisplayName", ConfigurationManager.CurrentUiCulture);
            }
            Description = Resources.ResourceManager.GetString(toolName + "." + paramName + "_Description", ConfigurationManager.CurrentUiCulture);
            Tooltip = Resources.ResourceManager.GetString(toolName + "." + paramName + "_Tooltip", ConfigurationManager.CurrentUiCulture);
            Label = Resources.ResourceManager.GetString(toolName + "." + paramName + "_Label", ConfigurationManager.CurrentUiCulture);
            
            ParamType = paramType;
            Direction = paramDirection;
        }

        public XtGraphicsLayer[] GraphicsLayers
        {
            get
            {
                return _graphicsLayers;
            }
            set
            {
                _graphicsLayers = value;
                OnPropertyChanged(PropertyNames.GraphicsLayers);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }
        XtGraphicsLayer[] _graphicsLayers;

        /// <summary>
        /// get/sets a value indicating whether to use selected graphics or all
        /// </summary>
        public bool UseSelectedGraphics
        {
            get
            {
                return _useSelectedGraphics;
            }
            set
            {
                _useSelectedGraphics = value;
            }
        }
        bool _useSelectedGraphics;

        /// <summary>
        /// used when specifically wanting to use selected graphics
        /// </summary>
        public XtGraphicsLayer[] SelectedGraphicsLayers
        {
            get
            {
                return _selectedGraphics;
            }
            set
            {
                _selectedGraphics = value;
                OnPropertyChanged(PropertyNames.SelectedGraphicsLayers);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }
        XtGraphicsLayer[] _selectedGraphics;

        public string DataSourceFullPath
        {
            get { return null; }
        }
        #region IXtFeatureLayerParameter Members

        /// <summary>
        /// Gets the scripting name of the parameter.
        /// </summary>
        public string Name
        {
            get { return name; }
            private set { name = value; }
        }
        string name;

        /// <summary>
        /// Gets the display name of the parameter.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            private set { displayName = value; }
        }
        string displayName;

        /// <summary>
        /// Gets or sets a description of the parameter's resource and/or types of data it accepts.
        /// </summary>
        public string Description
        {
            get { return _description; }
            private set { _description = value; }
        }
        string _description;

        /// <summary>
        /// Gets the toolTip of the parameter.
        /// </summary>
        public string Tooltip
        {
            get { return tooltip; }
            private set { tooltip = value; }
        }
        string tooltip;

        /// <summary>
        /// Gets the label of the parameter.
        /// </summary>
        public string Label
        {
            get { return label; }
            private set { label = value; }
        }
        string label;

        /// <summary>
        /// Gets or sets the value of the parameter in its text form.
        /// </summary>
        public string ValueAsText
        {
            get { return string.Empty; }
            set
            {
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public string DisplayValue
        {
            get { return ValueAsText; }
        }

        /// <summary>
        /// Gets or sets the parameter's direction, input or output.
        /// </summary>
        /// <see cref="XtParameterDirection"/>
        public XtParameterDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        XtParameterDirection direction;

        /// <summary>
        /// Gets or sets the parameter's type, required or optional.
        /// </summary>
        /// <see cref="XtParameterType"/>
        public XtParameterType ParamType
        {
            get { return paramType; }
            set { paramType = value; }
        }
        XtParameterType paramType;

        /// <summary>
        /// Gets or sets a value indicating whether the parameter can be edited via the UI.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                OnPropertyChanged(ParameterPropertyNames.Parameter.Enabled);
            }
        }

        /// <summary>
        /// Gets the underlying GP parameter object.
        /// </summary>
        public SoldeVikGPParameterBase GpParameter
        {
            get { return null; }
        }

        public bool IsEmpty
        {
            get
            {
                return _graphicsLayers == null || !_graphicsLayers.Any();
            }
        }

        public bool ShouldBeInitialized { get; set; }

        public void AddDependency(IXtParameter anotherParameter, bool onlyAsHost = false) { }

        public System.Collections.Generic.IEnumerable<IXtParameter> HostParameters
        {
            get { return Enumerable.Empty<IXtParameter>(); }
        }

        public System.Collections.Generic.IEnumerable<IXtParameter> Dependencies
        {
            get { return Enumerable.Empty<IXtParameter>(); }
        }

        #endregion

        #region IXtParameter Members

        public void ForcePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public void Reset()
        {
            _graphicsLayers = null;
        }

        #endregion

        #region INotifyPropertyChanged Members

        protected void OnPropertyChanged(Expression<Func<object>> propertyExpression)
        {
            string propertyName = ReflectionUtils.GetName(propertyExpression);
            OnPropertyChanged(propertyName);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #region IXtParameter Members

        public IXtParameter Clone()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
