/*
 * Each node wraps a DocumentProperty, exposes its name and value as XML elements for
 * XmlSerializer, and links to the node above it through Parent. Change notifications from the
 * wrapped property and from the child collection go either to a handler passed to the constructor
 * or, through OnPropertyChanged, to this node's own PropertyChanged event. Children are added as
 * factory-made copies or by reference, but the Children property generates fresh nodes for Domain
 * and JoinOrRelate properties. The search methods walk only the stored child collection, depth
 * first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
  [Serializable]
  [XmlRoot("DocumentInfoNode", IsNullable = false)]
  [XmlInclude(typeof(LayersInfoNode))]
  [XmlInclude(typeof(LayerInfoNode))]
  [XmlInclude(typeof(MapInfoNode))]
  [XmlInclude(typeof(MainDocumentNode))]
  [XmlInclude(typeof(DefinitionQueryNode))]
  public class DocumentInfoNode : INotifyPropertyChanged
  {
    /// <summary>
    /// Raised by OnRequestShowMessage and handed to every child created through
    /// DocumentNodeFactory.
    /// </summary>
    public event MessageCallback RequestShowMessage;
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Stored children; the Children getter returns this collection only when it does not generate
    /// nodes from DomainValues.
    /// </summary>
    private DocumentNodesObservableCollection _children = new DocumentNodesObservableCollection();

    public DocumentInfoNode(PropertyChangedEventHandler propertyChanged)
    {
      PropertyChanged += propertyChanged;
      Value = new DocumentProperty();

      // Subscribe to notification changes
      Value.PropertyChanged += propertyChanged == null ?
          OnPropertyChanged :
          propertyChanged;
      // With a handler given, it is attached directly to Value and the collection, so it runs once
      // per change rather than again through OnPropertyChanged; with null, changes are forwarded
      // to PropertyChanged subscribers.
      _children.InitialPropertyChanged += propertyChanged == null ?
          OnPropertyChanged :
          propertyChanged;
    }

    /// <summary>
    /// Same wiring as the other constructor, but it wraps an existing property and the handler is
    /// optional.
    /// </summary>
    public DocumentInfoNode(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
    {
      PropertyChanged += propertyChanged;
      Value = docProp;

      // Subscribe to notification changes
      Value.PropertyChanged += propertyChanged == null ?
          OnPropertyChanged :
          propertyChanged;
      _children.InitialPropertyChanged += propertyChanged == null ?
          OnPropertyChanged :
          propertyChanged;
    }

    public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Copying the delegate first means a subscriber removed between the null check and the call
      // cannot cause a NullReferenceException.
      var temp = PropertyChanged;
      if (temp == null) return;
      temp(sender, e);
    }

    public void OnRequestShowMessage(string message, string caption,
                                     Action<object> postSyncAction = null,
                                     object parameter = null)
    {
      var temp = RequestShowMessage;
      if (temp == null) return;
      temp(message, caption, postSyncAction, parameter);
    }

    [XmlIgnore]
    public DocumentProperty Value { get; protected set; }

    [XmlElement("PropName", typeof(string), IsNullable = false)]
    public string PropName
    {
      get { return Value != null ? Value.PropertyName : null; }
      // The getters tolerate a null Value, but the setters require one.
      set { Value.PropertyName = value; }
    }

    [XmlElement("PropValue", typeof(string), IsNullable = false)]
    public string PropValue
    {
      get { return Value != null ? Value.PropertyValueText : null; }
      // Reads PropertyValueText but writes PropertyValue, so a serialize round trip stores the
      // text form.
      set { Value.PropertyValue = value; }
    }

    [XmlIgnore]
    public DocumentInfoNode Parent { get; set; }

    /// <summary>
    /// Computed by counting Parent links, for example 0 for a root and 2 for a grandchild; the
    /// empty setter keeps it read/write for XmlSerializer and discards any deserialized value.
    /// </summary>
    [XmlAttribute("NumberOfParents")]
    public int NumberOfParents
    {
      get
      {
        var noOfParents = 0;
        for (var parent = Parent; parent != null; parent = parent.Parent)
        {
          ++noOfParents;
        }
        return noOfParents;
      }
      set { }
    }

    [XmlElement("DocumentInfoNode", IsNullable = false)]
    public DocumentNodesObservableCollection Children
    {
      get
      {
        // For Domain and JoinOrRelate, a new collection is built on every read, so nodes added to
        // it are not kept and carry no change handlers.
        switch (Value.PropertyType)
        {
          case MxdInfoPropertyType.Domain:
            if (Value.DomainValues != null)
            {
              DocumentNodesObservableCollection childrenNodes = new DocumentNodesObservableCollection();

              foreach (var kvp in Value.DomainValues)
              {
                var child = new DocumentInfoNode(new DocumentProperty()) { PropName = kvp.Key };
                // Each domain value must be a string, or the cast throws InvalidCastException.
                child.PropValue = (string)kvp.Value;
                child.Parent = this;
                childrenNodes.Add(child);
              }

              return childrenNodes;
            }
            break;
          case MxdInfoPropertyType.JoinOrRelate:
            if (Value.DomainValues != null)
            {
              DocumentNodesObservableCollection childrenNodes = new DocumentNodesObservableCollection();

              foreach (var jrr in Value.DomainValues)
              {
                var child = new DocumentInfoNode(new DocumentProperty()) { PropName = jrr.Key };
                child.Parent = this;

                // Each entry's value must be a List<KeyValuePair<string, object>>; otherwise the
                // loop below dereferences null.
                var listVals = jrr.Value as List<KeyValuePair<string, object>>;

                for (var ctr = 0; ctr < listVals.Count; ctr++ )
                {
                  var jrc = new DocumentProperty();
                  jrc.PropertyName = listVals[ctr].Key;
                  jrc.PropertyValue = Convert.ToString(listVals[ctr].Value);
                  // The pairs become grandchildren through AddChild, so they land in the child's
                  // stored collection.
                  child.AddChild(jrc);
                }

                childrenNodes.Add(child);
              }

              return childrenNodes;
            }
            break;
          default:
            break;
        }

        return _children;
      }
    }

    public DocumentInfoNode AddChild(DocumentProperty value)
    {
      // The factory receives this node's current PropertyChanged and RequestShowMessage delegates,
      // so the child reports through the same subscribers.
      DocumentInfoNode dih = DocumentNodeFactory.CreateNode(value, PropertyChanged, RequestShowMessage);

      dih.Parent = this;

      _children.Add(dih);

      return dih;
    }

    public DocumentInfoNode[] AddChildren(DocumentProperty[] values)
    {
      // ToArray runs the Select at once, adding each value in array order.
      return values.Select(AddChild).ToArray();
    }

    public DocumentInfoNode AddChildNode(DocumentInfoNode value,
                                    PropertyChangedEventHandler propertyChanged = null)
    {
      PropertyChangedEventHandler child = propertyChanged ?? OnPropertyChanged;

      var rtn = DocumentNodeFactory.CreateNode(value, PropertyChanged, RequestShowMessage);

      rtn.Parent = this;

      // Reads Children rather than the stored collection, so generated Domain or JoinOrRelate
      // nodes are copied too; the recursion copies the whole subtree.
      foreach (var childNode in value.Children)
      {
        rtn.AddChildNode(childNode, propertyChanged: child);
      }

      _children.Add(rtn);

      return rtn;
    }

    /// <summary>
    /// The node itself is attached, not a copy, and it is not removed from any earlier parent's
    /// collection.
    /// </summary>
    public DocumentInfoNode AddChildNodeByRef(DocumentInfoNode value)
    {
      value.Parent = this;
      _children.Add(value);
      return value;
    }

    public DocumentInfoNode FindChildByName(string name, int maxDepthLevel = 1)
    {
      // A depth of 1 checks direct children only; with 2, all children are checked first, then
      // each child searches its own children with depth 1.
      if (maxDepthLevel <= 0)
        throw new ArgumentOutOfRangeException("maxDepthLevel", maxDepthLevel, XmlResources.XML_RES_DEPTH_LVL_GREATER_THAN_ZERO);

      foreach (var child in _children)
      {
        if (child.PropName == name)
          return child;
      }

      if (--maxDepthLevel <= 0)
          return null;

      foreach (var child in _children)
      {
        DocumentInfoNode childNode = child.FindChildByName(name, maxDepthLevel);
        if (childNode != null)
          return childNode;
      }

      return null;
    }

    public IEnumerable<DocumentInfoNode> FindChildrenByName(string name, bool onlyChild = false)
    {
      // onlyChild skips only the node it is called on, since recursive calls pass false; nothing
      // runs until the result is enumerated.
      if (!onlyChild && PropName == name)
        yield return this;

      foreach (var child in _children)
      {
        foreach (var node in child.FindChildrenByName(name, false))
        {
          yield return node;
        }
      }
    }

    public DocumentInfoNode FindChildByID(string id)
    {
      // Checks this node before its children, so the first match in pre-order wins.
      if (Value.PropertyID == id)
        return this;

      foreach (var child in _children)
      {
        DocumentInfoNode childNode = child.FindChildByID(id);
        if (childNode != null)
          return childNode;
      }

      return null;
    }

    public DocumentInfoNode GetRootNode()
    {
      // Recurses once per ancestor, as many times as NumberOfParents counts.
      if (Parent == null)
        return this;

      return Parent.GetRootNode();
    }
  }
}
