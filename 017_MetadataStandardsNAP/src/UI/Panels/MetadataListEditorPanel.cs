using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Edits a list of metadata objects: each item is shown in the editor panel mapped to its type
    /// </summary>
    public class MetadataListEditorPanel : MetadataEditorPanel
    {
        private class TypeDescriptor
        {
            public Type Type;
            public string Name;
            public string Description;
            public MetadataEditorPanel Editor;
            public override string ToString() { return Name; }
        }

        private readonly List<TypeDescriptor> _types = new List<TypeDescriptor>();
        private readonly ArrayList _items = new ArrayList();
        private int _current = -1;
        private EventHandler _changed;

        protected GroupBox groupBox1;
        protected Label label1;
        protected ComboBox ccRDList;
        protected ComboBox cbType;
        protected Button btAdd;
        protected Button btRemove;

        public MetadataListEditorPanel()
        {
            InitializeComponent();
        }

        /// <summary>Maps a metadata type to the panel that edits it</summary>
        public void AddMetadataTypeDescriptor(Type type, string name, string description, MetadataEditorPanel editor)
        {
            _types.Add(new TypeDescriptor { Type = type, Name = name, Description = description, Editor = editor });
            cbType.Items.Add(_types[_types.Count - 1]);
            if (cbType.SelectedIndex < 0) cbType.SelectedIndex = 0;
            if (_changed != null) editor.SubscribeToChangeData(_changed);
        }

        /// <summary>The edited items</summary>
        public IEnumerable Metadata
        {
            get
            {
                StoreCurrent();
                return (ArrayList)_items.Clone();
            }
            set
            {
                ClearListEditor();
                if (value == null) return;
                foreach (object md in value) _items.Add(md);
                FillList();
                if (_items.Count > 0) ccRDList.SelectedIndex = 0;
            }
        }

        public void ClearListEditor()
        {
            HideEditors();
            _current = -1;
            _items.Clear();
            FillList();
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            _changed += handler;
            foreach (TypeDescriptor td in _types) td.Editor.SubscribeToChangeData(handler);
        }

        private TypeDescriptor DescriptorOf(object md)
        {
            foreach (TypeDescriptor td in _types)
                if (td.Type == md.GetType()) return td;
            foreach (TypeDescriptor td in _types)
                if (td.Type.IsInstanceOfType(md)) return td;
            return null;
        }

        private void StoreCurrent()
        {
            if (_current < 0 || _current >= _items.Count) return;
            TypeDescriptor td = DescriptorOf(_items[_current]);
            if (td != null) _items[_current] = td.Editor.GetMetadataObject();
        }

        private void HideEditors()
        {
            foreach (TypeDescriptor td in _types) td.Editor.Visible = false;
        }

        private void FillList()
        {
            ccRDList.SelectedIndexChanged -= ccRDList_SelectedIndexChanged;
            ccRDList.Items.Clear();
            for (int i = 0; i < _items.Count; i++)
            {
                TypeDescriptor td = DescriptorOf(_items[i]);
                ccRDList.Items.Add((i + 1) + ". " + (td != null ? td.Name : _items[i].GetType().Name));
            }
            ccRDList.SelectedIndexChanged += ccRDList_SelectedIndexChanged;
        }

        private void ccRDList_SelectedIndexChanged(object sender, EventArgs e)
        {
            StoreCurrent();
            HideEditors();
            _current = ccRDList.SelectedIndex;
            if (_current < 0) return;
            TypeDescriptor td = DescriptorOf(_items[_current]);
            if (td == null) return;
            RaiseBeginInitMetadata();
            td.Editor.ClearEditor();
            td.Editor.EditMetadataObject(_items[_current]);
            td.Editor.Visible = true;
            RaiseEndInitMetadata();
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            TypeDescriptor td = cbType.SelectedItem as TypeDescriptor;
            if (td == null) return;
            StoreCurrent();
            _current = -1;
            _items.Add(Activator.CreateInstance(td.Type));
            FillList();
            ccRDList.SelectedIndex = _items.Count - 1;
            if (_changed != null) _changed(this, EventArgs.Empty);
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            if (_current < 0) return;
            HideEditors();
            _items.RemoveAt(_current);
            _current = -1;
            FillList();
            if (_changed != null) _changed(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.label1 = new Label();
            this.ccRDList = new ComboBox();
            this.cbType = new ComboBox();
            this.btAdd = new Button();
            this.btRemove = new Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Size = new System.Drawing.Size(294, 13);
            this.ccRDList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ccRDList.Location = new System.Drawing.Point(3, 18);
            this.ccRDList.Size = new System.Drawing.Size(344, 21);
            this.ccRDList.SelectedIndexChanged += new EventHandler(this.ccRDList_SelectedIndexChanged);
            this.cbType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbType.Location = new System.Drawing.Point(3, 45);
            this.cbType.Size = new System.Drawing.Size(180, 21);
            this.btAdd.Location = new System.Drawing.Point(189, 44);
            this.btAdd.Size = new System.Drawing.Size(75, 23);
            this.btAdd.Text = "+";
            this.btAdd.Click += new EventHandler(this.btAdd_Click);
            this.btRemove.Location = new System.Drawing.Point(270, 44);
            this.btRemove.Size = new System.Drawing.Size(75, 23);
            this.btRemove.Text = "-";
            this.btRemove.Click += new EventHandler(this.btRemove_Click);
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Location = new System.Drawing.Point(3, 72);
            this.groupBox1.Size = new System.Drawing.Size(344, 380);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ccRDList);
            this.Controls.Add(this.cbType);
            this.Controls.Add(this.btAdd);
            this.Controls.Add(this.btRemove);
            this.Controls.Add(this.groupBox1);
            this.ResumeLayout(false);
        }
    }
}
