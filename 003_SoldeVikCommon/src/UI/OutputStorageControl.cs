/*
 * A WinForms control that lets the user choose where an ArcGIS output is written. It has a
 * read-only path box, a browse button that opens a modal save GxDialog, and two option check
 * boxes. Filters and the dialog title can be set before the control loads; they are kept in fields
 * and copied into the dialog that OnLoad creates at run time. After a confirmed save, GetStorage
 * opens the chosen location as a workspace or feature dataset, and the Output properties expose
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Common.AL;

namespace SoldeVik.Common.UI {
    public class OutputStorageControl : UserControl {
        /// <summary>
        /// Created in OnLoad, and only outside design mode. It is null before that, so the members
        /// that touch it check for null, except the click handler, which relies on load having run.
        /// </summary>
        private IGxDialog _dialog;
        /// <summary>
        /// Starts null. It becomes the dialog's Name after a valid choice and an empty string after
        /// an invalid one.
        /// </summary>
        private string _name;
        /// <summary>
        /// Holds the IWorkspace or IFeatureDataset returned by GetStorage, or null when no valid
        /// location has been chosen.
        /// </summary>
        private object _storage;
        private bool _selectWS;
        private string _dialogTitle;
        /// <summary>
        /// Keeps every added filter so that OnLoad can replay them into a dialog created later.
        /// </summary>
        private List<FilterRecord> _filters = new List<FilterRecord>();

        public OutputStorageControl() {
            InitializeComponent();
        }

        [System.ComponentModel.Localizable(true)]
        public string Caption {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        [System.ComponentModel.Localizable(true)]
        public string AddToTheMapCaption {
            get { return _addToMap.Text; }
            set { _addToMap.Text = value; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool AddToTheMap {
            get { return _addToMap.Checked; }
            set { _addToMap.Checked = value; }
        }

        [System.ComponentModel.Localizable(true)]
        public string CreateSpatialIndexCaption {
            get { return _createSI.Text; }
            set { _createSI.Text = value; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool CreateSpatialIndex {
            get { return _createSI.Checked; }
            set { _createSI.Checked = value; }
        }

        /// <summary>
        /// Gets or sets whether users should select workspace or they are allowed to select folder.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool SelectWorkspace {
            get { return _selectWS; }
            set { _selectWS = value; }
        }

        [System.ComponentModel.Localizable(true)]
        public string SaveDialogTitle {
            get { return _dialogTitle; }
            // Before load the title is only stored, and OnLoad applies it, falling back to a
            // resource text when it is null. After load it is also pushed into the existing
            // dialog.
            set {
                _dialogTitle = value;
                if (_dialog != null)
                    _dialog.Title = _dialogTitle;
            }
        }

        /// <summary>
        /// Gets feature class name of the output object
        /// It will return empty string when empty/invalid output configured
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string OutputName {
            get { return _name; }
        }

        /// <summary>
        /// Gets workspace or feature dataset of the output object
        /// It will be null when empty/invalid output configured
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public object OutputStorage {
            get { return _storage; }
        }

        /// <summary>
        /// Gets worksapce of the output object
        /// It will be null when empty/invalid output configured
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IWorkspace OutputWorkspace {
            // A workspace is returned as it is, and a feature dataset yields its containing
            // workspace. Anything else, including null, gives null.
            get {
                IWorkspace ws = _storage as IWorkspace;
                if (ws != null)
                    return ws;
                IFeatureDataset fds = _storage as IFeatureDataset;
                if (fds != null)
                    return fds.Workspace;
                return null;
            }
        }

        /// <summary>
        /// Gets feature dataset of the output object
        /// It will be null when empty/invalid ouput configured
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IFeatureDataset OutputDataset {
            get { return _storage as IFeatureDataset; }
        }

        /// <summary>
        /// Initializes a filters of data structures which can be selected
        /// </summary>
        /// <param name="filters">List of filters</param>
        public void Initialize(IEnumerable<IGxObjectFilter> filters) {
            // Clearing first makes Initialize replace earlier filters instead of appending to
            // them. A null sequence leaves no filters, and in a non-empty one only the first
            // filter is marked as the default.
            RemoveAllFilters();
            if (filters == null)
                return;

            bool defaultFilter = true;
            foreach (IGxObjectFilter filter in filters) {
                AddFilter(filter, defaultFilter);
                defaultFilter = false; // first filter as default
            }
        }

        public void RemoveAllFilters() {
            _filters.Clear();
            if (_dialog != null)
                ((IGxObjectFilterCollection)_dialog).RemoveAllFilters();
        }

        /// <summary>
        /// Records the filter even before load, and also adds it to the dialog at once if the
        /// dialog already exists, so both paths end with the same filter set.
        /// </summary>
        public void AddFilter(IGxObjectFilter filter, bool defaultFilter) {
            if (filter == null)
                throw new ArgumentNullException("filter");
            _filters.Add(new FilterRecord { Filter = filter, DefaultFilter = defaultFilter });
            if (_dialog != null)
                ((IGxObjectFilterCollection)_dialog).AddFilter(filter, defaultFilter);
        }

        private class FilterRecord {
            public IGxObjectFilter Filter { get; set; }
            public bool DefaultFilter { get; set; }
        }

        protected override void OnLoad(EventArgs e) {
            // Both DesignMode and the site's DesignMode are checked, so no GxDialog is created
            // inside the forms designer.
            if (!this.DesignMode && (this.Site == null || !this.Site.DesignMode)) {
                _dialog = new StylelessGxDialog();
                _dialog.RememberLocation = true;
                _dialog.AllowMultiSelect = false;
                _dialog.ButtonCaption = Resources.OutputBtn;
                _dialog.Title = _dialogTitle ?? Resources.SelectWorkspaceOrFolder;
                IGxObjectFilterCollection filters = (IGxObjectFilterCollection)_dialog;
                foreach (FilterRecord filter in _filters)
                    filters.AddFilter(filter.Filter, filter.DefaultFilter);
            }
            base.OnLoad(e);
        }

        private void UpdateOutputText() {
            string ws = string.Empty;
            // Example: the location C:\data\ with the name roads gives C:\data\roads. The trailing
            // backslash is trimmed so the separator is not doubled. With no location, the text
            // becomes \roads.
            if (_dialog.FinalLocation != null) {
                ws = _dialog.FinalLocation.FullName;
                if (ws.EndsWith("\\"))
                    ws = ws.Substring(0, ws.Length - 1);
            }
            _txtOutput.Text = string.Format("{0}\\{1}", ws, _dialog.Name);
        }

        private void _outBtn_Click(object sender, EventArgs e) {
            Form form = this.FindForm();
            // Passing the owning form's window handle makes the dialog modal to that form; the
            // handle is 0 when the control is not on a form. A cancelled dialog leaves the
            // previous output unchanged.
            if (_dialog.DoModalSave(form != null ? form.Handle.ToInt32() : 0)) {
                _storage = GetStorage();
                // An unusable location clears both the name and the text, which keeps OutputName
                // and OutputStorage consistent, and then reports the error.
                if (_storage == null) {
                    _name = string.Empty;
                    _txtOutput.Text = string.Empty;
                    MessageBox.Show(this, Resources.InvalidWorkspaceOrLocation, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                } else {
                    _name = _dialog.Name;
                    UpdateOutputText();
                }
            }
        }

        private object GetStorage() {
            IGxObject loc = _dialog.FinalLocation;            
            IGxObject obj = loc;
            // When selecting workspaces, the typed name is looked up under the chosen location.
            // Picking an existing workspace or dataset therefore resolves to that item instead of
            // its parent.
            if (_selectWS) { // try to find existing workspace or featureClass
                obj = GxObjectUtils.FindChild(loc, _dialog.Name);
                if (obj == null)
                    obj = loc;
            }
            // Opening the internal name is enough when the item already is a workspace or feature
            // dataset. Otherwise the code goes on to build a workspace name from the catalog data
            // element.
            object result = obj.InternalObjectName.Open();
            if (result is IWorkspace || result is IFeatureDataset)
                return result; // if IGxObject.Internalname is already IWorkspace or IFeatureDataset

            IGxDataElement de = obj as IGxDataElement;
            if (de == null)
                return null; // not a valid

            IDataElement element = de.GetDataElement(null);
            if (element == null)
                return null; // not a valid element
            // The new workspace name takes the element's catalog path. Its factory ProgID is then
            // chosen from the workspace type and, for local databases, from the file extension;
            // remote databases also copy the connection properties.
            IWorkspaceName wsn = new WorkspaceNameClass() { PathName = element.CatalogPath };
            IDEWorkspace ws = element as IDEWorkspace;
            if (ws == null)
                return null; // not a valid element
            // workaround for FolderConnection's
            if (ws.WorkspaceType == esriWorkspaceType.esriFileSystemWorkspace)
                wsn.WorkspaceFactoryProgID = "esriDataSourcesGDB.AccessWorkspaceFactory.1";
            else if (ws.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace &&
                string.Equals(element.GetExtension(), ".shp", StringComparison.InvariantCultureIgnoreCase))
                wsn.WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory.1";
            else if (ws.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace &&
                string.Equals(element.GetExtension(), ".gdb", StringComparison.InvariantCultureIgnoreCase))
                wsn.WorkspaceFactoryProgID = "esriDataSourcesGDB.FileGDBWorkspaceFactory";
            else if (ws.WorkspaceType == esriWorkspaceType.esriRemoteDatabaseWorkspace) {
                wsn.WorkspaceFactoryProgID = "esriDataSourcesGDB.TestWorkspaceFactory.1";
                wsn.ConnectionProperties = ws.ConnectionProperties;
            }
            // Opens the built name and returns null if the opened object is not an IWorkspace.
            return ((IName)wsn).Open() as IWorkspace;
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        System.ComponentModel.IContainer components;
        /// <summary>
        /// Builds the five child controls, whose text, position and size come from the resource
        /// file through ApplyResources. The path box is read-only, so the path changes only through
        /// the browse button.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputStorageControl));
            this._label = new System.Windows.Forms.Label();
            this._txtOutput = new System.Windows.Forms.TextBox();
            this._outBtn = new System.Windows.Forms.Button();
            this._addToMap = new System.Windows.Forms.CheckBox();
            this._createSI = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // _txtOutput
            // 
            resources.ApplyResources(this._txtOutput, "_txtOutput");
            this._txtOutput.Name = "_txtOutput";
            this._txtOutput.ReadOnly = true;
            // 
            // _outBtn
            // 
            resources.ApplyResources(this._outBtn, "_outBtn");
            this._outBtn.BackgroundImage = global::SoldeVik.Common.Properties.Resources.open16;
            this._outBtn.Cursor = System.Windows.Forms.Cursors.Default;
            this._outBtn.Name = "_outBtn";
            this._outBtn.UseVisualStyleBackColor = true;
            this._outBtn.Click += new System.EventHandler(this._outBtn_Click);
            // 
            // _addToMap
            // 
            resources.ApplyResources(this._addToMap, "_addToMap");
            this._addToMap.Name = "_addToMap";
            this._addToMap.UseVisualStyleBackColor = true;
            // 
            // _createSI
            // 
            resources.ApplyResources(this._createSI, "_createSI");
            this._createSI.Name = "_createSI";
            this._createSI.UseVisualStyleBackColor = true;
            // 
            // OutputStorageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._createSI);
            this.Controls.Add(this._addToMap);
            this.Controls.Add(this._outBtn);
            this.Controls.Add(this._txtOutput);
            this.Controls.Add(this._label);
            this.Name = "OutputStorageControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label _label;
        private System.Windows.Forms.TextBox _txtOutput;
        private System.Windows.Forms.Button _outBtn;
        private System.Windows.Forms.CheckBox _addToMap;
        private System.Windows.Forms.CheckBox _createSI;
    }
}
