/*
 * Builds the column listing for an XML-backed table. Exec returns early unless TableLookup.UD(B)
 * is true, records the catalog and schema names, and then picks a route from the
 * BackwardsCompatibilityMode attribute. ExecuteDirect copies the row-scan depth, turns the xpath
 * list into indexed repeatelement values, may replace a remote URI, and hands the request to
 * XmlRowsOperation. ExecuteLegacyColumns works out the repeat element, excluded paths, parent
 * table path and discovery URI from stored table info for the table name or its dotted parts, then
 * hands the request to XmlTableOperation. Both operations get this object as their callback, so
 * FireItem stamps their items with the names captured in Exec.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;
using RSSBus;
using IO = System.IO;
using Global = EvdeFen.Sql.Global;

namespace SharePointConnector {
  /// <summary>
  /// catalogName and schemaName are assigned in Exec before either operation is called, so FireItem
  /// can read them for every item that arrives.
  /// </summary>
  class XmlColumnsOperation : DataModelNames , RSSBus.RSBOperation ,
    RSSBus.RSBCallback {internal string
              catalogName;internal string schemaName;
    public string Info() { string
      info= "";
    return info;
  }
  public void Exec( RSSBus.RSBContext context) { 
    h(context);
    // When UD reports false the method returns before the names are read or any operation runs, so
    // nothing is emitted.
    bool ready = TableLookup.UD(
      B);
    if (! ready)return;catalogName = crf.GetCatalogName();schemaName = crf.GetSchemaName();bool compatibilityOff = ! StringUtil.ToBool(
      cre.GetAttr("BackwardsCompatibilityMode"), false);
    // compatibilityOff is the negation of BackwardsCompatibilityMode parsed with a false default,
    // so a value that parses true selects ExecuteDirect, and a missing or false value selects
    // ExecuteLegacyColumns.
    if (!compatibilityOff) {ExecuteDirect(context);}else { 
    ExecuteLegacyColumns(context);}
  }
  public void ExecuteDirect( RSSBus.RSBContext context) { 
    // A rowscandepth already on the request wins; the connection's value is copied only when the
    // request has none and the connection's value is non-empty.
    if (StringUtil.IsNullOrEmpty(
      cre.GetAttr("rowscandepth"))&& ! StringUtil.IsNullOrEmpty(
      crf.GetConnectionProperty("rowscandepth"))) 
      cre.SetAttr("rowscandepth",
      crf.GetConnectionProperty("rowscandepth"));
    cre.SetAttr("getallrepeatelementtags",
      "TRUE");
    // Each ';'-separated xpath becomes its own indexed repeatelement, so "/a/b;/c/d" gives index 0
    // = "/a/b" and index 1 = "/c/d".
    if (!
      StringUtil.IsNullOrEmpty(cre.GetAttr("xpath"))) {int index=0;
      string [] paths= StringUtil.wU(cre.GetAttr("xpath"),
        true,";");
        int i=0,count=paths.Length;
      while (i < count) { 
          string path=
            paths[i];
          cre.SetAttr("repeatelement",path,index);
        index++;i++;
      }
      
    }
    

    // Only a remote uri is resolved, using the "XML,TXT" list and the tablename input; an empty
    // result leaves the request's uri in place.
    if (PathResolver.IsRemoteUri(
      cre.GetAttr("uri"))){ string uri = PathResolver.ResolveTableUri(B,cre,
        "XML,TXT",B.GetInput("tablename")); if (! StringUtil.IsNullOrEmpty(
        uri))cre.SetAttr("URI",uri);}
    B.Call(new
      XmlRowsOperation(),cre,this);
  }
  /// <summary>
  /// isDocument compares DataModel, defaulting to DataModelNames.crb, against DataModelNames.X
  /// without regard to case; tableName becomes "" when the attribute is missing.
  /// </summary>
  public void ExecuteLegacyColumns( RSSBus.RSBContext context) { string discoveryUri
      = cre.GetAttr("metadatadiscoveryuri");bool isDocument= StringUtil.IfEmpty(
      crf.GetConnectionProperty("DataModel"), DataModelNames.crb).ToUpperInvariant().Equals(DataModelNames.X); string tableName = StringUtil.IfEmpty(
      cre.GetAttr("tablename"),"");string xpath = null;
    // The XMLTABLE format requires an XPath and throws without one; any failure in the table
    // lookup is ignored, so DataModelNames.F may receive a null tableInfo.
    if
      (StringUtil.IfEmpty(cre.GetAttr("XMLFormat"),"XML").ToUpper().Equals(
      "XMLTABLE")) { if (StringUtil.IsNullOrEmpty(
        cre.GetAttr("XPath")))throw new
        RSSBus.RSBException("XMLSysTableColumns","An XPath value must be specified when using the "+
        cre.GetAttr("XMLFormat").ToUpper()+" XMLFormat.");EvdeFen.Sql.TableInfo
        tableInfo = null;try { 
      tableInfo = TableLookup.F(context,tableName,false);
      }catch(Exception){;}
      
      DataModelNames.F(cre,tableInfo);
      cre.SetAttr("xmlformat","XMLTABLE");
      B.Call(new XmlTableOperation(),
        cre,this);
    }else { 
      if (isDocument) { string excludePaths = null;String parentTablePath =
          null;String parentName = "";String
        lastName = "";
        String childName= "";String
        middleName= "";
        if (isDocument) { 
          // The name is split only when a dot sits past position 0; middleName is taken only when
          // there are two or more dots (firstDot < lastDot), otherwise all parts stay "".
          int lastDot= tableName.LastIndexOf('.');
          if (lastDot > 0) { 
            lastName= StringSlicer.P(tableName,lastDot
              +1);
            int firstDot= tableName.IndexOf('.');
            parentName= StringSlicer.F(tableName, 0, firstDot);
            childName= StringSlicer.P(tableName,firstDot +
              1);
            if (firstDot < lastDot) { 
              middleName= StringSlicer.F(tableName,firstDot +
                1,lastDot);
            }
          }
          
        }
        

        // found turns true only if every step of the lookup below finishes; an exception is
        // swallowed, and values assigned before it are kept.
        bool found = false;
        try
        { 
          EvdeFen.Sql.TableInfo info = TableLookup.F(context,
            !StringUtil.IsNullOrEmpty(lastName)?lastName:tableName,false);
          discoveryUri= 
            info.GetExtraInfo("metadatadiscoveryuri");
          xpath =
            info.GetExtraInfo("xpath");
          excludePaths =
            info.GetExtraInfo("excludepaths");
          parentTablePath =
            info.GetExtraInfo("parenttablepath");
          cre.SetAttr("repeatelement",
            xpath);
          // Each entry of excludepaths, split on DataModelNames.cra, is stored as an indexed
          // excludecolumnpaths value in order.
          if (! StringUtil.IsNullOrEmpty(excludePaths)) { 
            string [] excluded = StringUtil.Split(excludePaths, DataModelNames.cra);
            int i= 0, count =excluded.Length;
            while (i < count) { 
                string excludedPath =
                  excluded[i];
                cre.SetAttr("excludecolumnpaths",excludedPath,i);
              i++;
            }
            
          }
          
          cre.SetAttr("parenttablepath",parentTablePath);
          found = true;
        }
        catch (Exception)
        { 
        }
        
        // The parent fallback runs only for dotted names whose own table info gave no xpath. The
        // parent's xpath is tried first, then the request's, and an error is raised if both are
        // empty.
        if (StringUtil.IsNullOrEmpty(xpath) && ! StringUtil.IsNullOrEmpty(parentName))
        { 
          try
          { 
            EvdeFen.Sql.TableInfo
              parentInfo = TableLookup.F(context, parentName, false);
            // A successful parent lookup replaces discoveryUri with the parent's value, even when
            // that value is empty.
            discoveryUri = 
              parentInfo.GetExtraInfo("metadatadiscoveryuri");
            xpath =
              parentInfo.GetExtraInfo("xpath");
          }
          catch (Exception)
          { }
            
          if (StringUtil.IsNullOrEmpty(xpath))
          { 
            xpath = cre.GetAttr("xpath");
          }
          
          if (StringUtil.IsNullOrEmpty(xpath))
          { 
            throw new RSSBus.RSBException("XMLGet",
              "Vertically flattening tables defined in RSD files is not permitted.  A XMLPath must be specified to vertically flatten this table."
              );
          }
          
          string path = DataModelNames.q(cre,xpath,parentName,childName,
            StringUtil.IfEmpty(crf.GetConnectionProperty(
            "DataModel"),DataModelNames.crb));
          // middleName is appended after the path from q, so "a.b.c" stores path + ".b".
          cre.SetAttr("parenttablepath",
            StringUtil.IsNullOrEmpty(middleName)?path:path+"."+middleName);
        }else { 
          // Without a parent fallback, a failed lookup ends the method with no operation called
          // and no columns emitted.
          if (! found) { 
            return;
          }
          
        }
        
      }else { 
        // Non-document names are split only at the first dot, and the parent part, or the whole
        // name, is looked up; the path returned by q is not used here.
        string parentName = "";
        string childName = "";
        int dot = tableName.IndexOf('.');
        if (dot > 0) {
          parentName = StringSlicer.F(tableName, 0, dot);
          childName = StringSlicer.P(tableName, dot + 1);
        }
        
        try
        { 
          EvdeFen.Sql.TableInfo
            info = TableLookup.F(context,
            !StringUtil.IsNullOrEmpty(parentName)?parentName:tableName, false);
          discoveryUri = 
            info.GetExtraInfo("metadatadiscoveryuri");
          xpath = 
            info.GetExtraInfo("xpath");
        }
        catch (Exception)
        { }
        
        if (StringUtil.IsNullOrEmpty(xpath))
        {
          xpath = cre.GetAttr("xpath");
        }
        
        DataModelNames.q(cre,xpath,parentName,childName,
          StringUtil.IfEmpty(crf.GetConnectionProperty(
          "DataModel"),DataModelNames.crb));
      }
      
      // When the steps above leave no repeatelement value on the request, it is rejected rather
      // than sent with no table to read.
      if (cre.GetAttrCount(
        "repeatelement")==0) { 
        throw new RSSBus.RSBException("XMLGet",
          "Unable to identify table.  Ensure that the table name and XPath are set correctly."
          );
      }
      
      // Without a discovery URI, the URIs are validated first, and the first "uri" value the
      // validation leaves on the request is the discovery URI (as in the JSON columns).
      if
        (StringUtil.IsNullOrEmpty(discoveryUri)) { 
        PathResolver.
          ValidateUris(B,cre,R,G);
        discoveryUri= cre.GetAttr(
          "uri",0);
      }
      
      // The uri is replaced by the discovery URI just before the call, so XmlTableOperation reads
      // only that one location.
      cre.SetAttr("uri",discoveryUri);
      cre.SetAttr(
        "getallrepeatelementtags","TRUE");
      B.Call(new
        XmlTableOperation(),cre,this);
    }
    
  }
  /// <summary>
  /// Each item gets BaseCatalogName and BaseSchemaName set before it is pushed.
  /// </summary>
  public void FireItem( RSSBus.RSBItem item ) { 
    B.SetOutput("BaseCatalogName",catalogName);
    B.SetOutput("BaseSchemaName",schemaName);
    B.PushItem();
  }
    }
}
