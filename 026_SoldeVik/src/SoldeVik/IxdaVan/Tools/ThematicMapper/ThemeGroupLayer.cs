using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using SoldeVik.Utils.Attributes;

namespace SoldeVik.IxdaVan.Tools.ThematicMapper
{
    /// <summary>
    /// A layer that can contain a list of child layers
    /// </summary>
    [NotInternalized]
    public class ThemeGroupLayer : ThemeBaseLayer
    {
        /// <summary>
        /// Initializes a new instance of the ThemeGroupLayer class
        /// </summary>
        public ThemeGroupLayer()
        {
            this.Sublayers = new ObservableCollection<ThemeBaseLayer>();
            this.LayerId = Guid.NewGuid();
        }

        /// <summary>
        /// create a new instance of the ThemeGroupLayer class
        /// </summary>
        public ThemeGroupLayer(ThemeGroupLayer parent)
            : this()
        {
            this.Parent = parent;
        }

        /// <summary>
        /// Gets or sets the collection of sublayers in the group
        /// </summary>
        [XmlArrayItem(typeof(ThemeGroupLayer))]
        [XmlArrayItem(typeof(ThemeLayer))]
        public ObservableCollection<ThemeBaseLayer> Sublayers { get; set; }


        #region Public Methods

        /// <summary>
        /// Performs a deep copy of the object
        /// </summary>
        /// <returns>A new ThemeBaseLayer instance</returns>
        public override ThemeBaseLayer Clone()
        {
            var layer = new ThemeGroupLayer
                        {
                            IsVisible = this.IsVisible,
                            MaximumScale = this.MaximumScale,
                            MinimumScale = this.MinimumScale,
                            Name = this.Name,
                            DefinitionQuery = this.DefinitionQuery,
                            Transparency = this.Transparency,
                        };

            foreach (ThemeBaseLayer sublayer in this.Sublayers)
            {
                layer.Sublayers.Add(sublayer.Clone());
            }
            return layer;
        }

        #endregion
    }
}
