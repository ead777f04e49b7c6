namespace App.Documents
{
    using System;
    using System.Linq;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using SoldeVik.MultipleLayouts;
    using SoldeVik.MultipleLayouts.Utils;

    /// <summary>
    /// One of the document's layouts: its name, its own page layout and the map frames on it. The active one is the page
    /// layout the document shows; when another becomes active, this one keeps what the document showed.
    /// </summary>
    internal sealed class LayoutSyncManager : IDisposable
    {
        private readonly ApplicationContext context;
        private readonly LayoutItemCollection frames = new LayoutItemCollection();
        private string name = string.Empty;
        private IPageLayout layout;

        public LayoutSyncManager(ApplicationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this.context = context;
        }

        public LayoutSyncManager(ApplicationContext context, string name) : this(context)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (string.Equals(name, value))
                {
                    return;
                }
                name = value;
                MakeDocumentDirty();
            }
        }

        /// <summary>
        /// The map frames on the page layout, each under a key that stays while its map stays on the layout.
        /// </summary>
        public LayoutItemCollection Frames
        {
            get { return frames; }
        }

        /// <summary>
        /// The layout manager whose list holds this layout; null while it is in none.
        /// </summary>
        public LayoutManager Hub { get; set; }

        public bool IsActive { get; private set; }

        /// <summary>
        /// This layout's page layout; setting it takes the map frames on it as the layout's frames.
        /// </summary>
        public IPageLayout Layout
        {
            get { return layout; }
            set
            {
                layout = value;
                RetrieveFrames();
            }
        }

        public void Activate()
        {
            ApplyFrame(null);
        }

        /// <summary>
        /// Shows this layout's page layout in the document; a frame given makes its map the focus map.
        /// </summary>
        public void ApplyFrame(FrameKey frame)
        {
            if (layout != null && context.PageLayout != layout)
            {
                context.PageLayout = layout;
            }
            IsActive = true;
            if (frame != null && frame.MapFrame != null && frame.MapFrame.Map != null && context.MxDocument != null)
            {
                context.MxDocument.FocusMap = frame.MapFrame.Map;
            }
        }

        public void Deactivate()
        {
            ApplyChanges();
            IsActive = false;
        }

        /// <summary>
        /// While this layout is active, takes the page layout the document shows, with its frames, as its own.
        /// </summary>
        public void ApplyChanges()
        {
            if (IsActive && context.PageLayout != null)
            {
                Layout = context.PageLayout;
            }
        }

        /// <summary>
        /// Forgets that the document shows this layout.
        /// </summary>
        public void ResetState()
        {
            IsActive = false;
        }

        public void MakeDocumentDirty()
        {
            context.MakeDocumentDirty();
        }

        public void SaveToStream(IVariantStream stream)
        {
            stream.WriteString(name);
            stream.WriteComObject(layout);
        }

        public void LoadFromStream(IVariantStream stream)
        {
            name = stream.ReadString() ?? string.Empty;
            Layout = stream.ReadComObject<IPageLayout>();
        }

        public void Dispose()
        {
            Hub = null;
            frames.Clear();
            layout = null;
        }

        private void RetrieveFrames()
        {
            var mapFrames = layout != null ? layout.GetMapFrameElements().ToList() : new System.Collections.Generic.List<IMapFrame>();
            foreach (FrameKey gone in frames.Where(key => !mapFrames.Any(mapFrame => key.MapFrame != null && mapFrame.Map == key.MapFrame.Map)).ToList())
            {
                frames.Remove(gone);
            }
            foreach (IMapFrame mapFrame in mapFrames)
            {
                FrameKey key = frames.FirstOrDefault(known => known.MapFrame != null && known.MapFrame.Map == mapFrame.Map);
                if (key == null)
                {
                    key = new FrameKey(mapFrame.Map != null ? mapFrame.Map.Name : string.Empty);
                    frames.Add(key);
                }
                key.MapFrame = mapFrame;
            }
        }
    }
}
