using System;
using System.Xml.Serialization;
using SoldeVik.Utils;
using SoldeVik.Utils.Attributes;

namespace SoldeVik.IxdaVan.Tools.ThematicMapper
{
    /// <summary>
    /// Base class for theme layers.
    /// </summary>
    [NotInternalized]
    public class ThemeBaseLayer
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the name of the layer
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the group layer is visible
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the minimum scale for the layer
        /// </summary>
        public double MinimumScale { get; set; }

        /// <summary>
        /// Gets or sets the maximum scale for the layer
        /// </summary>
        public double MaximumScale { get; set; }

        /// <summary>
        /// Layer transparency
        /// </summary>
        public double Transparency { get; set; }

        /// <summary>
        /// The unique layer id used for persistence and processing in functions
        /// </summary>
        public Guid LayerId { get; set; }

        /// <summary>
        /// The definition query for filtering the features
        /// </summary>
        public string DefinitionQuery { get; set; }

        /// <summary>
        /// Gets or sets the parent group layer object.
        /// </summary>
        [XmlIgnore]
        public ThemeGroupLayer Parent { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// performs a deep copy of the layer.
        /// </summary>
        /// <returns>A <see cref="ThemeBaseLayer"/> object.</returns>
        public virtual ThemeBaseLayer Clone()
        {
            return new ThemeBaseLayer { 
                IsVisible = this.IsVisible, 
                LayerId = Guid.NewGuid(), 
                MaximumScale = this.MaximumScale, 
                MinimumScale = this.MinimumScale, 
                Name = this.Name,
                DefinitionQuery = this.DefinitionQuery,
                Transparency = this.Transparency
            };
        }
        #endregion
    }
}
