/*
 * Defines serializable wrapper types for a date and a string, and a metadata attribute record
 * built from them. NapDateTime holds one DateTime and compares and hashes by that value. NapString
 * holds one string and converts implicitly to and from string, with null staying null in both
 * directions. MD_MetadataAttibutes stores file, language, parent, hierarchy, date and standard
 * fields through plain get and set properties, and its constructor fills them with empty wrappers
 * and an empty list.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using MetadataEditor.Common.AL.Data; 
using General = Metadata.Standards.NAP.General;
#endregion

namespace Metadata.Standards.NAP.AL
{
  [Serializable]
  public class NapDateTime
  {
    #region Properties
    /// <summary>
    /// Left unset, this stays at default(DateTime), which is DateTime.MinValue.
    /// </summary>
    private DateTime _dateTime;
    public DateTime DateTime
    {
      get { return _dateTime; }
      set { _dateTime = value; }
    }
    #endregion

    #region Constructors
    public NapDateTime() { }

    public NapDateTime(DateTime dateTime)
    {
      _dateTime = dateTime;
    }

    /// <summary>
    /// DateTime.TryParse reads the text with the current culture; on failure the constructor
    /// returns without throwing, so "not a date" leaves the value at DateTime.MinValue.
    /// </summary>
    public NapDateTime(string dateTime)
    {
      DateTime d;
      if (!DateTime.TryParse(dateTime, out d)) return;
      _dateTime = d;
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Hashes the wrapped value, so two instances that Equals treats as equal also hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      return _dateTime.GetHashCode();
    }

    /// <summary>
    /// Uses the current culture's default pattern, so the same value can print differently on other
    /// machines.
    /// </summary>
    public override string ToString()
    {
      return _dateTime.ToString();
    }

    public string ToString(string format)
    {
      return _dateTime.ToString(format);
    }

    /// <summary>
    /// NapDateTime defines no == operator, so this == obj compares references; an object of another
    /// type becomes null through as and compares unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (this == obj) return true;
      return Equals(obj as NapDateTime);
    }

    /// <summary>
    /// Two distinct instances are equal exactly when their wrapped DateTime values are equal.
    /// </summary>
    public bool Equals(NapDateTime other)
    {
      if (other == null) return false;
      if (this == other) return true;
      return other._dateTime.Equals(_dateTime);
    }
    #endregion
  }

  [Serializable]
  public class NapString
  {
    // https://stackoverflow.com/questions/22556723/inherit-or-cast-string
    protected string _value;
    /// <summary>
    /// Can hold null when set here or passed to the constructor, and ToString then returns null.
    /// </summary>
    public string Value 
    { 
      get { return _value; } 
      set { _value = value; } 
    }
 
    /// <summary>
    /// The parameterless constructor wraps an empty string, not null.
    /// </summary>
    public NapString() : this(string.Empty) {}
    public NapString(string value) 
    {
      _value = value;  
    }

    public override string ToString()
    {
      return _value;
    }

    /// <summary>
    /// Passes null through, so converting a null NapString gives a null string instead of throwing.
    /// </summary>
    public static implicit operator string (NapString data)
    {
      return data == null ? null : data._value;
    }

    /// <summary>
    /// A null string converts to a null NapString rather than an empty wrapper, so assigning null
    /// to a NapString property leaves it null.
    /// </summary>
    public static implicit operator NapString(string data)
    {
      return data == null ? null : new NapString(data);
    }
  }

  [Serializable]
  public class MD_MetadataAttibutes : AbstractData
  {
    #region Private properties
    private NapString _fileIdentifier;
    private NapString _language;
    private General.MD_CharacterSetCode _characterSet;
    private NapString _parentIdentifier;
    private List<General.MD_ScopeCode> _hierarchyLevel;
    private NapDateTime _dateStamp;
    private NapString _metadataStandardName;
    private NapString _metadataStandardVersion;
    private NapString _dataSetURI;
    #endregion

    #region Constructors
    /// <summary>
    /// Every NapString field starts as an empty-string wrapper, the hierarchy list empty and the
    /// date stamp at its default, so readers see non-null values until a setter replaces one.
    /// </summary>
    public MD_MetadataAttibutes()
    {
      _fileIdentifier = new NapString();
      _language = new NapString();
      _parentIdentifier = new NapString();
      _hierarchyLevel = new List<General.MD_ScopeCode>();
      _dateStamp = new NapDateTime();
      _metadataStandardName = new NapString();
      _metadataStandardVersion = new NapString();
      _dataSetURI = new NapString();
    }
    #endregion

    #region Public properties
    public NapString FileIdentifier
    {
      get { return _fileIdentifier; }
      set { _fileIdentifier = value; }
    }

    public NapString Language
    {
      get { return _language; }
      set { _language = value; }
    }

    public General.MD_CharacterSetCode CharacterSet
    {
      get { return _characterSet; }
      set { _characterSet = value; }
    }

    public NapString ParentIdentifier
    {
      get { return _parentIdentifier; }
      set { _parentIdentifier = value; }
    }

    /// <summary>
    /// The getter returns the live list, so callers can add scope codes to it directly; the setter
    /// replaces the whole reference.
    /// </summary>
    public List<General.MD_ScopeCode> HierarchyLevel
    {
      get { return _hierarchyLevel; }
      set { _hierarchyLevel = value; }
    }

    public NapDateTime DateStamp
    {
      get { return _dateStamp; }
      set { _dateStamp = value; }
    }

    public NapString MetadataStandardName
    {
      get { return _metadataStandardName; }
      set { _metadataStandardName = value; }
    }

    public NapString MetadataStandardVersion
    {
      get { return _metadataStandardVersion; }
      set { _metadataStandardVersion = value; }
    }

    public NapString DataSetURI
    {
      get { return _dataSetURI; }
      set { _dataSetURI = value; }
    }
    #endregion
  }
}
