/*
 * Gathers the metadata of an ArcMap document into three lists of DocumentProperty entries: general
 * attributes, date attributes and read-only initial attributes. A constructor first reads a
 * MapDocumentInfo, either from an open document or from a file path. Initialize then copies its
 * fields into the lists, wraps each map in a MapT and hands every map to the shared RasterizingT.
 * Static collections supply the choice lists for boolean and measure-unit values. The lists stay
 * empty and Maps stays null until Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
  public sealed class DocumentAttributes
  {
    /// <summary>
    /// General attributes; the two boolean entries use DefaultBoolCollection as their domain.
    /// </summary>
    private readonly List<DocumentProperty> _documentProperties;
    private readonly List<DocumentProperty> _dateProperties = new List<DocumentProperty>();
    /// <summary>
    /// Entries for reading only: comments, revision and one entry per extra path.
    /// </summary>
    private readonly List<DocumentProperty> _initProperties;

    /// <summary>
    /// Shared by every instance, so a change to either collection is seen by all entries that point
    /// to it.
    /// </summary>
    internal static readonly ObservableCollection<KeyValuePair<string, object>> DefaultBoolCollection;
    internal static readonly ObservableCollection<KeyValuePair<string, object>> DefaultMeasureUnitCollection;
    /// <summary>
    /// Receives every map that Initialize walks, in the same order as Maps.
    /// </summary>
    private readonly RasterizingT _rasterizing = new RasterizingT();
    /// <summary>
    /// Source of every value the lists show; in this class it is assigned only by the constructors.
    /// </summary>
    private MapDocumentInfo _mxd_fi;

    static DocumentAttributes()
    {
      // Two entries, true then false, each keyed by a localized label.
      DefaultBoolCollection = new ObservableCollection<KeyValuePair<string, object>>
      {
        new KeyValuePair<string, object>(Resources.LocalizedString436, true),
        new KeyValuePair<string, object>(Resources.LocalizedString194, false),
      };

      // The unknown unit comes first, then every other esriUnits value except the unknown one and
      // esriUnitsLast, sorted by localized name ignoring case in the current culture, so the order
      // after the first entry depends on the UI language.
      DefaultMeasureUnitCollection =
        new ObservableCollection<KeyValuePair<string, object>>(
          Enumerable.Repeat(new KeyValuePair<string, object>(Utils.Localization2.UnitConverter.GetName(esriUnits.esriUnknownUnits),
            esriUnits.esriUnknownUnits), 1)
            .Concat(Enum.GetValues(typeof(esriUnits))
              .Cast<esriUnits>()
              .Where(u => u != esriUnits.esriUnknownUnits && u != esriUnits.esriUnitsLast)
              .Select(u => new KeyValuePair<string, object>(Utils.Localization2.UnitConverter.GetName(u), u))
              .OrderBy(u => u.Key, StringComparer.CurrentCultureIgnoreCase)));
    }

    public DocumentAttributes(IXtDocument mxDoc)
    {
      this._documentProperties = new List<DocumentProperty>();
      this._initProperties = new List<DocumentProperty>();

      // The cast throws InvalidCastException when OriginalObject is not an IMxDocument.
      this._mxd_fi = MxdDocumentSettings.Read((IMxDocument) mxDoc.OriginalObject);
    }

    public DocumentAttributes(string mxdFileName)
    {
      this._documentProperties = new List<DocumentProperty>();
      this._initProperties = new List<DocumentProperty>();

      this._mxd_fi = MapDocumentInfo2.Read(mxdFileName);
    }

    /// <summary>
    /// работа с атрибутами документа
    /// </summary>
    public void Initialize(bool activeMapDocument)
    {
      // Every call appends and nothing is cleared first, so a second call adds each entry again
      // and passes each map to _rasterizing again.
      this._initProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText562,
        PropertyValue = this._mxd_fi.Comments
      });

      this._initProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText522,
        PropertyValue = this._mxd_fi.Revision
      });
      // One entry per extra path, all under the same name; an empty ExtraPaths adds none.
      foreach (string format in this._mxd_fi.ExtraPaths)
      {
        this._initProperties.Add(new DocumentProperty
        {
          PropertyName = Resources.ResourceText542,
          PropertyValue = format
        });
      }

      // Shared by every entry below that sets IsEditable.
      bool isEditable = true;

      // загружаем атрибуты
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText382,
        PropertyValue = this._mxd_fi.Author,
        IsEditable = isEditable,
      });
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText392,
        PropertyValue = this._mxd_fi.Category,
        IsEditable = isEditable,
      });
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText412,
        PropertyValue = this._mxd_fi.Credits,
        IsEditable = isEditable,
      });
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText402,
        PropertyValue = this._mxd_fi.HyperlinkBase,
        IsEditable = isEditable,
      });
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText552,
        PropertyValue = this._mxd_fi.Title,
        IsEditable = isEditable,
      });
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText482,
        PropertyValue = this._mxd_fi.Company,
        IsEditable = isEditable,
      });
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText492,
        PropertyValue = this._mxd_fi.Keywords,
        IsEditable = isEditable,
      });
      // The compression flag is added only for the active document, and the cast requires
      // IsCompressed to hold a bool.
      if (activeMapDocument)
      {
        this._documentProperties.Add(new DocumentProperty
        {
          PropertyName = Resources.ResourceText512,
          PropertyValue = (bool)this._mxd_fi.IsCompressed,
          IsEditable = isEditable,
          PropertyType = MxdInfoPropertyType.Bool,
          DomainValues = DefaultBoolCollection
        });
      }
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText532,
        PropertyValue = this._mxd_fi.Subject,
        IsEditable = isEditable,
      });
      // IsEditable is not set here, so this entry keeps whatever default DocumentProperty gives
      // it.
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText60,
        PropertyValue = this._mxd_fi.Manager
      });
      this._documentProperties.Add(new DocumentProperty
      {
        PropertyName = Resources.ResourceText502,
        PropertyValue = this._mxd_fi.RelativePaths,
        IsEditable = isEditable,
        PropertyType = MxdInfoPropertyType.Bool,
        DomainValues = DefaultBoolCollection
      });

      // A missing date becomes an empty string; a present one goes through ToString, so its text
      // follows the current culture.
      this._dateProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText432,
        PropertyValue = (this._mxd_fi.ExpiresOn == null) ? String.Empty : this._mxd_fi.ExpiresOn.Value.ToString()
      });
      this._dateProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText452,
        PropertyValue = (this._mxd_fi.ReviewedOn == null) ? String.Empty : this._mxd_fi.ReviewedOn.Value.ToString()
      });
      this._dateProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText422,
        PropertyValue = (this._mxd_fi.ApprovedOn == null) ? String.Empty : this._mxd_fi.ApprovedOn.Value.ToString()
      });
      this._dateProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText472,
        PropertyValue = (this._mxd_fi.ModifiedDate == null) ? String.Empty : this._mxd_fi.ModifiedDate.Value.ToString()
      });
      this._dateProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText462,
        PropertyValue = (this._mxd_fi.LastPrintedDate == null) ? String.Empty : this._mxd_fi.LastPrintedDate.Value.ToString()
      });
      this._dateProperties.Add(new DocumentProperty
      {
        PropertyName   = Resources.ResourceText442,
        PropertyValue = (this._mxd_fi.CreatedDate == null) ? String.Empty : this._mxd_fi.CreatedDate.Value.ToString()
      });

      // получаем Map
      this.Maps = new List<MapT>();
      // With no maps, Maps stays an empty list rather than null, and _rasterizing receives
      // nothing.
      if (this._mxd_fi.Maps != null)
      {
        foreach (IMap map in this._mxd_fi.Maps)
        {
         // Each map goes both to Maps and to _rasterizing, so the two are filled from the same
         // sequence.
         this.Maps.Add(new MapT(map));
          this._rasterizing.AddMap(map);
        }
      }
    }

    public void ReadMaps()
    {
      // Only settings of type MapDocumentInfo2 can load maps; for any other type the call returns
      // without doing anything.
      MapDocumentInfo2 info = this._mxd_fi as MapDocumentInfo2;
      if (info == null)
      {
        return;
      }
      info.LoadMaps();
    }

    /// <summary>
    /// список Map
    /// </summary>
    public List<MapT> Maps { get; private set; }

    /// <summary>
    /// растеризаци этого документа по DataFrames
    /// </summary>
    public RasterizingT RasterizingsDataFrames
    {
      get { return this._rasterizing; }
    }

    /// <summary>
    /// возвращает GUID проекта в ArcMap
    /// </summary>
    public Guid ProjectGuid
    {
      // Computed on each read from MxdFilePath, which is an empty string when no path is known.
      get { return global::IxdaVan.DocumentStorage.GetDocumentClassId(this.MxdFilePath); }
    }

    /// <summary>
    /// путь к загруженному документу
    /// </summary>
    public String MxdFilePath
    {
      // Falls back to an empty string both when no settings were read and when they carry no path.
      get { return this._mxd_fi == null ? string.Empty : this._mxd_fi.MxdFilePath ?? string.Empty; }
    }

    /// <summary>
    /// список общих атрибитов
    /// </summary>
    public List<DocumentProperty> CommonAttributes
    {
      // Returns the live list, so changes a caller makes to it are seen by this instance.
      get { return this._documentProperties; }
    }
    
    /// <summary>
    /// список атрибитов с датами создания, изменения и т.п.
    /// </summary>
    public List<DocumentProperty> DateAttributes
    {
      get { return this._dateProperties; }
    }

    /// <summary>
    /// список атрибитов доступных только для чтения
    /// </summary>
    public List<DocumentProperty> InitAttributes
    {
      get { return this._initProperties; }
    }

  }
}
