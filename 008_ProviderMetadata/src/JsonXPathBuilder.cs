/*
 * Builds a tree of XPathNode objects from XPath and value pairs and prints it as JSON. AddXPath
 * splits a path into segments and finds or creates one node per segment, starting from roots and
 * using current as its cursor, which it resets to null at the end of each call. Indexed segments
 * go through AddIndexedPath, which turns nodes into arrays and pads missing elements. When
 * IsRootLevel is set, a raw JSON value is parsed and replayed through AddJsonValues as one
 * AddXPath call per leaf. ToString writes each root in order.
 */
using System;

namespace ProviderMetadata
{
    internal class JsonXPathBuilder
    {
        /// <summary>
        /// Top-level nodes, matched by name against the first segment of each path.
        /// </summary>
        private ColumnItem roots = null;

        /// <summary>
        /// Cursor into the tree while AddXPath walks one path; null means the walk starts at roots.
        /// </summary>
        private XPathNode current = null;

        /// <summary>
        /// When true, /Row steps are folded into array indexes before the path is split.
        /// </summary>
        protected internal bool RowFormat = false;

        protected internal bool Compact = true;

        /// <summary>
        /// Enables parsing raw values that start with '[' or '{' into separate leaf paths.
        /// </summary>
        protected internal bool IsRootLevel = false;

        /// <summary>
        /// Lets an existing path's children be cleared before a new value or parsed JSON replaces
        /// them.
        /// </summary>
        protected internal bool AllowArrays = false;

        private SqlTextBuilder builder = new SqlTextBuilder();

        /// <summary>
        /// Set as the quote on every root in ToString; any character other than '"' is also pushed
        /// down to all descendants.
        /// </summary>
        private char quoteChar = '"';

        private string lastPath = "";

        protected internal SqlTextBuilder OutputBuffer = new SqlTextBuilder(1024);

        protected internal CachedList<int> Offsets = new CachedList<int>();

        public JsonXPathBuilder()
        {
             roots = new ColumnItem();
        }

        public void SetCompact(bool compact)
        {
            this.Compact = compact;
        }

        public void SetRowFormat(bool rowFormat)
        {
            this.RowFormat = rowFormat;
        }

        /// <summary>
        /// Adds a value as RawType, so with IsRootLevel set a JSON text value is expanded.
        /// </summary>
        public void AddPath(string xpath, string value)
        {
            this.AddXPath(xpath, value, XPathNodeKind<XPathNode>.RawType);
        }

        public void AddXPath(string xpath, string value, int valueType)
        {
            try
            {
                // Expansion needs IsRootLevel, a RawType value and trimmed text starting with '['
                // or '{'; with AllowArrays the old subtree at xpath is cleared first.
                bool test = !this.IsRootLevel || !(valueType == XPathNodeKind<XPathNode>.RawType);
                if (!test)
                {
                    test = value.Trim().Length == 0 || (value.Trim()[0] != '[' && value.Trim()[0] != '{');
                    if (!test)
                    {
                        test = !this.AllowArrays;
                        if (!test)
                        {
                            this.ClearPath(xpath);
                        }
                        // An empty array "[]" is not parsed; it falls through and is stored as the
                        // raw value of the last segment.
                        test = value.Trim().Equals("[]");
                        if (!test)
                        {
                            JsonTokenReader reader = new JsonTokenReader();
                            reader.SetOptions("StringProcessingOptions=1");
                            reader.SetText(value);
                            reader.Parse();
                            this.AddJsonValues(reader, "$", xpath);
                            return;
                        }
                    }
                }

                xpath = JsonMarkupParser.Normalize(xpath);
                // The /Row[ form is replaced before the bare /Row form, so a/Row[2]/b becomes
                // a[2]/b and a/Row/b becomes a[0]/b; the reverse order would turn /Row[2] into
                // [0][2].
                test = !this.RowFormat;
                if (!test)
                {
                    xpath = StringUtil.ReplaceAll(xpath, "/Row[", "[");
                    xpath = StringUtil.ReplaceAll(xpath, "/Row", "[0]");
                }
                string[] segments = StringUtil.Split(xpath, false, '/', true);
                for (int i = 0; i < segments.Length; i++)
                {
                    string segment = segments[i];
                    test = !segment.Equals("");
                    if (!test)
                    {
                        continue;
                    }
                    // A '/' still inside a segment after the split is written back as \/ so it
                    // stays part of the node name.
                    test = segment.IndexOf('/') >= 0;
                    if (test)
                    {
                        segment = segment.Replace("/", "\\/");
                    }
                    bool isLast = i == segments.Length - 1;
                    string name = this.StripPredicate(segment);
                    // An index list of just -1 means the segment has no predicate; a '[' is parsed
                    // only when it comes after the first character.
                    int[] indexes = new int[]
                        {
                            -1
                        };
                    test = segment.IndexOf('[') > 0;
                    if (test)
                    {
                        indexes = this.ParseIndexes(segment);
                    }
                    // Any index makes an array node, a plain last segment makes a value node, and
                    // every other segment makes an object node.
                    int kind = XPathNodeKind<XPathNode>.ObjectNode;
                    test = indexes[0] < 0;
                    if (!test)
                    {
                        kind = XPathNodeKind<XPathNode>.ArrayNode;
                    }
                    else
                    {
                        test = !isLast;
                        if (!test)
                        {
                            kind = XPathNodeKind<XPathNode>.ValueNode;
                        }
                    }
                    // Only the last segment carries the value; JSON-looking text is trimmed, and
                    // other text is kept as given.
                    string nodeValue = "";
                    test = !isLast;
                    if (!test)
                    {
                        test = StringUtil.IsNullOrEmpty(value) || value.Trim().Length <= 0 || (value.Trim()[0] != '[' && value.Trim()[0] != '{');
                        if (!test)
                        {
                            nodeValue = value.Trim();

                        }
                        else
                        {
                            nodeValue = value;

                        }
                    }
                    // The first segment is matched against roots, and a new root is created when
                    // no name matches.
                    test = this.current == null;
                    if (test)
                    {
                        System.Collections.IEnumerator enumerator = roots.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                System.Object item = enumerator.Current;
                                test = !((XPathNode)item).Name().Equals(name);
                                if (!test)
                                {
                                    this.current = (XPathNode)item;

                                    break;
                                }
                            }

                        }
                        finally
                        {
                            System.IDisposable disposable = enumerator as System.IDisposable;
                            test = disposable == null;
                            if (!test)
                            {
                                disposable.Dispose();
                            }
                        }
                        test = this.current == null;
                        if (test)
                        {
                            this.current = new XPathNode(kind, name, "");
                            this.roots.Add(this.current);
                        }
                        test = indexes[0] < 0;
                        if (!test)
                        {
                            this.current.SetKind(XPathNodeKind<XPathNode>.ArrayNode);
                            this.AddIndexedPath(indexes, isLast, kind, nodeValue, valueType);
                        }
                        else
                        {
                            test = !isLast;
                            if (!test)
                            {
                                // A last segment that already has children keeps them and ignores
                                // the new value.
                                test = this.current.Children().Count() != 0;
                                if (!test)
                                {
                                    this.current.SetKind(kind);
                                    this.current.SetValue(nodeValue);
                                }
                            }
                            else
                            {
                                this.current.SetKind(XPathNodeKind<XPathNode>.ObjectNode);
                            }
                        }
                    }
                    else
                    {
                        // Later segments search the current node's children by name, and the first
                        // match wins.
                        bool found = false;
                        int foundIndex = -1;
                        int childIndex = 0;
                        while (!found && childIndex < this.current.Children().Count())
                        {
                            test = !this.current.ChildAt(childIndex).Name().Equals(name);
                            if (!test)
                            {
                                found = true;
                                foundIndex = childIndex;
                            }
                            childIndex++;
                        }
                        test = found;
                        if (!test)
                        {
                            test = kind != XPathNodeKind<XPathNode>.ArrayNode;
                            if (!test)
                            {
                                XPathNode child = new XPathNode(XPathNodeKind<XPathNode>.ArrayNode, name, "");
                                this.current.AddChild(child);
                                this.current = child;
                                this.AddIndexedPath(indexes, isLast, kind, nodeValue, valueType);


                            }
                            else
                            {
                                // A new child gets the value and its type only on the last
                                // segment; intermediate children are RawType with an empty value.
                                XPathNode child = new XPathNode(kind, name, isLast ? nodeValue : "", isLast ? valueType : XPathNodeKind<XPathNode>.RawType);
                                this.current.AddChild(child);
                                this.current = child;

                            }

                        }
                        else
                        {
                            test = indexes[0] < 0;
                            if (!test)
                            {
                                current = current.ChildAt(foundIndex);
                                this.AddIndexedPath(indexes, isLast, kind, nodeValue, valueType);


                            }
                            else
                            {
                                current = current.ChildAt(foundIndex);
                                test = !isLast;
                                if (!test)
                                {
                                    // An existing node with children keeps them unless AllowArrays
                                    // is set; in that case they are cleared and the node takes the
                                    // new value.
                                    test = current.Children().Count() != 0;
                                    if (!test)
                                    {
                                        current.SetKind(kind);
                                        current.SetValue(nodeValue);
                                    }
                                    else
                                    {
                                        test = !AllowArrays;
                                        if (!test)
                                        {
                                            current.Clear();
                                            current.SetKind(kind);
                                            current.SetValue(nodeValue);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                // Resetting current makes every call start again from roots.
                this.current = null;
            }
            catch (DataAccessException ex)
            {
                // Errors raised while parsing, such as an index that is not a number, are rethrown
                // as TestConnectionException with the original detail.
                throw new TestConnectionException("Error adding XPath: " + ex.GetDetail());
            }
        }

        /// <summary>
        /// Clears every root before dropping the list and empties the output builder, so the object
        /// can be reused for a new document.
        /// </summary>
        public void Reset()
        {
            int index = 0;
            while (index < this.roots.Count())
            {
                XPathNode node = (XPathNode)this.roots.Get(index);
                node.Clear();
                index++;
            }
            this.roots.Clear();
            this.current = null;
            this.lastPath = null;
            this.builder.SetLength(0);
        }

        /// <summary>
        /// Walks xpath the same way AddXPath does but never creates nodes: if a segment or an index
        /// is missing it returns without change, otherwise it clears the node of the last segment.
        /// </summary>
        private void ClearPath(string xpath)
        {
            xpath = JsonMarkupParser.Normalize(xpath);
            bool test = !this.RowFormat;
            if (!test)
            {
                xpath = StringUtil.ReplaceAll(xpath, "/Row[", "[");
                xpath = StringUtil.ReplaceAll(xpath, "/Row", "[0]");
            }
            string[] segments = StringUtil.Split(xpath, false, '/', true);
            XPathNode node = null;
            for (int i = 0; i < segments.Length; i++)
            {
                string segment = segments[i];
                test = !segment.Equals("");
                if (!test)
                {
                    continue;
                }
                test = segment.IndexOf('/') >= 0;
                if (test)
                {
                    segment = segment.Replace("/", "\\/");
                }
                bool isLast = i == segments.Length - 1;
                string name = this.StripPredicate(segment);
                int[] indexes = new int[]
                     {
                        -1
                     };
                test = segment.IndexOf('[') > 0;
                if (test)
                {
                    indexes = this.ParseIndexes(segment);
                }
                test = node == null;
                if (test)
                {
                    System.Collections.IEnumerator enumerator = this.roots.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            System.Object item = enumerator.Current;
                            test = !((XPathNode)item).Name().Equals(name);
                            if (!test)
                            {
                                node = (XPathNode)item;

                                break;
                            }
                        }

                    }
                    finally
                    {
                        System.IDisposable disposable = enumerator as System.IDisposable;
                        test = disposable == null;
                        if (!test)
                        {
                            disposable.Dispose();
                        }
                    }
                    test = node == null;
                    if (test)
                    {
                        return;
                    }
                }
                else
                {
                    bool found = false;
                    int foundIndex = -1;
                    int childIndex = 0;
                    while (!found && childIndex < node.Children().Count())
                    {
                        test = !node.ChildAt(childIndex).Name().Equals(name);
                        if (!test)
                        {
                            found = true;
                            foundIndex = childIndex;
                        }
                        childIndex++;
                    }
                    test = found;
                    if (!test)
                    {
                        return;
                    }
                    node = node.ChildAt(foundIndex);
                    test = indexes[0] < 0;
                    if (!test)
                    {
                        int position = 0;
                        while (position < indexes.Length)
                        {
                            // An index beyond the existing children stops the walk and leaves the
                            // tree unchanged.
                            test = indexes[position] >= node.Children().Count();
                            if (!test)
                            {
                                node = node.ChildAt(indexes[position]);
                            }
                            else
                            {
                                return;
                            }
                            position++;
                        }
                    }
                }

                test = !isLast;
                if (!test)
                {
                    node.Clear();
                }
            }
        }

        /// <summary>
        /// Replays a parsed JSON value as AddXPath calls. A selection of token type 1 adds [i] per
        /// element, and one of type 0 adds /name per member; children of type 0 or 1 recurse, and
        /// other children are added with their mapped value type. For example, at xpath x, a type-0
        /// value whose member a holds a type-1 value with two scalars gives x/a[0] and x/a[1].
        /// </summary>
        private void AddJsonValues(JsonTokenReader reader, string jsonPath, string xpath)
        {
            string path = jsonPath;
            reader.Select(path);
            int count = reader.Count();
            for (int i = 0; i < count; i++)
            {
                bool test = reader.TokenType() != 1;
                if (!test)
                {
                    path = path + ".[" + i + "]";
                    reader.Select(path);
                    test = reader.TokenType() != 1 && reader.TokenType() != 0;
                    if (!test)
                    {
                        this.AddJsonValues(reader, path, xpath + "[" + i + "]");
                    }
                    else
                    {
                        // Leaves of types 2 to 5 arrive with a typed valueType, so AddXPath does
                        // not try to expand them again, even when IsRootLevel is set.
                        this.AddXPath(xpath + "[" + i + "]", reader.Value(), this.MapValueType(reader.TokenType()));
                    }
                }
                else
                {
                    test = reader.TokenType() != 0;
                    if (!test)
                    {
                        reader.Select(path + ".[" + i + "]");
                        path = path + "." + reader.Name();
                        test = reader.TokenType() != 1 && reader.TokenType() != 0;
                        if (!test)
                        {
                            this.AddJsonValues(reader, path, xpath + "/" + reader.Name());
                        }
                        else
                        {
                            this.AddXPath(xpath + "/" + reader.Name(), reader.Value(), this.MapValueType(reader.TokenType()));
                        }
                    }
                }
                // The path and the reader selection are restored after each child, because both
                // were moved to that child.
                path = jsonPath;
                reader.Select(path);
            }
        }

        /// <summary>
        /// Maps reader token types 2 to 5 to string, number, boolean and null; every other type
        /// becomes RawType.
        /// </summary>
        private int MapValueType(int tokenType)
        {
            int valueType;
            switch (tokenType)
            {
                case 3:
                    valueType = XPathNodeKind<XPathNode>.NumberType;

                    break;

                case 4:
                    valueType = XPathNodeKind<XPathNode>.BooleanType;

                    break;

                case 5:
                    valueType = XPathNodeKind<XPathNode>.NullType;

                    break;

                case 2:
                    valueType = XPathNodeKind<XPathNode>.StringType;

                    break;

                default:
                    valueType = XPathNodeKind<XPathNode>.RawType;

                    break;

            }
            return valueType;
        }

        /// <summary>
        /// Appends nameless null children of the given kind until the node has size children; a
        /// node with 1 child padded to 3 gains 2, and a size at or below the count adds none.
        /// </summary>
        private void PadChildren(XPathNode node, int size, int kind)
        {
            int count = node.Children().Count();
            while (count < size)
            {
                XPathNode child = new XPathNode(kind, "", null, XPathNodeKind<XPathNode>.NullType);
                node.AddChild(child);
                count++;
            }
        }

        /// <summary>
        /// Walks current down through each index, padding and creating array elements as needed,
        /// and leaves current on the element of the last index.
        /// </summary>
        private void AddIndexedPath(int[] indexes, bool isLast, int kind, string value, int valueType)
        {
            XPathNode node = null;
            // A node that is not yet an array becomes one, with its old content moved in as
            // element 0: a value node keeps its value and type, and anything else becomes an
            // object that holds the old children.
            bool test = current.GetKind() == XPathNodeKind<XPathNode>.ArrayNode;
            if (!test)
            {
                test = !(current.GetKind() == XPathNodeKind<XPathNode>.ValueNode);
                if (!test)
                {
                    node = new XPathNode(XPathNodeKind<XPathNode>.ValueNode, "", current.Value(), current.ValueType());
                }
                else {
                    node = new XPathNode(XPathNodeKind<XPathNode>.ObjectNode, "", "", XPathNodeKind<XPathNode>.RawType, current.Children());
                }
                current.SetKind(XPathNodeKind<XPathNode>.ArrayNode);
                current.Clear();
                current.AddChild(node);
                node = null;
            }
            int i = 0;
            while (i < indexes.Length)
            {
                test = !isLast;
                if (!test)
                {
                    // Padding fills the positions below the index: intermediate levels use kind,
                    // and at the last index it adds null value nodes on the last segment or object
                    // nodes otherwise.
                    PadChildren(current, indexes[i], (i == indexes.Length - 1) ? XPathNodeKind<XPathNode>.ValueNode : kind);
                }
                else {
                    PadChildren(current, indexes[i], (i == indexes.Length - 1) ? XPathNodeKind<XPathNode>.ObjectNode : kind);
                }
                // An index equal to the child count appends a new element; for example, index 2 on
                // an empty array with value v on the last segment pads null elements 0 and 1, then
                // appends v at 2.
                test = indexes[i] != current.Children().Count();
                if (!test)
                {
                    test = i != indexes.Length - 1;
                    if (!test)
                    {
                        test = !isLast;
                        if (!test)
                        {
                            // A null value is stored only when its type is NullType; otherwise no
                            // element is appended and current stays on the array.
                            test = value == null && valueType != XPathNodeKind<XPathNode>.NullType;
                            if (!test)
                            {
                                node = new XPathNode(XPathNodeKind<XPathNode>.ValueNode, "", value, valueType);
                            }
                        }
                        else {
                            node = new XPathNode(XPathNodeKind<XPathNode>.ObjectNode, "", "");
                        }
                    }
                    else {
                        node = new XPathNode(kind, "", "");
                    }
                    test = node == null;
                    if (!test)
                    {
                        current.AddChild(node);
                        current = node;
                    }
                }
                else {
                    // An index below the count reuses that element and updates its kind; on the
                    // last segment its value is set only if it has no children.
                    current = current.ChildAt(indexes[i]);
                    test = i != indexes.Length - 1;
                    if (!test)
                    {
                        test = !isLast;
                        if (!test)
                        {
                            test = current.Children().Count() != 0;
                            if (!test)
                            {
                                current.SetKind(XPathNodeKind<XPathNode>.ValueNode);
                                current.SetValue(value);
                                current.SetValueType(valueType);
                            }
                        }
                        else {
                            current.SetKind(XPathNodeKind<XPathNode>.ObjectNode);
                        }
                    }
                    else {
                        current.SetKind(XPathNodeKind<XPathNode>.ArrayNode);
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Reads one integer index for each piece split on ']', taken after that piece's '['; a
        /// segment without ']' gives -1, and any piece that does not parse raises
        /// DataAccessException.
        /// </summary>
        private int[] ParseIndexes(string segment)
        {
            int[] indexes;
            bool test = segment.IndexOf(']') > 0;
            if (test)
            {
                string[] parts = StringUtil.SplitOn(segment, true, ']');
                indexes = new int[parts.Length];
                int i = 0;
                while (i < parts.Length)
                {
                    int start;
                    try
                    {
                        start = parts[i].IndexOf('[');
                        indexes[i] = StringUtil.ToInt(parts[i].Substring(start + 1));

                    }
                    catch (Exception)
                    {
                        throw new DataAccessException("JsonWriter Error", "Illegal XPath, predicate only supports indicies. XPath=" + segment);
                    }
                    i++;
                }

            }
            else {
                indexes = new int[] { -1 };
            }
            return indexes;
        }

        /// <summary>
        /// Takes the part of the segment before the first '[', or the whole segment when it has
        /// none.
        /// </summary>
        private string StripPredicate(string segment)
        {
            int start = segment.IndexOf('[');
            string name;
            bool test = start >= 0;
            if (!test)
            {
                name = segment;

            }
            else {
                name = StringCutter.Cut(segment, 0, start);
            }
            return name;
        }

        /// <summary>
        /// Output is rebuilt from scratch on each call, and each root's quote is set before it
        /// writes; an output of exactly [] or {} is returned as an empty string.
        /// </summary>
        public override string ToString()
        {
            this.builder.SetLength(0);
            int index = 0;
            string result;
            bool test;
            while (index < this.roots.Count())
            {
                XPathNode node = (XPathNode)this.roots.Get(index);
                test = this.quoteChar != '"';
                if (test)
                {
                    ApplyQuote(node);
                }
                node.SetQuote(this.quoteChar);
                node.WriteTo("", this.builder, this.Compact);
                index++;
            }
            test = this.builder.ToString().Equals("[]") || this.builder.ToString().Equals("{}");
            if (!test)
            {
                result = this.builder.ToString();

            }
            else {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Sets the quote on the node and, recursively, on all of its descendants, disposing the
        /// enumerator when it supports that.
        /// </summary>
        private void ApplyQuote(XPathNode node)
        {
            node.SetQuote(this.quoteChar);
            System.Collections.IEnumerator enumerator = node.Children().GetEnumerator();
            bool test;
            try {
                while (enumerator.MoveNext())
                {
                    System.Object item = enumerator.Current;
                    XPathNode child = (XPathNode)item;
                    ApplyQuote(child);
                }

            }
            finally {
                System.IDisposable disposable = enumerator as System.IDisposable;
                test = disposable == null;
                if (!test)
                {
                     disposable.Dispose();
                }
            }
        }
    }
}
