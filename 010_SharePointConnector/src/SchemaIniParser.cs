/*
 * Locates the schema.ini that belongs to a queried text file or folder, records in a shared
 * session cache whether it exists, and reads its settings and column definitions. The constructor
 * only works out schemaPath from the uri, location and storage kind. EnsureSchemaFile must run
 * next, because it creates the cache entry (for remote paths, after downloading a temporary copy)
 * that LoadSchema then fills with the parsed file. LoadSchema reads the file-wide [schema.ini]
 * section, lays the section chosen for the table over it, and turns each Col entry into a column
 * item through ParseColumnDefinition. The getters report what LoadSchema set, or the defaults if
 * it has not run.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
  internal class SchemaIniParser
  {
    /// <summary>
    /// Cache record stored under "SCHEMA:" plus the schema path. Status 1 means the file was found
    /// and 2 that it was not; any other status makes EnsureSchemaFile probe again. Schema starts
    /// null and is filled by LoadSchema, and TempFile holds the downloaded copy for remote paths.
    /// </summary>
    public sealed class SchemaCacheEntry : IDirectoryStore
    {
      public readonly int Status = 0;
      public ConfigFile Schema;
      public PathSeparators TempFile;
      public SchemaCacheEntry(int status)
      {
        Status = status;
      }
      public SchemaCacheEntry(int status, ConfigFile schema, PathSeparators tempFile)
      {
        Status = status;
        Schema = schema;
        this.TempFile = tempFile;
      }
      public void Close()
      {
      }
    }
    /// <summary>
    /// Parsers that share a SessionStore reuse the probe result and the parsed file for the same
    /// schema path.
    /// </summary>
    private readonly SessionStore cache;
    /// <summary>
    /// Chooses the section to read; when no table is given it is taken from the uri.
    /// </summary>
    private string tableName = null;
    private ConfigFile schemaFile = null;
    /// <summary>
    /// Stays null when no section matches, and LoadSchema then returns false.
    /// </summary>
    private string sectionName = null;
    /// <summary>
    /// LoadSchema adds one item here for each Col entry, in the order the section lists them.
    /// </summary>
    private readonly StringList<RSBItem> columns = null;
    private readonly string extensions = null;
    private readonly ConnectionInfo connection;
    //whether or not we need to query the schema to aggregate file details
    private readonly bool aggregate;
    /// <summary>
    /// These defaults apply when neither the [schema.ini] section nor the table section sets a
    /// value; maxScanRows stays -1 when MaxScanRows is absent.
    /// </summary>
    private bool colNameHeader = false;
    private string format = "delimited(,)";
    private int maxScanRows = -1;
    private string charset = "UTF-8";
    private string separator = ",";
    private bool fixedWidth = false;
    private string schemaPath = "";
    /// <summary>
    /// The has* flags record only whether a key was present with a non-empty value, while
    /// colNameHeader, format and charset carry the value or its default.
    /// </summary>
    private bool hasColNameHeader = false;
    private bool hasFormat = false, hasCharset = false;
    /// <summary>
    /// True for every storage kind except Local among those that get a schema path. It makes
    /// EnsureSchemaFile and LoadSchema download the file instead of reading it at a local path.
    /// </summary>
    private bool isRemote = false;
    /// <summary>
    /// The temporary copy made by a remote EnsureSchemaFile; it is kept in the cache entry for
    /// LoadSchema.
    /// </summary>
    private PathSeparators schemaTempFile = null;

    //This object manages schema.ini parsing and
    //maintenance in a way analogous to structured connections.
    //Get the applicable schema.ini file via the specified URI.
    public SchemaIniParser(String uri, String location, String table, SessionStore sessionCache, ConnectionInfo connectionInfo, bool aggregateFiles, String fileExtensions)
    {
      connection = connectionInfo;
      //whether or not we might be aggregating (interested in several files with the same filter)
      aggregate = aggregateFiles;
      // A missing or empty list falls back to CSV,TXT,TAB, which MatchesExtension uses when
      // scanning sections for a folder query.
      extensions = StringUtil.IfEmpty(fileExtensions, "CSV,TXT,TAB");

      //There is one schema.ini file per directory being queried.
      bool noTable = (table == null);
      if (noTable)
      {
        try
        {
          // Without a table, the name comes from StringUtil.g on the uri. On IOException the uri
          // is sliced at its last '/' if it has one, otherwise at its last '\\'.
          tableName = StringUtil.g(uri);
        }
        catch (System.IO.IOException)
        {
          tableName = StringSlicer.P(uri, uri.Contains("/") ? uri.LastIndexOf("/") : uri.LastIndexOf("\\"));
        }
      }
      else
      {
        tableName = table;
      }
      columns = new StringList<RSBItem>();
      this.cache = sessionCache;

      // The storage kind is detected from location when one is given, else from uri. HTTP, HTTPS
      // and WebService sources skip the block below and leave schemaPath empty, so
      // EnsureSchemaFile returns false and no schema applies.
      EntryKind kind = (ConnectionStringParser.DetectStorageType(StringUtil.IfEmpty(location, uri), null));
      if (kind != EntryKind.Http && kind != EntryKind.Https && kind != EntryKind.WebService)
      {
        isRemote = (kind != EntryKind.Local);
        bool hasLocation = !StringUtil.IsNullOrEmpty(location);
        if (hasLocation)
        {
          // When StringUtil.J yields text for location, location itself is taken as the schema
          // path; otherwise schema.ini is added to it.
          if (!StringUtil.IsNullOrEmpty(StringUtil.J(location)))
          {
            schemaPath = location;
          }
          else if(isRemote)
          {
            // Remote paths are joined by hand: a location 'reports' becomes 'reports/schema.ini',
            // while 'reports/' only gains 'schema.ini'.
            schemaPath = location + (location.EndsWith("/")? "schema.ini" : "/schema.ini");
          } else
          {
            schemaPath = StringUtil.e(location, "schema.ini");
          }
        }
        else
        {
          if (isRemote)
          {
            if (uri.EndsWith("/"))
            {
              //Therefore, there is no file involved, this is the folder. 
              schemaPath = uri + "schema.ini";
            }    
            //we need to snag the directory part of the string, until the first encounter of an *
            else
            {
              // Only the text after the server root passes through StringUtil.Yh and
              // StringUtil.wI, so the root keeps its written form. The result is forced to end in
              // '/' before schema.ini is added.
              String root = PathResolver.GetServerRoot(uri);
              String remainder = StringSlicer.P(uri, root.Length);
              String folder = StringUtil.IfEmpty(StringUtil.Yh(remainder), "");
              String directory = root + StringUtil.wI(folder, PathSeparators.J(), "/");
              if (!directory.EndsWith("/"))
              {
                directory += "/";
              }
              schemaPath = directory + "schema.ini";
            }
           
          }
          else
          {
            String folderPath = StringUtil.Yw(uri)? uri : StringUtil.Yh(uri);
            schemaPath = StringUtil.e(folderPath, "schema.ini");
          }
        }
      }
    }
    //for given string like COLnn, where nn is our column number
    //build a column item filled with attributes parsed from the definition
    public static RSBItem ParseColumnDefinition(ConnectionInfo connectionInfo, String key, String definition)
    {
      // The key must start with col in any letter case. The digits after those three characters
      // are a 1-based index, stored as a zero-based Ordinal, so Col3 gives 2.
      if (key.ToLower().StartsWith("col") == false)
      {
        throw new RSBException("300", "Cannot parse attribute.");
      }
      int idx = -1;
      try
      {
        idx = int.Parse(StringSlicer.P(key, 3));
        --idx;
      }
      catch (Exception)
      {
      }
      // idx stays -1 both when the suffix is not an integer and for Col0, and both cases raise
      // this error; ColNameHeader would fail here too.
      if (idx == -1)
      {
        throw new RSBException("300", "Column index should start from 1 and be a valid integer.");
      }
      //Go through using a state machine to process the definition.
      //The definition is the Format setting for a column in the schema.ini file.
      //currently we only care about setting the datatype and colName fields in our ColumnMetaData object
      //however, there would be nothing stopping us from doing so for more fields.
      PathBuilder columnName = new PathBuilder();
      PathBuilder dataType = new PathBuilder();
      // After two separators have passed, state alternates at each further space between 0 (text
      // goes to name) and 1 (text goes to value).
      int state = 0;
      PathBuilder name = new PathBuilder();
      //value
      PathBuilder value = new PathBuilder();
      HeaderMap attributes = new HeaderMap();
      //Number of spaces a value has had
      int spaces = 0;
      // A double quote at the start of the name sets quoted, which lets spaces inside the name be
      // kept; closed marks that the closing quote has been seen.
      bool quoted = false;
      bool escaped = false;
      bool closed = false;

      // The trailing space makes the last space case run, which stores the final name/value pair;
      // without it a closing 'Width 10' would be lost.
      if (!(definition.EndsWith(" ")))
      {
        definition += " ";
      }

      // Trace for Price Currency Width 10: Price goes to columnName and the first space makes
      // spaces 1. Currency goes to dataType and the next space makes spaces 2. Width goes to name,
      // and the next space flips state to 1. 10 goes to value, and the added trailing space flips
      // state back and stores width=10.
      foreach (char ch in definition.ToCharArray())
      {
        switch (ch)
        {
          case ' ':
            // From the third word on, every space flips state. A space that ends a value stores
            // the pair under its lower-cased name and resets both builders.
            if (spaces >= 2)
            {
              state = (state == 0 ? 1 : 0);

              //parameter has a name and required value?
              if (name.b() != 0 && value.b() != 0)
              {
                attributes.D(name.ToString().ToLower(), value.ToString());

                name.D(0);
                value.D(0);
              }
            }
            // Inside a quoted name a space is added to the name instead of being counted. The
            // closing quote already counts as the separator, so the space right after it is
            // swallowed: "Unit Price" Currency gives the name Unit Price and the type Currency.
            if (!(quoted && (spaces == 0 || closed)))
            {
              ++spaces;
            }
            else
            {
              closed = false;
              if (spaces == 0)
              {
                AppendChar(columnName, dataType, name, value, spaces, closed, ch, state);
              }
            }
            break;
          // Backslashes never reach any builder. A backslash only makes the next double quote
          // literal, so a name may begin with a quote character.
          case '\\':
            if (!escaped)
            {
              escaped = true;
            }
            break;
          // A double quote opens quoting only as the first character of the name, and a second one
          // while quoted closes it and moves on to the type; anywhere else it is kept as text.
          case '"':
            if (!escaped && spaces == 0 && (columnName.b() == 0))
            {
              quoted = true;
            }
            else if (quoted && spaces == 0)
            {
              closed = true;
              ++spaces;
            }
            else
            {
              AppendChar(columnName, dataType, name, value, spaces, closed, ch, state);
            }
            break;
          // Any other character clears escaped. Directly after a closing quote it makes AppendChar
          // throw, as in "A"x.
          default:
            escaped = false;
            AppendChar(columnName, dataType, name, value, spaces, closed, ch, state);
            break;
        }
      }

      // Char is used when no type word was given, and Currency in any letter case is stored as
      // decimal, so DataTypeName never reads currency.
      if (dataType.b() == 0)
      {
        dataType.mA("Char");
      }
      if (dataType.ToString().ToLower().Equals("currency"))
      {
        dataType = new PathBuilder("decimal");
      }

      RSBItem column = ItemFactory.q();
      // Ordinal is zero-based, and every parsed column is marked as not a key.
      column.SetAttr("Ordinal", "" + idx);
      column.SetAttr("ColumnName", columnName.ToString());
      column.SetAttr("IsKey", "false");
      column.SetAttr("DataTypeName", dataType.ToString());
      column.SetAttr("Description", "generated column.");

      // The code DataTypeMapper.X returns for the type name decides which attribute receives the
      // width; the width is handled only when a width attribute was given.
      int typeCode = DataTypeMapper.X(dataType.ToString());
      if (attributes.ContainsKey("width"))
      {
        // The width must parse as an integer; anything else ends in RSBException 300.
        String width = attributes.w("width").ToString();
        try
        {
          if (int.Parse(width) < 0)
          {
            throw new RSBException("300", "Invalid numeric value specified for variable: [width]. Value must be 0 or higher.");
          }
        }
        catch (Exception)
        {
          throw new RSBException("300", "Invalid numeric value specified for variable: [width].");
        }
        // The descriptor is asked about the type code with -1 for the other three arguments. Its
        // result supplies only Scale below, and any failure is rethrown as an RSBException.
        IDataTypeDescriptor descriptor = new DataTypeDescriptor(connectionInfo);
        EvdeFen.Sql.ResultDataType resultType;
        try
        {
          resultType = descriptor.v(typeCode, -1, -1, -1);
        }
        catch (Exception ex)
        {
          throw new RSBException("DataTypeDescriptor", StringUtil.Td(ex), ex);
        }
        // Codes 11, 10, 2, 12, 15, 8 and 7 receive the width as NumericPrecision, and 7 also gets
        // the descriptor's Scale. Every other code receives it as ColumnSize, with Scale added for
        // 17 and 6.
        if (typeCode == 11)
        {
          column.SetAttr("NumericPrecision", width);
        }
        else if (typeCode == 10)
        {
          column.SetAttr("NumericPrecision", width);
        }
        else if (typeCode == 2)
        {
          column.SetAttr("NumericPrecision", width);
        }
        else if (typeCode == 12)
        {
          column.SetAttr("NumericPrecision", width);
        }
        else if (typeCode == 15)
        {
          column.SetAttr("NumericPrecision", width);
        }
        else if (typeCode == 8)
        {
          column.SetAttr("NumericPrecision", width);
        }
        else if (typeCode == 7)
        {
          column.SetAttr("NumericPrecision", width);
          column.SetAttr("NumericScale", "" + resultType.Scale);
        }
        else
        {
          column.SetAttr("ColumnSize", width);
          if (typeCode == 17 || typeCode == 6)
          {
            column.SetAttr("NumericScale", "" + resultType.Scale);
          }
        }
      }
      return column;
    }

    //"next" character ch = a character in the value of the variable 
    //receiving string (such as name or value, as determined by the current state)
    //The state of our machine
    //The current number of spaces used so far,
    //If escaped, a closing quote was already found and no further character is allowed
    private static void AppendChar(PathBuilder columnName, PathBuilder dataType, PathBuilder name, PathBuilder value, int spaces, bool escaped, char ch, int state)
    {
      // escaped here receives the caller's closed flag, so any character that arrives right after
      // a closing quote is rejected.
      if (escaped)
      {
        throw new RSBException("300", "Expected end of string, found: [" + ch + "].");
      }

      // spaces picks the target: 0 the column name, 1 the data type, and 2 or more the attribute
      // name or value, as chosen by state.
      switch (spaces)
      {
        case 0:
          columnName.mA(ch);
          break;
        case 1:
          dataType.mA(ch);
          break;
        default:
          if (state == 0)
          {
            name.mA(ch);
          }
          else
          {
            value.mA(ch);
          }
          break;
      }
    }

    //Locate the schema file and cache whether it exists.
    //False indicates we should infer all our values as if there was no Schema.
    public bool EnsureSchemaFile(RSBContext context, RSBItem input)
    {
      // An empty schemaPath, as left for HTTP, HTTPS and WebService sources, means there is no
      // schema.
      if (StringUtil.IsNullOrEmpty(schemaPath))
      {
        return false;
      }
      // The key depends only on the path, so an earlier result is reused: status 1 returns true
      // and status 2 returns false without touching storage.
      string key = "SCHEMA:" + schemaPath;
      SchemaCacheEntry entry = (SchemaCacheEntry) cache.jp(key);
      if (entry != null)
      {
        if (entry.Status == 1)
        {
          return true;
        }
        else if (entry.Status == 2)
        {
          return false;
        }
      }
      bool found;
      if (isRemote)
      {
        // The remote file is fetched with a copy of the input item whose URI is replaced by
        // schemaPath, so the other connection settings carry over. The download goes to a
        // temporary .ini.tmp file that is kept in the cache entry.
        RSBItem item = context.CreateItem();
        StringUtil.wK(input, item, false);
        item.SetAttr("URI", schemaPath);
        ConnectionSettings settings = new ConnectionSettings(context, item);
        IFileStore store = null;
        try
        {
          schemaTempFile = PathSeparators.M("schema", ".ini.tmp");
          settings.SetBuffer(new TempFileWriter(new CaseContext(schemaTempFile)));
          store = StorageFactory.GetInstance().Create(settings);
          store.Download(new RemoteFileInfo(settings.GetStorageType(), settings.GetRemotePath()));
          cache.Af(key, new SchemaCacheEntry(1, null, schemaTempFile));
          found = true;
        }
        catch (System.Exception)
        {
          // Any failure, including a missing file, is cached as status 2, so later calls do not
          // retry the download.
          schemaTempFile.r();
          cache.Af(key, new SchemaCacheEntry(2));
          found = false;
        }
        finally
        {
          // The store is closed whether or not the download succeeded.
          if (store != null)
          {
            store.Close();
          }
        }
      }
      else
      {
        // Local paths are only checked through StringUtil.z here; LoadSchema reads the file later.
        bool exists = StringUtil.z(schemaPath);
        cache.Af(key, new SchemaCacheEntry(exists? 1 : 2));
        found = exists;
      }
      return found;
    }

    public bool LoadSchema()
    {
      // This call needs the entry EnsureSchemaFile made; without one, schemaFile stays null and
      // the call throws. The parsed file is kept on the entry, so later calls for the same path
      // reuse it.
      string key = "SCHEMA:" + schemaPath;
      SchemaCacheEntry entry = (SchemaCacheEntry) cache.jp(key);
      if (entry != null)
      {
        if (entry.Schema == null)
        {
          if (isRemote)
          {
            try
            {
              // A remote entry is parsed from its temporary copy through FileBodyStream; a
              // FileNotFoundException becomes the RSBException for a path that does not exist.
              entry.Schema = ConfigFile.J(new FileBodyStream(entry.TempFile));
              entry.TempFile.r();
            }
            catch (System.IO.FileNotFoundException)
            {
              throw new RSBException("SchemaIni", StringUtil.Format("Cannot load schema file, the path: [{0}] does not exists.",new String[] {schemaPath}));
            }
          }
          else
          {
            entry.Schema = ConfigFile.c(schemaPath);
          }
        }
        schemaFile = entry.Schema;
      }

      if (schemaFile == null)
      {
        throw new RSBException("SchemaIni", StringUtil.Format("Cannot load schema file, the path: [{0}] does not exists.",new String[] {schemaPath}));
      }

      // The [schema.ini] section applies to every table and is read first, so the table section
      // below can override each of its values.
      if (schemaFile.y("schema.ini"))
      {
        hasColNameHeader = !StringUtil.IsNullOrEmpty(schemaFile.a("schema.ini", "ColNameHeader"));
        hasCharset = !String.IsNullOrEmpty(schemaFile.a("schema.ini", "CharacterSet"));
        hasFormat = !String.IsNullOrEmpty(schemaFile.a("schema.ini", "Format"));
        colNameHeader = StringUtil.ToBool(schemaFile.a("schema.ini", "ColNameHeader"), colNameHeader);
        format = StringUtil.IfEmpty(schemaFile.a("schema.ini", "Format"), format);
        maxScanRows = StringUtil.ParseInt(schemaFile.a("schema.ini", "MaxScanRows"), maxScanRows);
        charset = StringUtil.IfEmpty(schemaFile.a("schema.ini", "CharacterSet"), charset);
      }

      if (aggregate)
      {
        //omit filter and aggregate all except their individual format definition.
        sectionName = "AggregatedFiles";
      }
      else if (StringUtil.J(tableName).Equals(""))
      {
        //We have a folder path. Use the first listed file with a matching extension that matches the table.
        ArnPairList<String> sections = schemaFile.xj();
        // Sections are first filtered by extension. The first one whose StringUtil.Yx form equals
        // tableName, ignoring case, is taken; an IOException on one candidate just skips it, and
        // if none matches sectionName stays null.
        StringList<String> candidates = new StringList<String>();
        foreach (String section in sections)
        {
          if (!(StringUtil.IsNullOrEmpty(section)) && (MatchesExtension(section, extensions)))
          {
            candidates.Add(section);
          }
        }
        using (ItemEnumerator<String> enumerator = candidates.c())
        {
          while (enumerator.MoveNext())
          {
            String candidate = enumerator.Current;
            try
            {
              String fileName = StringUtil.Yx(candidate);
              if (StringUtil.EqualsIgnoreCase(tableName, fileName))
              {
                sectionName = candidate;
                break;
              }
            }
            catch (System.IO.IOException)
            {
            }
          }
        }
      }
      else
      {
        sectionName = tableName;
      }

      // A false result still leaves the file-wide values read above in the fields.
      bool found = sectionName != null && schemaFile.y(sectionName);

      if (found)
      {
        // Presence flags are OR-ed with the file-wide ones, and each value falls back to the
        // file-wide value or the default. A file-wide Format=TabDelimited with no Format in this
        // section still gives a tab separator.
        hasColNameHeader = !StringUtil.IsNullOrEmpty(schemaFile.a(sectionName, "ColNameHeader")) || hasColNameHeader;
        hasCharset = !StringUtil.IsNullOrEmpty(schemaFile.a(sectionName, "CharacterSet")) || hasCharset;
        hasFormat = !StringUtil.IsNullOrEmpty(schemaFile.a(sectionName, "Format")) || hasFormat;
        colNameHeader = StringUtil.ToBool(schemaFile.a(sectionName, "ColNameHeader"), colNameHeader);
        format = StringUtil.IfEmpty(schemaFile.a(sectionName, "Format"), format);
        maxScanRows = StringUtil.ParseInt(schemaFile.a(sectionName, "MaxScanRows"), maxScanRows);
        charset = StringUtil.IfEmpty(schemaFile.a(sectionName, "CharacterSet"), charset);
        charset = CharsetNames.P(charset);
        string lowerFormat = format.ToLower();
        if (lowerFormat.Equals("csvdelimited"))
        {
          separator = ",";
        }
        else if (lowerFormat.Equals("tabdelimited"))
        {
          separator = "\t";
        }
        else if (lowerFormat.Equals("fixedlength"))
        {
          fixedWidth = true;
        }
        else if (lowerFormat.StartsWith("delimited"))
        {
          // Delimited needs an opening parenthesis before the last closing one. The delimiter is
          // everything between the first '(' and the last ')', so Delimited(;) gives ';' and
          // Delimited()) gives ')'. Delimited() and unknown formats throw.
          if (!(format.Contains("(") && format.Contains(")") && format.IndexOf("(") <= format.LastIndexOf(")")))
          {
            throw new RSBException("SchemaIni", StringUtil.Format("Invalid {0} specified in: [{1}] at section [{2}]", new string[] { "format", this.schemaPath, this.sectionName}));
          }

          String delimiter = StringSlicer.Substring(format, format.IndexOf("(") + 1, format.LastIndexOf(")"));
          if (delimiter.Length < 1)
          {
            throw new RSBException("SchemaIni", StringUtil.Format("Invalid {0} specified in: [{1}] at section [{2}]", new string[] { "format", this.schemaPath, this.sectionName}));
          }

          separator = delimiter;
        }
        else
        {
          throw new RSBException("SchemaIni", StringUtil.Format("Invalid {0} specified in: [{1}] at section [{2}]", new string[] { "format", this.schemaPath, this.sectionName}));
        }

        //Iterate the Col values -> class name, other information and populate our column info.
        foreach (String entryKey in schemaFile.w(sectionName, "Col*"))
        {
          // ColNameHeader also starts with Col and would fail the index parse in
          // ParseColumnDefinition, so it is skipped here.
          if (!(entryKey.ToLower().Equals("ColNameHeader".ToLower())))
          {
            columns.Add(ParseColumnDefinition(connection, entryKey, schemaFile.a(sectionName, entryKey)));
          }
        }
      }
      return found;
    }

    public bool IsHeaderPresent()
    {
      // True when ColNameHeader had a non-empty value in the file-wide section or the table
      // section; GetColNameHeader gives the value itself.
      return hasColNameHeader;
    }

    public bool IsCharsetPresent()
    {
      return hasCharset;
    }

    public bool GetColNameHeader()
    {
      return colNameHeader;
    }

    public int GetMaxScanRows()
    {
      // -1 when MaxScanRows was never set or LoadSchema has not run.
      return maxScanRows;
    }

    public string GetCharset()
    {
      return charset;
    }

    public string GetSeparator()
    {
      // ',' unless a matched section gave CSVDelimited, TabDelimited or Delimited(x).
      return separator;
    }

    public StringList<RSBItem> GetColumns()
    {
      return columns;
    }

    public bool IsFixedWidth()
    {
      // True only for FixedLength; in that case the separator is left as it was.
      return fixedWidth;
    }

    private static bool MatchesExtension(String fileName, String fileExtensions)
    {
      if (fileExtensions == null)
      {
        return false;
      }

      String[] patterns = StringUtil.wU(fileExtensions, true, ",");

      foreach (String pattern in patterns)
      {
        // NOEXT returns at once, and it matches only names that contain no dot.
        if (StringUtil.EqualsIgnoreCase(pattern, "NOEXT"))
        {
          return (fileName.IndexOf('.') == -1);
        }
        else if (StringUtil.SY(pattern, fileName))
        {
          return true;
        }
        // Each pattern is tried as written, then again as a wildcard: CSV becomes *.CSV, .csv
        // becomes *.csv, and a pattern already starting with * is left unchanged.
        String wildcard = pattern;
        if (wildcard != null && wildcard.Length > 0)
        {
          char first = wildcard[0];
          if (first == '.')
          {
            wildcard = "*" + wildcard;
          }
          else if (first != '*')
          {
            wildcard = "*." + wildcard;
          }
        }
        if (StringUtil.SY(wildcard, fileName))
        {
          return true;
        }
      }
      return false;
    }
  }
}
