using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using MetadataEditor.Common;
using SoldeVik;
using IxdaVan;

namespace BriteTra.MxdInfo {
    /// <summary>
    /// This is a dataclass that does nothing but store the data
    /// and keep track of its parent and owned objects.
    /// </summary>
    [XmlRoot("DocumentInfoNode", IsNullable = false)]
    [XmlInclude(typeof(DefinitionQueryNode))]
    [Serializable()]
    public class DocumentInfoNode : INotifyPropertyChanged    {
        #region Constructors

        public DocumentInfoNode() {
            Value = new DocumentProperty();
            Value.PropertyChanged += OnPropertyChanged;
            _children.InitialPropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// When propertyChanged is null, OnPropertyChanged is wired instead so that Value and child
        /// changes still reach this node's PropertyChanged event.
        /// </summary>
        public DocumentInfoNode(PropertyChangedEventHandler propertyChanged) {
            this.PropertyChanged += propertyChanged;
            Value = new DocumentProperty();
            Value.PropertyChanged += propertyChanged == null ? new PropertyChangedEventHandler(OnPropertyChanged) : propertyChanged;
            _children.InitialPropertyChanged += propertyChanged == null ? new PropertyChangedEventHandler(OnPropertyChanged) : propertyChanged;
        }

        /// <summary>
        /// docProp must not be null, since its PropertyChanged event is subscribed right away.
        /// </summary>
        public DocumentInfoNode(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null) {
            this.PropertyChanged += propertyChanged;
            Value = docProp;
            Value.PropertyChanged += propertyChanged == null ? new PropertyChangedEventHandler(OnPropertyChanged) : propertyChanged;
            _children.InitialPropertyChanged += propertyChanged == null ? new PropertyChangedEventHandler(OnPropertyChanged) : propertyChanged;
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Handlers are excluded from binary serialization; a deserialized node has no subscribers
        /// until they are wired again.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null) {
                handler(sender, e);
            }
        }
        #endregion // INotifyPropertyChanged Members

        #region ObjectModel

        private DocumentNodesObservableCollection _children = new DocumentNodesObservableCollection();
        string _documentPath;

        #endregion // ObjectModel

        #region Properties
        [XmlElement("DocumentPath", typeof(string), IsNullable = false)]
        public string DocumentPath {
            get { return _documentPath; }
            set {
                _documentPath = value;
            }
        }

        [XmlIgnore()]
        public DocumentProperty Value {
            get; 
            set; 
        }

        [XmlElement("PropName", typeof(string), IsNullable = false)]
        public string PropName {
            // This returns the property name associated with this node's property.
            get { return Value == null ? null : Value.PropertyName; }
            // Throws NullReferenceException when Value is null, even though the getter allows
            // null.
            set { Value.PropertyName = value; }
        }

        [XmlElement("PropValue", typeof(string), IsNullable = false)]
        public string PropValue {
            // This returns the property value text associated with this node's property.
            get {
                return Value == null ? null : Value.PropertyValueText;
            }
            // Writes PropertyValue while the getter reads PropertyValueText, so the text read back
            // may differ from the text assigned.
            set { Value.PropertyValue = value; }
        }

        /// <summary>
        /// Get the parent node of this node.
        /// </summary>
        [XmlIgnore()]
        public DocumentInfoNode Parent { get; set; }

        /// <summary>
        /// Computed from the parent chain: a root gives 0, a child of the root 1, a grandchild 2.
        /// The empty setter only lets XmlSerializer write this as an attribute; values read back
        /// from XML are dropped.
        /// </summary>
        [XmlAttribute("NumberOfParents")]
        public int NumberOfParents {
            get {
                int level = 0;
                if (Parent != null) {
                    level += Parent.NumberOfParents + 1;
                }
                return level;
            }
            set { }
        }

        /// <summary>
        /// Get the child nodes of this node.
        /// </summary>
        [XmlElement("DocumentInfoNode", IsNullable = false)]
        public DocumentNodesObservableCollection Children {
            get { return _children; }
        }
        #endregion // Properties

        #region Methods

        /// <summary>
        /// Adds a child node to this node.
        /// </summary>
        /// <param name="value">The property to store in the new child node.</param>
        /// <returns>The newly created child node.</returns>
        public DocumentInfoNode AddChild(DocumentProperty value) {
            // The child is subscribed to this node's current PropertyChanged handlers; handlers
            // added to this node later do not reach it.
            var child = NodeFactory.CreateNode(value, PropertyChanged);
            _children.Add(child);
            // Assumes a tree data structure-- may have to do something different if you want to use a graph.
            child.Parent = this;
            return child;
        }

        /// <summary>
        /// Add multiple children.
        /// </summary>
        /// <param name="values">A collection of properties to add as children.</param>
        /// <returns>An array containing the newly created child nodes.</returns>
        public DocumentInfoNode[] AddChildren(DocumentProperty[] values) {
            // Throws ArgumentNullException when values is null; an empty array returns an empty
            // array.
            return values.Select(AddChild).ToArray();
        }

        /// <summary>
        /// Creates a new  DocumentInfoNode from value, copies its children recursively, and sets its parent property
        /// to this node. 
        /// </summary>
        /// <param name="value">The value to copy into the new child.</param>
        /// <returns>The newly created child node.</returns>
        public DocumentInfoNode AddChildNode(DocumentInfoNode value, PropertyChangedEventHandler propertyChanged = null ) {
            // The chosen handler is passed only to the recursive calls below; this node's own copy
            // is always created with PropertyChanged.
            var handler = propertyChanged == null ? PropertyChanged : propertyChanged;
            var child = NodeFactory.CreateNode(value, PropertyChanged);
            // Assumes a tree data structure-- may have to do something different if you want to use a graph.
            child.Parent = this;

            foreach (var childVal in value.Children) {
                // See if there are any child nodes to the object to add.
                // If so, add them recursively.
                child.AddChildNode(childVal, handler);
            }
            // The copy joins this node's children only after all of its own descendants are
            // copied, so a failure partway leaves this node's children unchanged.
            _children.Add(child);
            return child;
        }

        /// <summary>
        /// The same instance is attached, not a copy, and its Value keeps whatever handlers it
        /// already had. It is not detached from any earlier parent, so after this call it may
        /// appear in two Children collections while Parent names only this node.
        /// </summary>
        public DocumentInfoNode AddChildNodeByRef(DocumentInfoNode value ) {
            value.Parent = this;
            _children.Add(value);
            return value;
        }

        /// <summary>
        /// Find a child value that has the name passed in.
        /// </summary>
        /// <param name="name">The name to search for.</param>
        /// <param name="onlyChild">True to search only the children of this node.</param>
        /// <returns>A ChildNode instance that is the found node or null if no child name matches.</returns>
        public DocumentInfoNode FindChildByName(string name, bool onlyChild = false) {
            // When onlyChild is true only this node is skipped; the search still goes through all
            // deeper descendants. The first match in depth-first, pre-order order is returned.
            if (!onlyChild && PropName == name) {// Found the value.
                return this;
            }

            foreach (DocumentInfoNode childNode in _children) {
                // Recursive calls use the default onlyChild of false, so each child is tested
                // itself.
                var found = childNode.FindChildByName(name);

                if (found != null) {
                    return found;
                }                    
            }
            return null;
        }

        /// <summary>
        /// Evaluated lazily: the tree is walked only as the result is enumerated, so changing
        /// Children during enumeration can throw.
        /// </summary>
        public IEnumerable<DocumentInfoNode> FindChildrenByName(string name, bool onlyChild = false) {
            if (!onlyChild && PropName == name) {
                // Found the value.
                yield return this; 
            }

            foreach (DocumentInfoNode childNode in _children) {
                foreach ( var child in childNode.FindChildrenByName(name)) {
                    yield return child;
                }
            }
        }

        public DocumentInfoNode FindChildByID(string id) {
            // Throws NullReferenceException when Value is null, unlike the null-checked name
            // lookups.
            if (Value.PropertyID == id) { // Found the value.
                return this;
            }
            foreach (DocumentInfoNode childNode in _children) {
                var found = childNode.FindChildByID(id);
                if (found != null) {
                    return found;
                }                    
            }
            return null;
        }
        #endregion // Methods
    }
}
