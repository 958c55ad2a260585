/*
 * Rewrites HTTP request attributes on an RSBItem from a parsed SQL SELECT, and edits a JSON
 * request body held in the item's "data" attribute. ApplyFilterFromContext reads the parser stored
 * under "query" in an RSBContext and hands it to ApplySelectFilters. That method runs a
 * RequestBuilder to put query parameters, headers and URI substitutions on the item, or only URI
 * substitutions when SuppressFilter is set. ModifyJsonBody and ModifyJsonBodyLists set values at
 * paths rooted at "/json". They build a new body when none exists, add a fragment as text when no
 * target path overlaps existing JSON, and otherwise walk the old body with MapToPath or
 * MapToSchema and rebuild it through JsonArgBuilder.
 */
using System;
using System.Text.RegularExpressions;

using Xml = System.Xml;

using RSSBus;
using EvdeFen.Sql;
using System.Xml;

namespace SharePointConnector
{
    /// <summary>
    /// Only static members and no fields, so nothing is kept between calls.
    /// </summary>
    class HttpAdoHelpers
    {
        /// <summary>
        /// Does nothing unless all three arguments are non-null and the parser reports a SELECT.
        /// The RequestBuilder constructor already turns the criteria into filters and writes
        /// defaults, reflected elements and selected columns onto columns; the two branches differ
        /// only in what is written afterwards.
        /// </summary>
        public static void ApplySelectFilters( EvdeFen.Sql.SqlParser sqlParser, ColumnSet ti, RSSBus.RSBItem columns )
        {
            if ( sqlParser != null && ti != null && columns != null )
            {
                if ( sqlParser.GetStatementType().Equals( EvdeFen.Sql.StatementType.SELECT ))
                {
                    // is criteria suppression turned on? default is false
                    if ( !StringUtil.ToBool(columns.GetAttr("SuppressFilter"), false ) )
                    {
                        // suppression not on
                        SqlSelectStatement sqlSelect = (SqlSelectStatement)sqlParser.GetSelect();
                        
                        // With filtering on, query parameters and headers built from the WHERE
                        // criteria go onto the item before the uri placeholders are filled.
                        RequestBuilder d = new RequestBuilder( sqlSelect, ti, StatementType.SELECT, columns );
                        d.WriteQueryParams(columns);
                        d.WriteHeaders(columns);
                        d.ExpandUri(columns, ti);
                        d.Reset();                        
                    }
                    else
                    {
                        // With SuppressFilter true, query parameters and headers are not written,
                        // but ExpandUri still runs: path placeholders bound from criteria or item
                        // attributes are filled, and a missing one still raises.
                        SqlSelectStatement sqlSelect = (SqlSelectStatement)sqlParser.GetSelect();
                        RequestBuilder d = new RequestBuilder( sqlSelect, ti, StatementType.SELECT, columns );
                        d.ExpandUri(columns, ti);
                        d.Reset();

                    }
                                        
                }
            }
        }

        public static void ApplyFilterFromContext( RSSBus.RSBContext context, ColumnSet ti, RSSBus.RSBItem columns )
        {
            if ( context == null )
            {
                // A null context raises here; a context without a parser yields null, which
                // ApplySelectFilters ignores.
                throw new RSSBus.RSBException("HttpAdoUtils", "RSBContext does not contain the SQl statement" );
            }
            // An exception from filter mapping, such as a missing URI parameter, is raised again
            // as an RSBException with its message, so no request goes ahead unfiltered.
            try 
            {

                // An object of another type under "query" fails this cast, and the catch below
                // turns that into an RSBException.
                EvdeFen.Sql.SqlParser sqlParser = (SqlParser)context.GetObject("query");
                ApplySelectFilters( sqlParser, ti, columns );
            }
            catch (Exception ex)
            {
                throw new RSSBus.RSBException("HttpAdoUtils", ex.Message, ex);
            }
        }

        #region methodology

        /// <summary>
        /// Adds a new JSON fragment to an existing body as text, without parsing either. An empty
        /// formerValues takes inValue unchanged. Otherwise head is taken from formerValues using
        /// the index of its last "}", and the rest from inValue from index 1. A comma joins them
        /// unless head ends with "{", as it does for an empty object.
        /// </summary>
        private static string 
        AppendToBody(string formerValues, string inValue)
        {
            string updatedString;
            if ( formerValues.Equals(""))
            {
                formerValues = inValue;
            }
            else
            {
                string head = StringSlicer.F(formerValues, 0, formerValues.LastIndexOf("}")).Trim();
                formerValues = head + (head.EndsWith("{") ? "" : ",") + StringSlicer.P( inValue, 1 );
            }
            updatedString = formerValues;
            return updatedString;
        }

        /// <summary>
        /// True when prefix equals path or ends where a new path segment or index of path begins.
        /// </summary>
        private static bool
        IsPathOrAncestor(string path, string prefix)
        {
            // For prefix "/json/a", the paths "/json/a", "/json/a/x" and "/json/a[0]" qualify,
            // because the next character is missing, '/' or '['.
            return path.StartsWith(prefix) && (path.Length == prefix.Length || path[prefix.Length] == '/' || path[prefix.Length] == '[');
        }

        /// <summary>
        /// Maps a JsonReaderWrapper token type to the DataTypeCodes value that JsonArgBuilder gets
        /// with each copied node. Types 0 and 1, the keyed and positional nodes that MapToSchema
        /// and MapToPath descend into and copy as raw text, share code E with type 6 and with any
        /// unlisted type.
        /// </summary>
        private static int
        ToDataTypeCode(int nodeType)
        {
            int retInt;
            switch (nodeType)
            {
                case 0:
                case 1:
                case 6:
                    retInt = DataTypeCodes.E;
                    break;
                case 2:
                    retInt = DataTypeCodes.M;
                    break;
                case 3:
                    retInt = DataTypeCodes.b;
                    break;
                case 4:
                    retInt = DataTypeCodes.p;
                    break;
                case 5:
                    retInt = DataTypeCodes.k;
                    break;
                default:
                    retInt = DataTypeCodes.E;
                    break;
            }
            return retInt;
        }
        
        /// <summary>
        /// Rewrites the "/[n]" segments built by MapToSchema and MapToPath, which count children
        /// from 1. The parsed number minus one is formatted into "[{0}]". An RSBException raised
        /// during one replacement is ignored, and the loop moves on to the next match.
        /// </summary>
        private static string 
        NormalizeArrayIndexes(string uri)
        {
            string ret;
            string useString = "[{0}]";
            // The pattern needs a slash before the bracket, so a segment already in "[n]" form is
            // not matched again.
            Regex r = new Regex("(/\\[[0-9]+\\])");
            
            foreach (Match m in r.Matches(uri))
            {
                var b = m.ToString();
                try 
                {
                    uri = StringUtil.wI(uri, b, string.Format(useString, (StringUtil.ParseInt(StringSlicer.F(b, 2, b.Length - 1), 0) - 1)));
                }
                catch (RSSBus.RSBException) {}                
            }
            ret = uri;
            return ret;
        }

        /// <summary>
        /// Walks the existing JSON from basePath. Every node that no target path in inputSchema
        /// reaches is added to uris, values and types, so JsonArgBuilder can rebuild the old
        /// content around the new values. A node is descended into when it is a target path or an
        /// ancestor of one.
        /// </summary>
        private static void 
        MapToSchema(JsonReaderWrapper reader, string basePath, ArnPairList<string> uris, ArnPairList<string> values, ArnPairList<int> types, ArnPairList<string> inputSchema)
        {
            var nodeType = 0;
            reader.SetInput(basePath);                
            nodeType = reader.GetTokenType();
            bool matches = false;
            // A path prefix match on any schema path is enough to descend. Nodes that fall outside the
            // schema are copied whole instead of being merged.
            foreach (var obj in inputSchema)
            {
                string str = (string)obj;
                if (IsPathOrAncestor(str, basePath))
                {
                    matches = true;
                    break;
                }
            }
            // A matching container is not copied whole; its children are visited so that only the
            // parts outside every target path get copied. A matching scalar adds nothing, because
            // the caller's lists already hold the new value for that path.
            if (matches)
            {
                // Positional children get one-based paths, e.g. the second child of "/json/items"
                // is "/json/items/[2]"; keyed children below use GetChildKey, e.g. "/json/title".
                if (nodeType == 1)
                {
                    var pathWithPosition = basePath + "/[{0}]";
                    var instances = reader.GetChildCount();
                    for (var instance = 0; instance < instances; instance++)
                    {
                        // SetInput is called with basePath again before each child, because the
                        // recursive call sets it to the child path.
                        reader.SetInput(basePath);
                        MapToSchema(reader, string.Format(pathWithPosition, instance + 1), uris, values, types, inputSchema);
                    }
                }
                else if (nodeType == 0)
                {
                    var curPath = basePath + "/{0}";
                    var instances = reader.GetChildCount();
                     
                    for (var instance = 0; instance < instances; instance++)
                    {
                        reader.SetInput(basePath);
                        MapToSchema(reader, string.Format(curPath, reader.GetChildKey(instance)), uris, values, types, inputSchema);
                    }
                }
            }
            else
            {
                // The path, value and type code are added at the same point in their three lists,
                // so the lists stay aligned by index.
                uris.Add(NormalizeArrayIndexes(basePath));
            
                if (nodeType == 0)
                {
                    // Containers are copied as text from GetCurrentText, using the index of their
                    // first "{" (or "[" below); scalars use GetStringContent.
                    string source = reader.GetCurrentText();
                    values.Add( StringSlicer.P( source, source.IndexOf("{")));
                }
                else if (nodeType == 1)
                {
                    string source = reader.GetCurrentText();
                    values.Add( StringSlicer.P(source, source.IndexOf("[")));
                }
                else
                {
                    values.Add(reader.GetStringContent());
                    
                }
               
                types.Add(ToDataTypeCode(nodeType));
            }

        }

        /// <summary>
        /// Single-path form of MapToSchema, used by BuildBodyWithValue. Nodes on the way to
        /// inputSchema are descended into, and every node beside that path is copied. If the node
        /// at inputSchema is a scalar it is not copied; if it is a container, its children are.
        /// </summary>
        private static void 
        MapToPath( JsonReaderWrapper reader, string basePath, ArnPairList<string> uris, ArnPairList<string> values, ArnPairList<int> types, string inputSchema)
        {
            var nodeType = 0;
            reader.SetInput(basePath);
            nodeType = reader.GetTokenType();

            // Path prefix by whole segments, so "/json/a" does not match a target path of "/json/ab".
            if ( IsPathOrAncestor(inputSchema, basePath))
            {
                if (nodeType == 1)
                {
                    var pathWithPosition = "/[{0}]";
                    var instances = reader.GetChildCount();
                    for (var instance = 0; instance < instances; instance++)
                    {
                        reader.SetInput(basePath);
                        MapToPath(reader, basePath + string.Format(pathWithPosition, instance + 1), uris, values, types, inputSchema);
                    }
                }
                else if (nodeType == 0)
                {
                    var curPath = "/{0}";
                    var instances = reader.GetChildCount();
                    for (var instance = 0; instance < instances; instance++)
                    {
                        reader.SetInput(basePath);
                        MapToPath(reader, basePath + string.Format(curPath, reader.GetChildKey(instance)), uris, values, types, inputSchema);
                    }
                }
            }
            else
            {
                uris.Add(NormalizeArrayIndexes(basePath));
            
                if (nodeType == 0)
                {
                    string source = reader.GetCurrentText();
                    values.Add(StringSlicer.P(source, source.IndexOf("{")));
                }
                else if (nodeType == 1)
                {
                    string source = reader.GetCurrentText();
                    values.Add(StringSlicer.P(source, source.IndexOf("[")));
                }
                else
                {
                    values.Add(reader.GetStringContent());
                }
                types.Add(ToDataTypeCode(nodeType));
            }
        }

        /// <summary>
        /// uris, values and outputSchg arrive holding the new entries. MapToSchema adds the
        /// untouched parts of the old body after them, and JsonArgBuilder renders the combined
        /// lists as the new body.
        /// </summary>
        private static string 
        BuildBodyFromSchema(JsonReaderWrapper reader, ArnPairList<string> uris, ArnPairList<string> values, ArnPairList<int> outputSchg)
        {
           
            // The clone is needed because MapToSchema adds to uris; matching against the clone
            // stops copied paths from widening the set of paths that get descended into.
            ArnPairList<string> inSchema = (ArnPairList<string>)uris.Clone();
            MapToSchema(reader, "/json",   uris, values, outputSchg, inSchema);
            JsonArgBuilder j = new JsonArgBuilder(uris, values, outputSchg, false);
            string bodyStr = j.ToString();
            return bodyStr;
        }

        /// <summary>
        /// The copied nodes come first and the single new path, value and type last, so the new
        /// entry ends the lists JsonArgBuilder receives.
        /// </summary>
        private static string 
        BuildBodyWithValue(JsonReaderWrapper reader, string sourcePath, string values, int type)
        {
            ArnPairList<string> uris = new ArnPairList<string>();
            ArnPairList<string> valueList = new ArnPairList<string>();
            ArnPairList<int> typeList = new ArnPairList<int>();
            MapToPath(reader, "/json", uris, valueList, typeList, sourcePath);
            uris.Add(sourcePath);
            valueList.Add(values);
            typeList.Add(type);
            JsonArgBuilder bodyBuilder = new JsonArgBuilder(uris, valueList, typeList, false);
            string bodyStr = bodyBuilder.ToString();
            return bodyStr;
        }
        #endregion

        #region APIs invoked from textscripts

        /// <summary>
        /// Sets one value at xpathString in the JSON held in outgoingResponse's "data" attribute
        /// and stores the result there again; typeAsInt goes unchanged to JsonArgBuilder.
        /// </summary>
        public static void ModifyJsonBody(RSBItem outgoingResponse, string xpathString, string valueString, int typeAsInt)
        {
            string formerData;
            try
            {
                 formerData = outgoingResponse.GetAttr("data");
            }
            catch (Exception)
            {
                // no former response
                formerData = "";
            }
            
            // The content type is checked on every call, so a non-JSON item raises even when it
            // has no body yet.
            if ( outgoingResponse.GetAttr("ContentType").EndsWith("json"))
            {
                if ( formerData.Equals(""))
                {
                    var bodyBuilder = new JsonArgBuilder(xpathString, valueString, typeAsInt, false);
                    formerData = bodyBuilder.ToString();

                } else 
                {
                    JsonReaderWrapper reader = new JsonReaderWrapper();
                    reader.GetEscaped("StringProcessingOptions=3");
                    reader.SetKeyName(formerData);
                    reader.MoveNext();
                    // Paths are accepted with or without the root, e.g. "/fields/title" becomes
                    // "/json/fields/title".
                    xpathString = xpathString.StartsWith("/json") ? xpathString : "/json" + xpathString;
                    string basePath = xpathString;
                    // The trailing "/" is removed only from basePath, which is used for the
                    // existence test; xpathString keeps it.
                    if (basePath.EndsWith("/"))
                    {
                        basePath = StringSlicer.F(basePath, 0, basePath.Length - 1);
                    }
                    bool foundBasePath = false;
                    // HasProperty is tried on basePath, then on the value recomputed from it at
                    // its last "/", until basePath equals "/json". "/json" itself is never tested,
                    // and a hit on any tested path selects the merge.
                    while (!basePath.Equals("/json"))
                    {
                        if (reader.HasProperty(basePath))
                        {
                            foundBasePath = true;
                            break;
                        }
                        basePath = StringSlicer.F(basePath, 0, basePath.LastIndexOf("/"));
                    }
                    // A found prefix means the new value falls inside existing JSON, so the whole
                    // body is rebuilt; with no overlap the new fragment is added as text.
                    if ( foundBasePath )
                    {
                        formerData = BuildBodyWithValue(reader, xpathString, valueString, typeAsInt);
                    } else 
                    {
                        var bodyBuilder = new JsonArgBuilder(xpathString, valueString, typeAsInt, false);
                        formerData = AppendToBody(formerData, bodyBuilder.ToString());
                    }
                }
                outgoingResponse.SetAttr("data", formerData);
            }
            else
            {
                throw new RSBException("httpadoUtils", "ModifyBody only supported for json right now");
            }
        }

        /// <summary>
        /// List form of ModifyJsonBody: entry i of xpathStrings, valueStrings and dataTypes
        /// describes one value. Mismatched lists raise before the body is read.
        /// </summary>
        public static void ModifyJsonBodyLists(RSBItem outgoingResponse, ArnPairList<string> xpathStrings, ArnPairList<string> valueStrings, ArnPairList<int> dataTypes)
        {
             string formerData;
            if ( xpathStrings.U() != valueStrings.U())
            {
                throw new RSBException("HttpadoUtils", "xpaths and values must be vectors of the same length");
            }
            if ( xpathStrings.U() != dataTypes.U() )
            {
                throw new RSBException("HttpadoUtils", "xpaths and types must be vectors of the same length");
            }
            try 
            {
                formerData = outgoingResponse.GetAttr("data");
            }
            catch (Exception)
            {
                // no former response
                formerData = "";
            }
            
            if ( outgoingResponse.GetAttr("ContentType").EndsWith("json"))
            {
                if ( formerData.Equals(""))
                {
                    var bodyBuilder = new JsonArgBuilder(xpathStrings, valueStrings, dataTypes, false);
                    formerData = bodyBuilder.ToString();

                } else 
                {


                    JsonReaderWrapper reader = new JsonReaderWrapper();
                    reader.GetEscaped("StringProcessingOptions=3");
                    reader.SetKeyName(formerData);
                    reader.MoveNext();
                    bool foundBasePath = false ;
                    // Every path is rooted; any single path with an existing ancestor switches the
                    // whole list to the schema merge.
                    for ( int i = 0; i < xpathStrings.U(); i++)
                    {
                        string xpathString = xpathStrings.s(i);
                        if ( !xpathString.StartsWith("/json"))
                        {
                            // all xpaths must start with
                            // /json
                            xpathString = "/json" + xpathString;
                            // The rooted path is put back into xpathStrings because MapToSchema
                            // compares these entries with "/json"-based reader paths. For the same
                            // reason the loop does not stop at the first found prefix: every entry
                            // still needs its root.
                            xpathStrings.X(xpathString, i);
                        }
                        if (xpathString.EndsWith("/"))
                        {
                            xpathString = StringSlicer.F(xpathString, 0, xpathString.Length - 1);
                        }

                        string basePath = xpathString;
                        while (!basePath.Equals("/json"))
                        {
                            if (reader.HasProperty(basePath))
                            {
                                foundBasePath = true;
                                break;
                            }
                            basePath = StringSlicer.F(basePath, 0, basePath.LastIndexOf("/"));
                        }
                    }

                    if ( foundBasePath )
                    {
                        // The merge uses the caller's lists themselves: their new entries stay
                        // first, and MapToSchema adds the untouched parts of the old body after
                        // them.
                        formerData = BuildBodyFromSchema(reader, xpathStrings, valueStrings, dataTypes);
                    }
                    else 
                    {
                        var bodyBuilder = new JsonArgBuilder(xpathStrings, valueStrings, dataTypes, false);
                        formerData = AppendToBody(formerData, bodyBuilder.ToString());
                    }
                }
                outgoingResponse.SetAttr("data", formerData);
            }
            else
            {
                throw new RSBException("httpadoUtils", "ModifyBody only supported for json right now");
            }

        }
              
        #endregion
    }
}
