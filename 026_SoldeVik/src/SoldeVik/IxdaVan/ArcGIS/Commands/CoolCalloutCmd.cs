/*
 * Wraps a separately registered COM command object and exposes it as this product's own paid
 * command and tool. The constructor creates the inner object from a fixed CLSID and keeps it in
 * _calloutTool. The ICommand overrides and nearly all ITool, active-view, document and schema
 * event members cast _calloutTool to the matching interface and pass each call straight through,
 * returning its result unchanged. The base class supplies the caption, bitmap and text, and
 * enables the command only while a map document has a focus map.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.IxdaVan.ArcGIS.NetTools;
using SoldeVik.IxdaVan.UI.Images;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    public sealed class CoolCalloutCmd : SoldeVikPaidCommand, ITool, IActiveViewEvents, IDocumentEvents,
        IObjectClassSchemaEvents
    {
        #region Constructors

        public CoolCalloutCmd()
        {
            // _name must be set before GetBitmap, because the bitmap is looked up by this name; it
            // matches the _NAME constant below.
            _name = "CoolCallout";
            _caption = Configs.Instance.CoolCallout.Name;
            _bitmap = ImageManager.GetBitmap(_name);
            _message = Configs.Instance.CoolCallout.Message;
            _toolTip = Configs.Instance.CoolCallout.ToolTip;

            // The inner object is created here in the constructor, so a failure to resolve or
            // instantiate it surfaces when this command is constructed rather than on first use.
            Type type = Type.GetTypeFromCLSID(new Guid("DE8C4384-5EA1-480E-89E3-C91117470002")); //cool callout command

            _calloutTool = Activator.CreateInstance(type);
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Enabled is decided here rather than by asking the inner command: it is true only when
        /// Document is an IMxDocument whose FocusMap is not null, and false for any other document
        /// or none.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IMxDocument mxdoc = Document as IMxDocument;
                if (mxdoc == null)
                    return false;

                return mxdoc.FocusMap != null;
            }
        }

        /// <summary>
        /// Hands the same application hook to the inner command so that it is set up against the
        /// same application this wrapper was created in.
        /// </summary>
        protected override void OnCreate()
        {
            ((ICommand) _calloutTool).OnCreate(Application);
        }

        /// <summary>
        /// Clicking this command clicks the inner command, which then drives the tool interaction
        /// through the forwarded ITool members below.
        /// </summary>
        protected override void DoExecute()
        {
            ((ICommand) _calloutTool).OnClick();
        }

        #endregion

        #region ITool Members

        /// <summary>
        /// Each ITool member casts _calloutTool to ITool; if the created object does not implement
        /// that interface the cast throws InvalidCastException at call time.
        /// </summary>
        [DispId(1610678272)]
        public int Cursor
        {
            [return: ComAliasName("esriSystem.OLE_HANDLE")]
            get { return ((ITool) _calloutTool).Cursor; }
        }

        /// <summary>
        /// Returns the inner tool's answer, so the inner tool decides whether it may be
        /// deactivated.
        /// </summary>
        public bool Deactivate()
        {
            return ((ITool) _calloutTool).Deactivate();
        }

        public bool OnContextMenu(int x, int y)
        {
            return ((ITool) _calloutTool).OnContextMenu(x, y);
        }

        public void OnDblClick()
        {
            ((ITool) _calloutTool).OnDblClick();
        }

        public void OnKeyDown(int keyCode, int shift)
        {
            ((ITool) _calloutTool).OnKeyDown(keyCode, shift);
        }

        public void OnKeyUp(int keyCode, int shift)
        {
            ((ITool) _calloutTool).OnKeyUp(keyCode, shift);
        }

        public void OnMouseDown(int button, int shift, int x, int y)
        {
            ((ITool) _calloutTool).OnMouseDown(button, shift, x, y);
        }

        public void OnMouseMove(int button, int shift, int x, int y)
        {
            ((ITool) _calloutTool).OnMouseMove(button, shift, x, y);
        }

        public void OnMouseUp(int button, int shift, int x, int y)
        {
            ((ITool) _calloutTool).OnMouseUp(button, shift, x, y);
        }

        public void Refresh([ComAliasName("esriSystem.OLE_HANDLE")] int hdc)
        {
            ((ITool) _calloutTool).Refresh(hdc);
        }

        #endregion

        #region IActiveViewEvents Members

        /// <summary>
        /// The event members from here down only relay to the inner object; this class keeps no
        /// state of its own about views, documents or schemas.
        /// </summary>
        public void AfterDraw(IDisplay display, esriViewDrawPhase phase)
        {
            ((IActiveViewEvents) _calloutTool).AfterDraw(display, phase);
        }

        public void AfterItemDraw(short index, IDisplay display, esriDrawPhase phase)
        {
            ((IActiveViewEvents) _calloutTool).AfterItemDraw(index, display, phase);
        }

        public void ContentsChanged()
        {
            ((IActiveViewEvents) _calloutTool).ContentsChanged();
        }

        public void ContentsCleared()
        {
            ((IActiveViewEvents) _calloutTool).ContentsCleared();
        }

        public void FocusMapChanged()
        {
            ((IActiveViewEvents) _calloutTool).FocusMapChanged();
        }

        public void ItemAdded(object item)
        {
            ((IActiveViewEvents) _calloutTool).ItemAdded(item);
        }

        public void ItemDeleted(object item)
        {
            ((IActiveViewEvents) _calloutTool).ItemDeleted(item);
        }

        public void ItemReordered(object item, int toIndex)
        {
            ((IActiveViewEvents) _calloutTool).ItemReordered(item, toIndex);
        }

        public void SelectionChanged()
        {
            ((IActiveViewEvents) _calloutTool).SelectionChanged();
        }

        public void SpatialReferenceChanged()
        {
            ((IActiveViewEvents) _calloutTool).SpatialReferenceChanged();
        }

        public void ViewRefreshed(IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
            ((IActiveViewEvents) _calloutTool).ViewRefreshed(view, phase, data, envelope);
        }

        #endregion

        #region IDocumentEvents Members

        public void ActiveViewChanged()
        {
            ((IDocumentEvents) _calloutTool).ActiveViewChanged();
        }

        /// <summary>
        /// Returns the inner object's answer unchanged.
        /// </summary>
        public bool BeforeCloseDocument()
        {
            return ((IDocumentEvents) _calloutTool).BeforeCloseDocument();
        }

        public void CloseDocument()
        {
            ((IDocumentEvents) _calloutTool).CloseDocument();
        }

        public void MapsChanged()
        {
            ((IDocumentEvents) _calloutTool).MapsChanged();
        }

        public void NewDocument()
        {
            ((IDocumentEvents) _calloutTool).NewDocument();
        }

        /// <summary>
        /// Unlike the neighbouring members, this three-argument overload is not forwarded: it
        /// always reports the context menu as unhandled.
        /// </summary>
        public void OnContextMenu(int x, int y, out bool handled)
        {
            handled = false;
        }

        public void OpenDocument()
        {
            ((IDocumentEvents) _calloutTool).OpenDocument();
        }

        #endregion

        #region IObjectClassSchemaEvents Members

        public void OnAddField(string fieldName)
        {
            ((IObjectClassSchemaEvents) _calloutTool).OnAddField(fieldName);
        }

        public void OnBehaviorChanged()
        {
            ((IObjectClassSchemaEvents) _calloutTool).OnBehaviorChanged();
        }

        public void OnDeleteField(string fieldName)
        {
            ((IObjectClassSchemaEvents) _calloutTool).OnDeleteField(fieldName);
        }

        #endregion

        #region Class members

        public const string _NAME = "CoolCallout";
        /// <summary>
        /// Holds the inner COM command created in the constructor; every forwarding member depends
        /// on it being non-null.
        /// </summary>
        private object _calloutTool;

        #endregion
    }
}
