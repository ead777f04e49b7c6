/*
 * Holds the metadata for one item. The identifier is fixed at construction. Every other field can
 * be set afterwards and is never checked or given a default. Until assigned, strings and tags stay
 * null, the flag stays false and the item type stays 0.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline
{
  public class ArcGISOnlineItem
  {
    private readonly string _id;
    private bool _isPublic;
    private string _caption;
    private string _thumbnailPath;
    private string _description;
    private string _summary;
    private string _group;
    /// <summary>
    /// The setter stores the caller's collection reference, not a copy, so later changes to that
    /// collection show through Tags.
    /// </summary>
    private IEnumerable<string> _tags;
    private int _portalItemType;

    public ArcGISOnlineItem(string id)
    {
      _id = id;
    }

    public string Id
    {
      get { return _id; }
    }

    public bool IsPublic
    {
      get { return _isPublic; }
      set { _isPublic = value; }
    }

    public string Caption
    {
      get { return _caption; }
      set { _caption = value; }
    }

    public string ThumbnailPath
    {
      get { return _thumbnailPath; }
      set { _thumbnailPath = value; }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    public string Summary
    {
      get { return _summary; }
      set { _summary = value; }
    }

    public string Group
    {
      get { return _group; }
      set { _group = value; }
    }

    public IEnumerable<string> Tags
    {
      get { return _tags; }
      set { _tags = value; }
    }

    public int PortalItemType
    {
      get { return _portalItemType; }
      set { _portalItemType = value; }
    }
  }
}
