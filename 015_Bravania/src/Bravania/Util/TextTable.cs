/*
 * Reads and writes delimited text tables and moves them into and out of a DataTable. ParseLine
 * splits a line into fields through a Workspace, which gathers characters, collects finished
 * fields and counts lines for error messages. ComposeLine does the reverse, quoting where
 * NeedQualifiers asks. Load treats the first row with fields as a header, maps it to columns with
 * PrepareDataIndex and converts later rows with PrepareDataRow. Save writes a header, then rows
 * built through PrepareTextIndex and PrepareTextRow. A zero delimiter switches to
 * whitespace-separated fields, and a zero qualifier or comment character turns that feature off.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace Bravania.Util
{
  //  Utility class. Handles input and output of text tables.

  [Serializable]
  public sealed class TextTable : ICloneable
  {
    /// <summary>
    /// StartLine resets the buffer and field list and advances LineNumber, so one instance carries
    /// a running line count across a whole input.
    /// </summary>
    public sealed class Workspace
    {
      private readonly StringBuilder builder = new StringBuilder();
      private int lineno;
      ArrayList fields;

      public int LineNumber
      {
        get
        {
          return lineno;
        }
        set
        {
          lineno = value;
        }
      }
      internal void StartLine ()
      {
        // The count rises for every line given to ParseLine, including blank and comment lines, so
        // error messages give physical line numbers.
        lineno++;
        builder.Length = 0;
        if (fields != null)
          fields.Clear();
      }
      internal void Add (char c)
      {
        builder.Append (c);
      }
      internal void Add (string s)
      {
        builder.Append (s);
      }
      internal void StartField ()
      {
        // Only whitespace may precede an opening qualifier in a field; text such as ab"cd" raises
        // a parsing error.
        if (builder.Length != 0 && builder.ToString().Trim().Length != 0)
          throw ParsingError();
        builder.Length = 0;
      }
      internal bool BufferIsEmpty
      {
        get
        {
          return builder.Length == 0;
        }
      }
      /// <summary>
      /// Moves the buffered text into the field list and empties the buffer; quoted fields pass
      /// false so their inner spaces survive.
      /// </summary>
      internal void PrepareField (bool trim)
      {
        string s = builder.ToString();
        builder.Length = 0;
        if (trim)
          s = s.Trim();
        if (fields == null)
          fields = new ArrayList();
        fields.Add (s);
      }
      internal ArgumentException ParsingError ()
      {
        return new ArgumentException ("Error while parsing the line " + lineno + " of text table");
      }
      internal string[] GetFields ()
      {
        return (string[])fields.ToArray (typeof(string));
      }
      internal string GetBuffer ()
      {
        return builder.ToString();
      }
    }

    IFormatProvider provider;
    char delimiter;
    char qualifier;
    char comment;
    bool ignoreErrors;
    Hashtable formats = new Hashtable();

    //  Contructors

    public TextTable () : this (null, 0x09, 0x22, 0x00)
    {
    }
    public TextTable (IFormatProvider provider) : this (provider, 0x09, 0x22, 0x00)
    {
    }
    public TextTable (IFormatProvider provider, int delimiter) : this (provider, delimiter, 0x22, 0x00)
    {
    }
    public TextTable (IFormatProvider provider, int delimiter, int qualifier) : this (provider, delimiter, qualifier, 0x00)
    {
    }
    /// <summary>
    /// Delimiter and qualifier default to tab and double quote, and the comment character defaults
    /// to 0, meaning none. Each value goes through its property, which keeps only the low 16 bits
    /// as a char.
    /// </summary>
    public TextTable (IFormatProvider provider, int delimiter, int qualifier, int comment)
    {
      this.provider = provider;
      FieldDelimiter = delimiter;
      TextQualifier = qualifier;
      CommentCharacter = comment;
    }

    //  Format provider

    public IFormatProvider FormatProvider
    {
      get
      {
        // A null provider is replaced by the current culture on first read, and that choice is
        // then kept.
        if (provider == null)
          provider = CultureInfo.CurrentCulture;
        return provider;
      }
      set
      {
        provider = value;
      }
    }
    /// <summary>
    /// Per-column format strings keyed by column name, used by PrepareTextRow with string.Format;
    /// an unknown name reads as null.
    /// </summary>
    public string this [string name]
    {
      get
      {
        return formats[name] as string;
      }
      set
      {
        formats[name] = value;
      }
    }

    //  Delimiter settings

    public int FieldDelimiter
    {
      get
      {
        return delimiter;
      }
      set
      {
        delimiter = (char)value;
      }
    }
    public int TextQualifier
    {
      get
      {
        return qualifier;
      }
      set
      {
        qualifier = (char)value;
      }
    }
    public int CommentCharacter
    {
      get
      {
        return comment;
      }
      set
      {
        comment = (char)value;
      }
    }
    public bool IgnoreOutOfRangeErrors
    {
      get
      {
        return ignoreErrors;
      }
      set
      {
        ignoreErrors = value;
      }
    }

    //  Clonable

    public object Clone ()
    {
      // The provider is cloned only when it implements ICloneable; the formats table always gets
      // its own shallow copy.
      TextTable tt = (TextTable)MemberwiseClone();
      ICloneable h = provider as ICloneable;
      if (h != null)
        tt.provider = (IFormatProvider)h.Clone();
      tt.formats = (Hashtable)formats.Clone();
      return tt;
    }

    //  Parse methods

    public string[] ParseLine (string line, Workspace workspace)
    {
      workspace.StartLine();

      string s = line.TrimStart();
      // Blank lines and lines whose very first character, before any trimming, is the comment
      // character give null, so callers skip them.
      if (s.Length == 0 || comment != 0x00 && line[0] == comment)
        return null;

      // In whitespace mode, leading whitespace is dropped so that it cannot start an empty field.
      if (delimiter == 0x00)
        line = s;

      // inside is true between an opening and a closing qualifier; delim is true just after a
      // quoted field closes, when only whitespace or one delimiter may follow.
      bool inside = false;
      bool delim = false;

      foreach (char c in line)
        if (inside)
          if (c != qualifier)
            workspace.Add (c);
          else
          {
            // A qualifier character always closes the quoted field, and its content is kept
            // untrimmed.
            workspace.PrepareField (false);
            delim = true;
            inside = false;
          }
        else
          {
            if (delim)
            {
              if (delimiter != 0x00 && c == delimiter)
              {
                delim = false;
                continue;
              }
              if (char.IsWhiteSpace (c))
                continue;
              // Any other character after a closing qualifier is an error in delimited mode; in
              // whitespace mode it starts the next field.
              if (delimiter != 0x00)
                throw workspace.ParsingError();
              delim = false;
            }

            if (qualifier != 0x00 && c == qualifier)
            {
              workspace.StartField();
              inside = true;
            }
            else if (delimiter == 0x00 && char.IsWhiteSpace (c))
            {
              if (!workspace.BufferIsEmpty)
                workspace.PrepareField (false);
            }
            else if (delimiter != 0x00 && c == delimiter)
              workspace.PrepareField (true);
            else
              workspace.Add (c);
          }

      if (inside) // unpaired qualifier
        throw workspace.ParsingError();

      // Trace with a comma delimiter: in "x" , y the quoted field yields x, the comma clears
      // delim, and this step trims " y" to y. Delimited mode also adds a trailing empty field, so
      // a, gives a and an empty string, unless the line ended right after a quoted field.
      if (!delim && (delimiter != 0x00 || !workspace.BufferIsEmpty))
        workspace.PrepareField (true);

      return workspace.GetFields();
    }
    public bool NeedQualifiers (string field)
    {
      if (qualifier == 0x00)
        return false;
      // An empty field needs qualifiers only in whitespace mode, where it would otherwise vanish
      // on reading.
      if (field.Length == 0)
        return delimiter == '\x00';

      char d = delimiter == 0x00 ? '\x09' : delimiter;

      foreach (char c in field)
        if (c == d || char.IsWhiteSpace (c))
          return true;

      return false;
    }
    public string ComposeLine (string[] fields, Workspace workspace)
    {
      workspace.StartLine();

      // Whitespace-separated tables are written with tabs between fields.
      char d = delimiter == 0x00 ? '\x09' : delimiter;

      foreach (string s in fields)
      { 
        if (!workspace.BufferIsEmpty)
          workspace.Add (d);
        if (NeedQualifiers (s))
        {
          workspace.Add (qualifier);
          workspace.Add (s);
          workspace.Add (qualifier);
        }
        else
          workspace.Add (s);
      }
      return workspace.GetBuffer();
    }

    //  DataTable build

    public int [] PrepareDataIndex (DataTable table, string[] names, bool ignoreCase)
    {
      // Maps each column to the position of its name in the header, or to -1. For example, header
      // x, y against columns y, z, x gives 1, -1, 0. If the header repeats a name, the later
      // position wins.
      int n = names.Length;
      Hashtable ht = new Hashtable (n);
      for (int i = 0; i < n; i ++)
        ht[ignoreCase ? names[i].ToLower() : names[i]] = i;

      DataColumnCollection dcc = table.Columns;
      n = dcc.Count;

      int[] index = new int [n];
      for (int i = 0; i < n; i ++)
      {
        string s = dcc[i].ColumnName;
        if (ignoreCase)
          s = s.ToLower();

        object o = ht[s];
        index[i] = o == null ? -1 : (int)o;
      }
      return index;
    }
    public DataRow PrepareDataRow (DataTable table, int[] index, string[] fields, Workspace workspace)
    {
      int ns = fields.Length;
      DataColumnCollection dcc = table.Columns;
      DataRow r = table.NewRow();
      int nc = dcc.Count;
      for (int i = 0; i < nc; i ++)
      {
        // A null index means fields match columns by position.
        int j = index == null ? i : index[i];
        if (j == -1)
          continue;
        // Too few fields raise an error unless IgnoreOutOfRangeErrors is set; the column then
        // keeps the value NewRow gave it, as it also does for an empty field.
        if (j >= ns)
        {
          if (!ignoreErrors)
            throw new IndexOutOfRangeException ("Not enough fields in the line " + workspace.LineNumber + " of text table");
        }
        else
          if (fields[j].Length != 0)
          r[i] = Convert.ChangeType (fields[j], dcc[i].DataType, provider);
      }
      return r;
    }

    //  Table view build

    public int[] PrepareTextIndex (DataTable table, string[] names, bool ignoreCase)
    {
      // The reverse of PrepareDataIndex: for each requested name, the position of the matching
      // column, or -1 when none matches.
      DataColumnCollection dcc = table.Columns;
      int n = dcc.Count;
      Hashtable ht = new Hashtable (n);
      for (int i = 0; i < n; i ++)
        ht[ignoreCase ? dcc[i].ColumnName.ToLower() : dcc[i].ColumnName] = i;

      n = names.Length;
      int[] index = new int [n];
      for (int i = 0; i < n; i ++)
      {
        string s = names[i];
        if (ignoreCase)
          s = s.ToLower();

        object o = ht[s];
        index[i] = o == null ? -1 : (int)o;
      }
      return index;
    }
    public string PrepareTextRow (DataRow row, int[] index, Workspace workspace)
    {
      DataColumnCollection dcc = row.Table.Columns;
      int n = dcc.Count;
      int ns = index == null ? n : index.Length;
      string[] ss = new string [ns];
      for (int i = 0; i < ns; i ++)
      {
        int j = index == null ? i : index[i];
        // Negative positions become empty fields, as do positions past the last column when errors
        // are ignored.
        if (j < 0)
          ss[i] = string.Empty;
        else if (j >= n)
        {
          if (ignoreErrors)
            ss[i] = string.Empty;
          else
            throw new IndexOutOfRangeException ("Not enough fields in a row of data table");
        }
        else
        {
          object v = row[j];
          string f = this[dcc[j].ColumnName];
          // DBNull becomes empty text. Otherwise the format string set through the indexer for
          // this column is used, and without one the value is converted through the provider.
          ss[i] = v is DBNull
            ? string.Empty
            : f == null
            ? (string)Convert.ChangeType (v, typeof (string), provider)
            : string.Format (provider, f, v);
        }
      }
      return ComposeLine (ss, workspace);
    }

    //  Load

    public void Load (DataTable table, string filename, bool ignoreCase)
    {
      using (StreamReader r = new StreamReader (filename))
        Load (table, r, ignoreCase);
    }
    public void Load (DataTable table, TextReader reader, bool ignoreCase)
    {
      Workspace workspace = new Workspace();
      // An input with no line that yields fields throws EndOfStreamException instead of loading an
      // empty table.
      string[] fields = ReadNextRow (reader, workspace);
      if (fields == null)
        throw new EndOfStreamException ("No text table found in the input stream");

      int[] index = PrepareDataIndex (table, fields, ignoreCase);

      // BeginLoadData suspends notifications, index maintenance and constraints while rows are
      // added; EndLoadData in finally restores them even when a row fails to convert.
      table.BeginLoadData();
      try
      {
        while ((fields = ReadNextRow (reader, workspace)) != null)
          table.Rows.Add (PrepareDataRow (table, index, fields, workspace));
      }
      finally
      {
        table.EndLoadData();
      }
    }
    public string[] ReadNextRow (TextReader reader, Workspace workspace)
    {
      string[] fields;
      do
      {
        string line = reader.ReadLine();
        if (line == null)
          return null;
        // ParseLine returns null for blank and comment lines, so the loop keeps reading until a
        // line yields fields or the reader is exhausted.
        fields = ParseLine (line, workspace);
      }
      while (fields == null);
      return fields;
    }

    //  Save

    public void Save (DataTable table, string filename)
    {
      using (StreamWriter w = new StreamWriter (filename))
        Save (table, w, null, false);
    }
    public void Save (DataTable table, string filename, string[] names, bool ignoreCase)
    {
      using (StreamWriter w = new StreamWriter (filename))
        Save (table, w, names, ignoreCase);
    }
    public void Save (DataTable table, TextWriter writer)
    {
      Save (table, writer, null, false);
    }
    public void Save (DataTable table, TextWriter writer, string[] names, bool ignoreCase)
    {
      Workspace workspace = new Workspace();
      int[] index;
      // Without names, every column is written in table order, and rows are read by position
      // through a null index.
      if (names == null)
      {
        index = null;
        DataColumnCollection dcc = table.Columns;
        int n = dcc.Count;
        names = new string [n];
        for (int i = 0; i < n; i ++)
          names[i] = dcc[i].ColumnName;
      }
      else
        index = PrepareTextIndex (table, names, ignoreCase);

      writer.WriteLine (ComposeLine (names, workspace));
      foreach (DataRow r in table.Rows)
        writer.WriteLine (PrepareTextRow (r, index, workspace));
    }

    //  Static methods

    public static DataColumn AddColumn (DataTable table, string name)
    {
      // String columns made this way reject DBNull and default to the empty string, so missing
      // fields load as empty text.
      DataColumn c = new DataColumn (name, typeof (string));
      c.AllowDBNull = false;
      c.DefaultValue = "";
      table.Columns.Add (c);
      return c;
    }
    public static DataColumn AddColumn (DataTable table, string name, Type type)
    {
      DataColumn c = new DataColumn (name, type);
      // This overload allows DBNull, so a missing or empty field leaves the cell null.
      c.AllowDBNull = true;
      table.Columns.Add (c);
      return c;
    }
    public static DataColumn AddColumn (DataTable table, string name, Type type, object defaultValue)
    {
      DataColumn c = new DataColumn (name, type);
      c.AllowDBNull = false;
      // The default is converted with the current culture, because no provider is passed here.
      c.DefaultValue = Convert.ChangeType (defaultValue, type);
      table.Columns.Add (c);
      return c;
    }
    public static IFormatProvider NumberFormat (string decimalSeparator)
    {
      // A new NumberFormatInfo is culture-independent; with no group separator and a custom
      // decimal separator, passing "," lets 3,5 parse as 3.5.
      NumberFormatInfo f = new NumberFormatInfo();
      f.NumberGroupSeparator = string.Empty;
      f.NumberDecimalSeparator = decimalSeparator;
      return f;
    }
  }
}
