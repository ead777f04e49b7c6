/*
 * Exposes a table's display settings, held in two ITableCharacteristics objects, as values ready
 * for WinForms. The container-level object may be null and the class-level one is required.
 * SetCharacteristics must run before any property is read. Properties that read
 * ActiveCharacteristics prefer the container object and fall back to the class object. Colours and
 * fonts are converted through ColorFontExtensions, with fixed defaults when nothing is set, and
 * BuildTableProperty supplies an ITableProperty for a RelationshipTableManager's table.
 */
using System;


using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.GeoDatabaseUI;

using System.Drawing;
using stdole;
using ESRI.ArcGIS.esriSystem;
using System.Windows.Forms;

namespace IxdaVan
{
  /// <summary>
  /// Helper class to work with ITableCharacteristics interface
  /// </summary>
  internal class TableViewSettings : IThemeSettings
  {
    #region Class members

    private ITableCharacteristics otci = null;    // ITableCharacteristics of the table (container level)
    private ITableCharacteristics otcc = null;    // ITableCharacteristics of the table (class level)
    /// <summary>
    /// Cast from ActiveCharacteristics, so when there is no container object this refers to the
    /// class-level object, the same one as otscc.
    /// </summary>
    private ITableSelectionColor otsc = null;     // ITableSelectionColor of the table (container level)
    private ITableSelectionColor otscc = null;    // ITableSelectionColor of the table (class level)

    /// <summary>
    /// Set at the start of SetCharacteristics, before its argument check.
    /// </summary>
    private bool _initialized = false;            // Characteristics of the table have been set

    #endregion

    #region Constructors

    /// <summary>
    /// Default Constructor
    /// </summary>
    internal TableViewSettings()
      : base()
    {
    }

    #endregion 

    /// <summary>
    /// Returns current container-level or class-level characteristics
    /// </summary>
    internal ITableCharacteristics ActiveCharacteristics
    {
      get
      {
        // If SetCharacteristics has not been called, both fields are null, and any property that
        // reads a member through this getter throws a NullReferenceException.
        return (otci == null) ? otcc : otci;
      }
    }

    /// <summary>
    /// Returns ITablePropertyClass of the table
    /// </summary>
    /// <param name="aTableManager"></param>
    /// <returns></returns>
    internal ITableProperty BuildTableProperty(RelationshipTableManager aTableManager)
    {
      // The `as` casts make an object that does not implement ITableProperty yield null instead of
      // throwing, so the search moves on to the next candidate.
      ITableProperty tablePropClass = otci as ITableProperty;

      if (tablePropClass != null)
        return tablePropClass;

      tablePropClass = (otcc as ITableProperty);

      if(tablePropClass != null)
        return tablePropClass;

      // Reached only when neither object is an ITableProperty. The cast requires otcc to implement
      // IDefaultTableProperty, or an InvalidCastException is thrown.
      tablePropClass = new TablePropertyClass()
      {
        Table = aTableManager.Table,
        SelectionColor = ((IDefaultTableProperty)otcc).SelectionColor
      };

      // The layer is set only when the manager has one, so a standalone table leaves it unset.
      if(aTableManager.FeatureLayer != null)
        tablePropClass.FeatureLayer = aTableManager.FeatureLayer;

      // Settings are copied from otcc, not from ActiveCharacteristics, so container-level values
      // do not reach the new object.
      ITableCharacteristics tableChar = (ITableCharacteristics)tablePropClass;
      tableChar.AutoValidateEdits = otcc.AutoValidateEdits;
      tableChar.CellFont = otcc.CellFont;
      tableChar.CellTextColor = otcc.CellTextColor;
      tableChar.HeadingFont = otcc.HeadingFont;
      tableChar.HeadingTextColor = otcc.HeadingTextColor;
      tableChar.IndexFieldCharacter = otcc.IndexFieldCharacter;
      tableChar.ShowCodedValueDomainDescriptions = otcc.ShowCodedValueDomainDescriptions;
      tableChar.ShowIndexFieldCharacter = otcc.ShowIndexFieldCharacter;

      return tablePropClass;
    }

    internal void SetCharacteristics(ITableCharacteristics tableCharacteristicsContainer, ITableCharacteristics tableCharacteristicsClass)
    {
      IsInitialized = true;

      if(tableCharacteristicsClass == null)
      {
        // Only the class-level object is mandatory; a null container object is accepted and
        // handled by the fallback in ActiveCharacteristics.
        throw new ArgumentNullException("");
      }

      otci = tableCharacteristicsContainer;
      otcc = tableCharacteristicsClass;

      // Cast after both fields are assigned, so the fallback inside ActiveCharacteristics sees the
      // new values.
      otsc = ActiveCharacteristics as ITableSelectionColor;
      otscc = otcc as ITableSelectionColor;
    }

    /// <summary>
    /// Is Initialized Flag
    /// </summary>
    internal bool IsInitialized
    {
      get
      {
        return _initialized;
      }

      private set
      {
        _initialized = value;
      }
    }

    /// <summary>
    /// TableCharacteristics.IndexFieldCharacter
    /// </summary>
    internal string IndexFieldLabel
    {
      get
      {
        // Returns an empty string when the character is hidden, so callers can display the label
        // without checking ShowIndexField first.
        if(ShowIndexField == false)
          return string.Empty;

        return string.Format("Index Field Character: '{0}'", ActiveCharacteristics.IndexFieldCharacter);
      }
    }
    
    /// <summary>
    /// TableCharacteristics.ShowIndexFieldCharacter
    /// </summary>
    internal bool ShowIndexField
    {
      get
      {
        return ActiveCharacteristics.ShowIndexFieldCharacter;
      }
    }

    /// <summary>
    /// TableCharacteristics.AutoValidateEdits
    /// </summary>
    internal bool AutoValidate
    {
      get
      {
        return ActiveCharacteristics.AutoValidateEdits; 
      }
    }

    /// <summary>
    /// TableCharacteristics.ShowCodedValueDomainDescriptions
    /// </summary>
    internal bool ShowDomainDescriptions
    {
      get
      {
        return ActiveCharacteristics.ShowCodedValueDomainDescriptions;   
      }
    }

    /// <summary>
    /// TableCharacteristics.CellTextColor
    /// </summary>
    public System.Drawing.Color CellTextDisplayColor
    {
      get
      {
        IColor color = ActiveCharacteristics.CellTextColor;

        // An unset colour falls back to the system ControlText colour instead of failing in the
        // conversion.
        if(color == null)
          return System.Drawing.SystemColors.ControlText;

        return ColorFontExtensions.ToDrawingColor(color);
      }
    }

    /// <summary>
    /// TableCharacteristics.HeadingTextColor
    /// </summary>
    public System.Drawing.Color HeadingTextDisplayColor
    {
      get
      {
        IColor color = ActiveCharacteristics.HeadingTextColor;

        if(color == null)
          return System.Drawing.SystemColors.ControlText;

        return ColorFontExtensions.ToDrawingColor(color);
      }
    }

    /// <summary>
    /// TableCharacteristics.Selection color
    /// </summary>
    public System.Drawing.Color SelectionDisplayColor
    {
      get
      {
        IColor color = null;

        // Each source is checked for a non-null colour, so a container object without a selection
        // colour still falls through to the class-level one.
        if(otsc != null && otsc.SelectionColor != null)
          color = otsc.SelectionColor;

        else if(otscc != null && otscc.SelectionColor != null)
          color = otscc.SelectionColor;

        // Aqua is the default when neither source defines a selection colour.
        if(color == null)
          return System.Drawing.Color.Aqua;

        return ColorFontExtensions.ToDrawingColor(color);
      }
    }

    /// <summary>
    /// TableCharacteristics.Selection host color
    /// </summary>
    public System.Drawing.Color SelectedDisplayColor
    {
      get
      {
        IColor color = null;

        // Same container-then-class order as SelectionDisplayColor, but reading
        // SelectedTableSelectionColor.
        if(otsc != null && otsc.SelectedTableSelectionColor != null)
          color = otsc.SelectedTableSelectionColor;

        else if(otscc != null && otscc.SelectedTableSelectionColor != null)
          color = otscc.SelectedTableSelectionColor;

        // Yellow is the default when neither source defines this colour.
        if(color == null)
          return System.Drawing.Color.Yellow;

        return ColorFontExtensions.ToDrawingColor(color);
      }
    }

    /// <summary>
    /// TableCharacteristics.Selection host color
    /// </summary>
    internal IColor ActiveSelectionColor
    {
      get
      {
        // Returns the ArcObjects colour itself rather than a System.Drawing colour. When neither
        // source has one, it builds an RGB Yellow so the default matches SelectedDisplayColor.
        if((otsc != null) && (otsc.SelectedTableSelectionColor != null))
          return otsc.SelectedTableSelectionColor;

        else if((otscc != null) && (otscc.SelectedTableSelectionColor != null)) 
          return otscc.SelectedTableSelectionColor;

        return ColorFontExtensions.ToRgbColor(System.Drawing.Color.Yellow);
      }
    }

    /// <summary>
    /// TableCharacteristics.CellFont
    /// </summary>
    public System.Drawing.Font CellDisplayFont
    {
      get
      {
        IFontDisp fntDisp = ActiveCharacteristics.CellFont;

        // An unset font falls back to the default system font.
        if(fntDisp == null)
          return System.Drawing.SystemFonts.DefaultFont;

        // The flag passed to ToDrawingFont is false here and true in HeadingDisplayFont; otherwise
        // the two fonts are converted the same way.
        return ColorFontExtensions.ToDrawingFont(fntDisp, false);
      }
    }
    
    /// <summary>
    /// TableCharacteristics.HeadingFont
    /// </summary>
    public System.Drawing.Font HeadingDisplayFont
    {
      get
      {
        IFontDisp fntDisp = ActiveCharacteristics.HeadingFont;

        if(fntDisp == null)
          return System.Drawing.SystemFonts.DefaultFont;

        return ColorFontExtensions.ToDrawingFont(fntDisp, true);
      }
    }
  }
}
