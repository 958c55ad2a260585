/*
 * Parses XML text incrementally with a character-driven state machine. Callers push chunks through
 * AppendString or AppendChars; each chunk is appended to one shared StringBuilder, and Scan moves
 * position across the new characters, dispatching on an integer state and recording start and end
 * offsets for raw markup, text, names or values, and entities. When a construct completes, the End
 * and Flush methods slice strings out of the buffer by those offsets and report them through the
 * Notify methods to an optional ParserHandler. In strict mode, prefixes are resolved against a
 * namespace stack and tags must balance; with BuildDom on, an ElementNode tree is built that
 * FindXPathNode and TrySelectNode navigate afterwards. With text emission off, DiscardProcessed
 * trims consumed input from the front of the buffer and shifts every offset, and FinishParse
 * flushes pending text and resets all state for the next document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ProviderMetadata {
/// <summary>
/// Option handling, disposal and error reporting build on ParserBase; every field below is per
/// instance except the two statics, which all instances share.
/// </summary>
internal sealed class XmlTextParser : ParserBase {
    // Character class bits: 1 = whitespace, 2 = may start a name, 4 = may continue a name.
    private static RegexPattern        xmlDeclAttributePattern;
    /// <summary>
    /// Holds one byte per UTF-16 code unit (65536 entries), so any char can index it directly; each
    /// instance reads it until EnsureOwnCharTable gives that instance a private copy.
    /// </summary>
    public static byte[]      CharClassTable;

    /// <summary>
    /// Builds the shared table once. Name-start ranges get 6, both bits 2 and 4, because any
    /// character that may begin a name may also continue one; ranges given only 4 may follow the
    /// first character but cannot begin a name.
    /// </summary>
    static XmlTextParser() {
        xmlDeclAttributePattern = new RegexPattern("(\\w*)=(\"|')?((?:(?<=')[^']*)|(?:(?<=\")[^\"]*)|[\\w]*)\\2?");
        CharClassTable = new byte[65536];
        // These five entries get bit 1 only; every whitespace-skipping loop and the
        // trailing-whitespace trim in FlushText test this bit.
        CharClassTable[32] |= 1;
        CharClassTable[9] |= 1;
        CharClassTable[10] |= 1;
        CharClassTable[13] |= 1;
        CharClassTable[12] |= 1;
        CharClassTable[58] |= 6;
        CharClassTable[95] |= 6;
        // Ranges are inclusive at both ends, and MarkRange ORs its flags, so overlapping calls
        // only add bits and never clear them.
        MarkRange(65, 90, 6);
        MarkRange(97, 122, 6);
        MarkRange(192, 214, 6);
        MarkRange(216, 246, 6);
        MarkRange(248, 767, 6);
        MarkRange(880, 893, 6);
        MarkRange(895, 8191, 6);
        MarkRange(8204, 8205, 6);
        MarkRange(8304, 8591, 6);
        MarkRange(11264, 12271, 6);
        MarkRange(12289, 55295, 6);
        MarkRange(63744, 64975, 6);
        MarkRange(65008, 65533, 6);
        // Bit 4 alone marks continuation-only characters; SetAllowLeadingDigit can later add bit 2
        // to the digit entries, but only in a private copy of the table.
        CharClassTable[45] |= 4;
        CharClassTable[46] |= 4;
        CharClassTable[183] |= 4;
        MarkRange(48, 57, 4);
        MarkRange(768, 879, 4);
        MarkRange(8255, 8256, 4);
    }

    /// <summary>
    /// ORs flags into every entry from first to last inclusive, so MarkRange(48, 57, 4) touches ten
    /// entries; an index above 65535 would be outside the array.
    /// </summary>
    private static void MarkRange(int first, int last, byte flags) {
        for (int index = first; index <= last; index++)
            CharClassTable[index] |= flags;
    }

    /// <summary>
    /// In strict mode ReadTagName calls W() on this stack at each start tag and EndElement calls
    /// U() at each end tag; xmlns attributes and AddNamespaceDeclaration add bindings through V().
    /// </summary>
    private NamespaceStack namespaceStack;
    /// <summary>
    /// Stores the strings last passed to SetNameStartChars and SetNameChars so the getters can
    /// return them; table bits set by an earlier call are kept when a new string is set.
    /// </summary>
    private string       nameStartChars;
    private string       nameChars;
    /// <summary>
    /// Cache for FindXPathNode: an absolute path equal to lastXPath returns lastXPathNode without
    /// walking the tree; appending input clears lastXPath so a grown tree is searched again.
    /// </summary>
    private ElementNode  lastXPathNode;
    private string       lastXPath;
    /// <summary>
    /// Raw span of the construct being reported. After each report rawStart is moved to rawEnd, and
    /// DiscardProcessed may drop everything before rawStart.
    /// </summary>
    private int     rawStart;
    private int     rawEnd;
    /// <summary>
    /// Total characters removed from the front of buffer; adding it to a buffer offset gives the
    /// offset in the whole input, as the CurrentElementOffset option does.
    /// </summary>
    private int     discardedLength;
    /// <summary>
    /// Span of pending character data that NotifyText has not yet received.
    /// </summary>
    private int     textStart;
    private int     textEnd;
    /// <summary>
    /// Span of the current name, attribute value, comment body or declaration body, depending on
    /// the state.
    /// </summary>
    private int     tokenStart;
    private int     tokenEnd;
    /// <summary>
    /// Span of an entity name between the '&amp;' and its terminator, excluding both.
    /// </summary>
    private int     entityStart;
    private int     entityEnd;
    /// <summary>
    /// Offset of the '&lt;' that opened the current tag, set once the character after it has been
    /// read.
    /// </summary>
    private int     elementStart;

    /// <summary>
    /// Starts as the shared static table; every setter that changes character classes first calls
    /// EnsureOwnCharTable, so other parsers keep the defaults.
    /// </summary>
    private byte[]      charTypes = CharClassTable;
    /// <summary>
    /// Scanner state read by Scan: 0 scans plain text, 8 follows completed markup, 14 to 17 handle
    /// entities, and the other values track tags, attributes, comments, declarations and DOCTYPE
    /// sections.
    /// </summary>
    private int     state = 0;
    private StringNameTable      nameTable = null;
    private string       currentTag = null;
    private string       attributeName = null;
    protected internal StringBuilder buffer          = null;
    /// <summary>
    /// Turns on prefix resolution, the tag-balance check and, through IsLenient, the character
    /// checks; SetBuildDom(true) forces it on.
    /// </summary>
    private bool       strictMode = false;
    private bool       buildDom = false;
    /// <summary>
    /// When false, AppendString and AppendChars drop already processed input before appending, and
    /// the element content getters return empty because that text may be gone.
    /// </summary>
    private bool       emitText = true;
    private bool       validateLessThan = true;
    private bool       allowReservedCharacters = false;
    private bool       htmlComments = false;
    protected internal NodeList   openElements = null;
    protected internal NodeList   namespaceDecls = null;
    private bool       recordNamespaceDecls = true;
    private string     currentXPath = "";
    private bool       resolveXPathOnSet = true;
    protected internal NodeList   attributes = null;
    protected internal ElementNode   domRoot = null;
    protected internal ElementNode   currentNode = null;
    /// <summary>
    /// Bit 0x01 ignores unknown attribute prefixes and bit 0x02 unknown element prefixes; the
    /// default 3 sets both, so the resolvers call RaiseError instead of throwing.
    /// </summary>
    private int        errorFlags   = 3;
    /// <summary>
    /// When on, ScanText calls FlushText(3) at each line feed, so character data is reported line
    /// by line rather than in one run.
    /// </summary>
    private bool       normalizeNewlines = true;
    /// <summary>
    /// Set by a start tag whose six-character name passes StringHelper.Au against SCRIPT; while it
    /// is set, ScanTagStart rescans any tag other than '&lt;!', '&lt;?' and '&lt;/' as text.
    /// </summary>
    private bool       inScript = false;
    private bool       preserveWhitespace = false;
    /// <summary>
    /// When set, GetAttributeValue throws ParseException 107 for a missing name instead of
    /// returning empty.
    /// </summary>
    private bool       errorOnEmptyAttr = false;
    /// <summary>
    /// Index in buffer of the next character to scan; Scan stops when it reaches the end argument.
    /// </summary>
    private int        position = 0;

    /// <summary>
    /// Receives through pd the literal pieces and resolved entities of an attribute value that
    /// contained '&amp;'; GetPendingValue reads it only while hasEscapedValue is true.
    /// </summary>
    private TextBuilder        valueBuilder = new TextBuilder ();
    /// <summary>
    /// Set at the first '&amp;' in an attribute value and cleared in EndAttribute; it decides
    /// whether GetPendingValue reads valueBuilder or the plain token span.
    /// </summary>
    private bool           hasEscapedValue = false;
    private ParserHandler       handler = null;

    /// <summary>
    /// When set, Advance calls the base g() after scanning each appended chunk.
    /// </summary>
    private bool        checkPendingException = true;

    private bool        allowLeadingDigit = false;
    /// <summary>
    /// When set, a '&amp;' in text or in a quoted attribute value stays an ordinary character; an
    /// unquoted value still enters entity handling at '&amp;'.
    /// </summary>
    private bool       treatEntityAsText = false;
    /// <summary>
    /// When false and strict mode is off, the element names passed to handlers lose their prefix
    /// through GetLocalName.
    /// </summary>
    private bool            useNameTable = true;

    /// <summary>
    /// When set, ResolveEntity skips NotifyEntity, so the handler never sees entities and cannot
    /// replace their text.
    /// </summary>
    private bool       cacheContent = false;
    /// <summary>
    /// When set, attributes go to NotifyDeclaredAttribute instead of the attributes list, and a
    /// '&lt;' in text keeps the current list rather than allocating a new one.
    /// </summary>
    private bool       collectAttributes = false;
    /// <summary>
    /// A value of 1 makes ResolveEntity decode entities even when no DOM is built.
    /// </summary>
    private int        contentMode = 0;
    private string     declaredEncoding = "";

    /// <summary>
    /// Holds the TagInfo of each open element in strict mode: LookupElementTag pushes one at a
    /// start tag and pops it at the matching end tag, and AddNamespaceDeclaration patches open
    /// entries in place.
    /// </summary>
    private Stack<TagInfo> prefixStack = new Stack<TagInfo>();

    /// <summary>
    /// A handler object that is not a ParserHandler leaves handler null, which makes every Notify
    /// method a no-op; data goes to the base constructor.
    /// </summary>
    public XmlTextParser(object handlerObject, object data) : base(data) {
      if (handlerObject is ParserHandler) this.handler = (ParserHandler)handlerObject;

      // Init must run before any input, because ResetState clears the lists that Init creates.
      this.Init();
    }

    /// <summary>
    /// Releases the buffer, the lists and the DOM references before base disposal.
    /// </summary>
    public override void Nd(bool disposing) {
        this.openElements = null;
        this.namespaceStack = null;
        this.attributes = null;
        this.namespaceDecls = null;
        this.nameTable = null;
        this.domRoot = null;
        this.currentNode = null;
        this.buffer = null;

        base.Nd(disposing);
    }

    /// <summary>
    /// Each branch matches an option name through option.F. When option.I() is true the branch
    /// returns the current setting as text; otherwise it stores option.L(), option.V() or
    /// option.g() and the method ends by returning the empty string. Names that no branch matches
    /// go to base.ApplyOption.
    /// </summary>
    protected internal override string ApplyOption(ParserOptions option) {
      if (option.F("IgnoreBadAttributePrefixes")) {
          if (option.I())
            return this.IsIgnoreBadAttributePrefixes().ToString();
          this.SetIgnoreBadAttributePrefixes(option.L());
      }
      else if (option.F("IgnoreBadElementPrefixes")) {
          if (option.I())
            return this.IsIgnoreBadElementPrefixes().ToString();
          this.SetIgnoreBadElementPrefixes(option.L());
      }
      else if (option.F("CacheContent")) {
          if (option.I())
            return this.IsEmitText().ToString();
          this.SetEmitText(option.L());
      }
      else if (option.F("DisableEvalEntityEvent")) {
          if (option.I())
            return this.IsCacheContent().ToString();
          this.SetCacheContent(option.L());
      }
      else if (option.F("HTMLComments")) {
          if (option.I())
            return (this.htmlComments).ToString();
          this.htmlComments = option.L();
      }
      else if (option.F("ResolveXPathOnSet")) {
          if (option.I())
            return (this.resolveXPathOnSet).ToString();
          this.resolveXPathOnSet = option.L();
      }
      else if (option.F("CustomNamespace")) {
          if (option.I())
            return "";
          // Takes a "prefix:uri" string for AddNamespaceDeclaration; a query of this option always
          // returns empty.
          this.AddNamespaceDeclaration(option.V());
      }
      else if (option.F("PreserveWhitespace")) {
          if (option.I())
            return (this.preserveWhitespace).ToString();
          preserveWhitespace = option.L();
      }
      else if (option.F("ErrorOnEmptyAttr")) {
          if (option.I())
            return (this.errorOnEmptyAttr).ToString();
          this.errorOnEmptyAttr = option.L();
      }
      else if (option.F("HasXPath") && !option.I()) {
          return this.IsXPathMatch(option.V()).ToString();
      }
      else if (option.F("CheckPendingException")) {
          if (option.I())
            return (this.checkPendingException).ToString();
          this.checkPendingException = option.L();
      }
      else if (option.F("AllowLeadingDigit")) {
          if (option.I())
            return this.IsAllowLeadingDigit().ToString();
          this.SetAllowLeadingDigit(option.L());
      }
      else if (option.F("XContents") && option.I()) {
          // get entire element contents
          return this.GetElementRawContent();
      }
      else if (option.F("RawText") && option.I()) {
          return GetRawText();
      }
      else if (option.F("StringProcessingOptions")) {
          if (option.I())
            return this.GetContentMode().ToString();
          this.SetContentMode(option.g());
      }
      else if (option.F("CurrentElementOffset") && option.I()) {
          if (this.emitText)
            return (elementStart).ToString();
          else
            return (discardedLength + elementStart).ToString();
      }
      else if (option.F("ValidateLessThanSign")) {
          if (option.I())
            return (this.validateLessThan).ToString();
          this.validateLessThan = option.L();
      }
      else if (option.F("AllowReservedCharacters")) {
          // Returns the literal text that bool.ToString produces, matching the other branches.
          if (option.I())
            return allowReservedCharacters ? "True" : "False";
          this.allowReservedCharacters = option.L();
      }
      else if (option.F("TreatEntityAsText")) {
          if (option.I())
            return this.IsTreatEntityAsText().ToString();
          this.SetTreatEntityAsText(option.L());
      }
      else {
          return base.ApplyOption(option);
      }
      return "";
    }

    protected internal bool IsPreserveWhitespace() {
        bool retValue;
        retValue = preserveWhitespace;
        return retValue;
    }

    protected internal void SetPreserveWhitespace(bool value) {
        preserveWhitespace = value;
    }

    protected internal bool IsTreatEntityAsText() {
        bool retValue;
        retValue = treatEntityAsText;
        return retValue;
    }

    protected internal void SetTreatEntityAsText(bool value) {
        treatEntityAsText = value;
    }

    protected internal bool IsUseNameTable() {
        bool retValue;
        retValue = useNameTable;
        return retValue;
    }

    protected internal void SetUseNameTable(bool value) {
        useNameTable = value;
    }

    protected internal bool IsCacheContent() {
        bool retValue;
        retValue = cacheContent;
        return retValue;
    }

    protected internal void SetCacheContent(bool value) {
        cacheContent = value;
    }

    protected internal bool IsCollectAttributes() {
        bool retValue;
        retValue = collectAttributes;
        return retValue;
    }

    protected internal void SetCollectAttributes(bool value) {
        collectAttributes = value;
    }

    protected internal int GetContentMode() {
        int retValue;
        retValue = contentMode;
        return retValue;
    }

    protected internal void SetContentMode(int value) {
        contentMode = value;
    }

    /// <summary>
    /// Splits at the first colon, so "ns:urn:x" gives prefix ns and namespace "urn:x"; a string
    /// without a colon is ignored. When recordNamespaceDecls is set, the binding is also added to
    /// namespaceDecls.
    /// </summary>
    public void AddNamespaceDeclaration(string declaration) {
        int colonIndex = declaration.IndexOf(":", StringComparison.Ordinal);
        if (colonIndex > -1) {
      string prefix = StringHelper.II(declaration, 0, colonIndex);
      string name = StringHelper.Aw(declaration, colonIndex + 1);
      NamespaceBinding addAttr = new NamespaceBinding(name, prefix);

      if (recordNamespaceDecls)
        namespaceDecls.Add(addAttr);

      // With no open elements the binding goes onto the namespace stack, where later prefix
      // lookups find it. With open elements it is not pushed; instead, every open TagInfo whose v
      // equals the prefix and whose x is empty gets x set to the name.
      int NSSize = prefixStack.Count;
      if (NSSize > 0) {
        IEnumerator  contentIterator = prefixStack.GetEnumerator();
        TagInfo currentNSPrefix = null;
        while (contentIterator.MoveNext() ) {

          currentNSPrefix = (TagInfo)(contentIterator.Current);

          if (currentNSPrefix.v.Equals(prefix) && currentNSPrefix.x.Equals("") ) {
        currentNSPrefix.x = name;
          }
        }
      }
      else {
        namespaceStack.V(addAttr);
      }
    }
    }

    public bool IsResolveXPathOnSet() {
        bool retValue;
        retValue = resolveXPathOnSet;
        return retValue;
    }

    public void SetResolveXPathOnSet(bool value) {
        resolveXPathOnSet = value;
    }

    /// <summary>
    /// Sets or clears bit 0x01 and leaves the element-prefix bit unchanged.
    /// </summary>
    public void SetIgnoreBadAttributePrefixes(bool value) {
        errorFlags = (value) ? errorFlags | 0x01 : errorFlags & (~0x01);
    }

    public bool IsIgnoreBadAttributePrefixes() {
        bool retValue;
        retValue = ( (errorFlags & 0x01) != 0);
        return retValue;
    }

    /// <summary>
    /// Sets or clears bit 0x02 and leaves the attribute-prefix bit unchanged.
    /// </summary>
    public void SetIgnoreBadElementPrefixes(bool value){
        errorFlags = (value) ? errorFlags | 0x02 : errorFlags & (~0x02);
    }

    public bool IsIgnoreBadElementPrefixes() {
        bool retValue;
        retValue = ( (errorFlags & 0x02) != 0);
        return retValue;
    }

    /// <summary>
    /// Returns the raw span of the construct just reported; the offsets are buffer-relative and
    /// move when DiscardProcessed runs.
    /// </summary>
    public string GetRawText() {
        string _retVal = buffer.ToString(rawStart, rawEnd - rawStart);
        return _retVal;
    }

    public string GetValueText() {
        string _retVal = buffer.ToString(textStart, textEnd - textStart);
        return _retVal;
    }

    public string GetNameText() {
        string _retVal= buffer.ToString(tokenStart, tokenEnd - tokenStart);
        return _retVal;
    }

    /// <summary>
    /// If the value contained entities, the literal text after the last entity is passed to
    /// valueBuilder.pd and valueBuilder.c() is returned. Otherwise the token span is returned, or
    /// empty when tokenEnd is not past tokenStart.
    /// </summary>
    public string GetPendingValue() {
        string _retVal;
        if (hasEscapedValue) {
            if (tokenStart < tokenEnd)
                valueBuilder.pd(buffer.ToString(tokenStart, tokenEnd - tokenStart));
            _retVal = valueBuilder.c();
        } else
            _retVal = (tokenEnd <= tokenStart) ? "" :
                      buffer.ToString(tokenStart, tokenEnd - tokenStart);
        return _retVal;
    }

    /// <summary>
    /// Slices from _st up to but excluding _end, in current buffer offsets.
    /// </summary>
    public string GetTextRange(int _st, int _end) {
        string _retVal = buffer.ToString(_st, _end - _st);
        return _retVal;
    }

    /// <summary>
    /// Creates the collections that ResetState and the scanner later clear and fill, so it runs
    /// only from the constructor.
    /// </summary>
    private void Init() {
        openElements = new NodeList();
        namespaceStack = new NamespaceStack();
        attributes = new NodeList();
        namespaceDecls = new NodeList();
        ResetState();
    }

    // clears all buffers used
    private void ResetState() {
        // Back to plain-text state with all offsets at zero, matching the new empty buffer created
        // below.
        state = 0;
        inScript = false;
        currentTag = "";
        attributeName = "";
        position = 0;
        elementStart = 0;
        rawStart = 0;
        rawEnd = 0;
        discardedLength = 0;
        textStart = 0;
        textEnd = 0;
        tokenStart = 0;
        tokenEnd = 0;
        entityStart = 0;
        entityEnd = 0;
        openElements.Clear();
        namespaceStack.E();
        domRoot = null;
        currentNode = null;
        attributes.Clear();
        namespaceDecls.Clear();
        // A new name table and buffer per reset, so no name or offset from the previous document
        // survives.
        nameTable = new StringNameTable();
        buffer = new StringBuilder();
        q("utf-8");
    }

    // find value of attribute
    internal string GetAttributeValue(string tag) {
        int i = 0;
        for (; i < attributes.O(); i++) {
            AttributeInfo entry = (AttributeInfo)attributes.U(i);
            if (entry.n().Equals(tag)) {
                return (entry.Y());
            }
        }
        // A missing name yields empty, or ParseException 107 when errorOnEmptyAttr is set.
        if (errorOnEmptyAttr)
          throw new ParseException(107, "Attribute does not exist.");
        return ("");
    }

    public string GetAttribute(string tag) {
      string retValue = GetAttributeValue(tag);
      return retValue;
    }

    public void WriteString(string _str) {
        AppendString(_str);
    }

    public void WriteCharBuffer(char[] _buff, int _loff, int _len) {
        AppendChars(_buff, _loff, _len);
    }

    /// <summary>
    /// Same as FinishParse: pending text is flushed, then everything is reset.
    /// </summary>
    public void Restart() {
        this.FinishParse();
    }

    // search by a tag name
    public bool HasXPath(string tag) {
      bool retValue = IsXPathMatch(tag);
      return retValue;
    }

    /// <summary>
    /// Unlike TrySelectNode, this returns false instead of throwing when no DOM has been built;
    /// null, empty and "." are also false.
    /// </summary>
    public bool CanSelectNode(string _Path) {
      if (_Path != null && _Path.Equals("") != true && _Path.Equals(".") != true && domRoot != null) {
        return TrySelectNode(_Path);
      }
      else
        return false;
    }

    public void SetEmitText(bool value) {
        emitText = value;
    }

    public bool IsEmitText() {
        bool retValue;
        retValue = emitText;
        return retValue;
    }

    // get a reference to the attribute collection
    public NodeList GetAttributes() {
        NodeList retValue = attributes;
        return retValue;
    }

    /// <summary>
    /// Stores namespace URI, prefix, local name and value as one AttributeInfo; order of addition
    /// is kept.
    /// </summary>
    internal void AddAttribute(string _uri, string prefix, string tag, string val) {
        attributes.Add(new AttributeInfo(_uri, prefix, tag, val));
    }

    // get a reference to the node attributes collection
    public NodeList GetChildNodes() {
        NodeList retValue;
        if (currentNode == null)
            retValue = new NodeList();
        else
            retValue = currentNode.I();
        return retValue;
    }

    // get a reference to the namespace collection
    public NodeList GetNamespaceDecls() {
        NodeList retValue = namespaceDecls;
        return retValue;
    }

    public string GetNameStartChars() {
        string retValue = (nameStartChars == null ? "" : nameStartChars);
        return retValue;
    }

    /// <summary>
    /// Each character gets bits 2 and 4, so it may both start and continue a name; null or empty
    /// input changes nothing. The change lasts for this instance.
    /// </summary>
    public void SetNameStartChars(string _firstCharacter) {
      int index;
        if (_firstCharacter == null  ||  _firstCharacter.Length == 0)
            return;

        EnsureOwnCharTable();
        // change the character type for the first character to be a valid part of an element name.
        for (index = 0; index < _firstCharacter.Length; index++)
            charTypes[_firstCharacter[index]] |= 0x6;

        nameStartChars = _firstCharacter;
    }

    public string GetNameChars() {
        string retValue = (nameChars == null ? "" : nameChars);
        return retValue;
    }

    /// <summary>
    /// Adds only the continuation bit 4, so these characters may follow the first character of a
    /// name but not begin one.
    /// </summary>
    public void SetNameChars(string _rootFirstCharacter) {
      int index;
        if (_rootFirstCharacter == null || _rootFirstCharacter.Length == 0)
            return;

        EnsureOwnCharTable();
        for (index = 0; index < _rootFirstCharacter.Length; index++)
            charTypes[_rootFirstCharacter[index]] |= 0x4;

        nameChars = _rootFirstCharacter;
    }

    public bool IsAllowLeadingDigit() {
        bool retValue;
        retValue = allowLeadingDigit;
        return retValue;
    }

    /// <summary>
    /// Setting true marks the ten digit entries as name starts in this instance's private table, so
    /// a name such as "1a" is scanned as a tag.
    /// </summary>
    public void SetAllowLeadingDigit(bool value) {
      int index;
        if (value) {
            EnsureOwnCharTable();
            // change the character type for the digits to be a valid part of an element name.
            for (index = 0x30; index < 0x3A; index++)
                charTypes[index] |= 0x2;
        }
        allowLeadingDigit = value;
    }

    public bool IsNormalizeNewlines() {
        bool retValue;
        retValue = normalizeNewlines;
        return retValue;
    }

    public void SetNormalizeNewlines(bool value) {
        normalizeNewlines = value;
    }

    /// <summary>
    /// Building a DOM needs strict parsing and retained text, so true forces both on. False also
    /// turns text emission off, which lets DiscardProcessed trim the buffer, and leaves strictMode
    /// unchanged.
    /// </summary>
    public void SetBuildDom(bool value) {
        buildDom = value;
        if (value) {
            strictMode = true;
            emitText = true;
        }
        else emitText = false;
    }

    public void SetStrictMode(bool value) {
      strictMode = value;
    }

    public int GetPosition() {
        int retValue;
        retValue = position;
        return retValue;
    }

    /// <summary>
    /// Appending clears the XPath cache, because new input can change the tree. Advance then scans
    /// exactly the new characters: with 10 characters already scanned and a 5-character chunk,
    /// positions 10 to 14 are scanned.
    /// </summary>
    public void AppendString(string _str) {
        lastXPath = "";
        if (emitText) {
            buffer.Append(_str);
        } else {
            // Discarding runs before the append, so only already consumed input is removed and all
            // offsets, including position, are shifted before the new end is computed.
            DiscardProcessed();
            buffer.Append(_str);
        }

        Advance(position + _str.Length);
    }

    /// <summary>
    /// A null array or negative offset is ignored. A length running past the array is clamped: a
    /// 100-character array with offset 90 and length 20 appends 10.
    /// </summary>
    public void AppendChars(char[] _buff, int _loff, int _len) {
        if (_buff == null  ||  _loff < 0)
          return;

        lastXPath = "";
        if (_loff + _len > _buff.Length)
          _len = _buff.Length - _loff;

        if (emitText)
            buffer.Append(_buff, _loff, _len);
        else {
          DiscardProcessed();
          buffer.Append(_buff, _loff, _len);
        }
        lastXPath = "";
        Advance(position + _len);
    }

    // Reset by clearing the buffer and all the indices
    public void FinishParse() {
        // When no text span is pending and the scanner is in text, after-markup or text-entity
        // state, textEnd is extended to position so trailing characters are reported by the flush
        // below.
        if (!(textStart < textEnd  ||  (state != 8 && state != 0 && state != 14))) {
            textEnd = position;
        }
        FlushText(0);
        ResetState();
        currentXPath = "";
        lastXPath = "";
        lastXPathNode = null;
        a((Exception)null);
    }

    /// <summary>
    /// Slices the buffer from currentNode.v up to currentNode.Q, which EndElement sets to position.
    /// The result is empty without a node or with emitText off, since discarding could have removed
    /// that text.
    /// </summary>
    public string GetElementValue() {
        string retValue;
        if (currentNode == null || emitText == false)
            retValue = "";
        else
            retValue = GetTextSpan(currentNode.v, currentNode.Q);
        return retValue;
    }

    /// <summary>
    /// Slices from currentNode.A up to currentNode.o, which EndElement sets; the same emitText rule
    /// as GetElementValue applies.
    /// </summary>
    public string GetElementRawContent() {
        string retValue;
        if (currentNode == null || emitText == false)
            retValue = "";
        else
            retValue = GetTextSpan(currentNode.A, currentNode.o);
        return retValue;
    }

    public string GetTextSpan(int _st, int _end) {
        string _retVal = buffer.ToString(_st, _end - _st);
        return _retVal;
    }

    public string GetNodePrefix() {
        string retValue;
        if (currentNode == null)
            retValue = "";
        else
            retValue = currentNode.P();
        return retValue;
    }

    public string GetNodeName() {
        string retValue;
        if (currentNode == null)
            retValue = "";
        else
            retValue = currentNode.Y();
        return retValue;
    }

    /// <summary>
    /// Empty when there is no current node or it has no n() parent.
    /// </summary>
    public string GetParentNodeName() {
        string retValue;
        if (currentNode == null  ||  currentNode.n() == null)
            retValue = "";
        else
            retValue = currentNode.n().P();
        return retValue;
    }

    /// <summary>
    /// 0 when no node is current; otherwise the node's F() value.
    /// </summary>
    public int GetNodeDepth() {
        int retValue;
        if (currentNode == null)
            retValue = 0;
        else
            retValue = currentNode.F();
        return retValue;
    }

    public string GetNodeText() {
        string retValue;
        if (currentNode == null)
            retValue = "";
        else
            retValue = currentNode.U();
        return retValue;
    }

    /// <summary>
    /// Returns the text that PushText, FlushText and EndEvdeFen appended to the node's ene while it
    /// was current.
    /// </summary>
    public string GetNodeValueString() {
        string retValue;
        if (currentNode == null)
            retValue = "";
        else
            retValue = currentNode.ene.ToString();
        return retValue;
    }

    public string GetCurrentXPath() {
        string retValue = currentXPath;
        return retValue;
    }

    // returns true if a node is found for the supplied XPath expression
    public bool IsXPathMatch(string _Path) {
        // Null, empty and "." are rejected first, and without a DOM the result is false rather
        // than an exception.
        if (_Path != null && _Path.Equals("") != true && _Path.Equals(".") != true) {
            if (this.domRoot != null) {
                return ((FindXPathNode(_Path) != null) ? true : false);
            }
        }
        return false;
    }

    // function tries to find XML node based on the supplied XPath expression
    public ElementNode FindXPathNode(string _Path) {
        ElementNode current_node;
        // Only absolute paths use the cache, because a relative path depends on currentNode, which
        // may have moved since.
        if (_Path.Equals(lastXPath) && lastXPath.StartsWith("/", StringComparison.Ordinal)) {
      return lastXPathNode;
    }
        lastXPath = _Path;
        bool startsFromRoot = false;
        // A leading slash is stripped and the search starts at domRoot; a relative path starts at
        // currentNode, or at domRoot when no node is current.
        if (_Path.StartsWith("/", StringComparison.Ordinal)) {
            startsFromRoot = true;
            _Path = StringHelper.Aw(_Path, 1);
        }

        current_node = null;
        if (startsFromRoot == false && currentNode != null )
            current_node = currentNode;
        else
            current_node = domRoot;

        // The path is split on '/'. When split.x() is false or there is no start node, the start
        // node itself, possibly null, is cached and returned.
        PathSegments split = new PathSegments  (_Path, "/");
        if (split.x() && current_node != null) {
            current_node = current_node.k(split, startsFromRoot);
        }

        lastXPathNode = current_node;
        return (current_node);
    }

    // set XPath property - invalid XPath cause exception
    public void ValidateXPath(string _Path) {
        if (_Path == null || _Path.Equals("") || _Path.Equals("."))
            return;

        // A path that matches nothing raises 207; when no DOM exists, TrySelectNode throws 210
        // first.
        if (!TrySelectNode(_Path)) {
            throw new ParseException(207, "Invalid XPath.");
        }
    }

    // function returns true if _Path is a valid XPath expression
    public bool TrySelectNode(string _Path) {
    if (_Path != null && _Path.Equals("") != true && _Path.Equals(".") != true) {
            if (domRoot == null) {
                throw new ParseException(210, "DOM tree unavailable (set BuildDOM to true and reparse).");
            }

            // A match becomes currentNode, and the attributes and namespaceDecls fields are
            // rebound to the node's enb and C, so GetAttribute and GetNamespaceDecls then answer
            // for that node. currentXPath becomes the node's g() when resolveXPathOnSet is set,
            // else the path as given.
            ElementNode pCache = FindXPathNode(_Path);
            if (pCache != null) {
                currentNode = pCache;
                attributes = currentNode.enb;
                namespaceDecls = currentNode.C;
                if (resolveXPathOnSet)
                  _Path = pCache.g();
                currentXPath = _Path;
            }
            return (pCache != null);
        }
        return false;
    }

    // Private Methods
    private bool IsLenient() {
        return !strictMode || allowReservedCharacters;
    }

    /// <summary>
    /// Reports resolved entity text as ordinary text, appends it to the current DOM node, then
    /// marks both the raw and text spans consumed.
    /// </summary>
    private void PushText(string _s) {
        if (_s.Length <= 0)
            return;                // do not push empty string

        NotifyText(_s);

        if (buildDom && currentNode != null)
            currentNode.ene += _s;

        rawStart = rawEnd;
        textStart = textEnd;
    }

    /// <summary>
    /// markupEnd selects how pending text is reported. 0 sends all of it to NotifyText. 1 sends it
    /// as a segment, used for whitespace after markup. 2 splits text before a '&lt;' into text and
    /// a trailing-whitespace segment. 3 reports text up to its trailing whitespace at a line feed.
    /// </summary>
    private void FlushText(int markupEnd) {
      string chs;
      int tmp;

      // With nothing pending, the text start moves to position, except in state 8 without
      // preserveWhitespace, where it stays at the markup end so ScanAfterMarkup can report the
      // skipped whitespace as a segment.
      if (textStart >= textEnd) {
        if (preserveWhitespace || state != 8) {
          textStart = position;
        }

        return;
      }

      switch( markupEnd ) {
        case 0:
          chs = GetValueText();
          NotifyText( chs );

          if (buildDom && currentNode != null) {
            currentNode.ene += chs;
          }
          break;

        case 1:
          NotifyTextSegment(GetValueText());
          break;

        case 2:
          // push the text, then the trailing whitespace before '<' as a segment
          tmp = textEnd;

          // Only the trailing whitespace is split off: "abc  " before '<' gives text "abc" and
          // segment "  ". With whitespace preserved nothing is trimmed, the segment is empty, and
          // all of the text goes to NotifyText.
          if (!preserveWhitespace) {
            while (tmp > textStart && (charTypes[buffer[tmp-1]] & 0x1) != 0)
              --tmp;
          }
          if (tmp > textStart) {
            chs = buffer.ToString( textStart, tmp - textStart );
            NotifyText( chs );
            if (  buildDom  &&  currentNode != null )
              currentNode.ene += chs;
          }

          if (tmp < textEnd)
            NotifyTextSegment(buffer.ToString(tmp, textEnd - tmp));
          break;

        case 3:
          // push all chars except the trailing whitespace
          tmp = textEnd;

          while (tmp > textStart && (charTypes[buffer[tmp-1]] & 0x1) != 0)
            --tmp;

          if ( tmp > textStart ) {
            chs = buffer.ToString( textStart, tmp-textStart );
            NotifyText( chs );
            rawStart = rawEnd;
            if (  buildDom  &&  currentNode != null  )
              currentNode.ene += chs;
          }
          // Returns without moving textStart to textEnd: the trimmed whitespace, line feed
          // included, stays pending and leads the next report.
          textStart = tmp;
          return;
      }

      rawStart = rawEnd;
      textStart = textEnd;
    }

    /// <summary>
    /// Matches the five predefined names by exact length and letters. A '#' followed by 'x' hands
    /// the remaining characters to StringHelper.LH; a '#' alone hands the rest to int.Parse as
    /// decimal. Any other name, or a numeric form that throws, adds nothing, and ResolveEntity then
    /// keeps the entity as written.
    /// </summary>
    private void DecodeEntity(StringBuilder source, int start, int end, TextBuilder output) {
        int length = end - start;
        if (length == 2 && source[start] == 'l' && source[start + 1] == 't') {
            output.pd('<');
        } else if (length == 2 && source[start] == 'g' && source[start + 1] == 't') {
            output.pd('>');
        } else if (length == 3 && source[start] == 'a' && source[start + 1] == 'm' && source[start + 2] == 'p') {
            output.pd('&');
        } else if (length == 4 && source[start] == 'a' && source[start + 1] == 'p' && source[start + 2] == 'o' && source[start + 3] == 's') {
            output.pd('\'');
        } else if (length == 4 && source[start] == 'q' && source[start + 1] == 'u' && source[start + 2] == 'o' && source[start + 3] == 't') {
            output.pd('"');
        } else if (length > 0 && source[start] == '#') {
            try {
                if (source[start + 1] == 'x')
                    output.pd((char)StringHelper.LH(source.ToString(start + 2, end - (start + 2))));
                else
                    output.pd((char)int.Parse(source.ToString(start + 1, end - (start + 1))));
            } catch (Exception) {
            }
        }
    }

    /// <summary>
    /// Decodes only with a DOM or contentMode 1. When nothing was decoded, the entity is rebuilt as
    /// '&amp;' plus its name, plus ';' only if that was the terminator: "&amp;foo;" stays
    /// "&amp;foo;", while "&amp;foo " yields "&amp;foo" and the space is rescanned as text.
    /// </summary>
    private string ResolveEntity( char ch ) {
        TextBuilder   ret_buf = new TextBuilder ( 16 );

        if (buildDom || contentMode == 1)
            DecodeEntity( buffer, entityStart, entityEnd, ret_buf );

        if (ret_buf.F() == 0) {
            string str = GetTextRange(entityStart, entityEnd);

            // In strict parsing, an undecoded name for which StringHelper.LV returns true raises
            // 204; the message shows the character just before the name, which is the '&'.
            if (!IsLenient() && StringHelper.LV(str))
                throw new ParseException(204, "Unescaped character " + buffer[entityStart - 1] + " in the XML");

            ret_buf.pd('&');
            ret_buf.pd(str);
            if ( ch == ';')
                ret_buf.pd(ch);
        }

        // Unless cacheContent is set, the handler may rewrite the result through NotifyEntity
        // before it is returned.
        if (!cacheContent)
        {
            string _name = GetTextRange(entityStart, entityEnd);
            NotifyEntity(_name, ret_buf);
        }

        return ( ret_buf.c() );
    }

    /// <summary>
    /// The name comes from nameTable.L over the token span. In strict mode it is also handed to
    /// openElements.E, and EndElement later throws 201 unless openElements.t() equals the closing
    /// name.
    /// </summary>
    private void ReadTagName() {
        currentTag = nameTable.L(buffer, tokenStart, tokenEnd);
        tokenStart = position;
        attributeName = "";
        if (strictMode) {
            namespaceStack.W();
            openElements.E(currentTag);
        }
    }

    private void ReadAttributeName() {
        attributeName = nameTable.L(buffer, tokenStart, tokenEnd);
        tokenStart = position;
    }

    /// <summary>
    /// In strict mode any name beginning with "xmlns" becomes a namespace binding: "xmlns:p" binds
    /// prefix p, and every other such name binds the empty prefix. The binding goes to
    /// namespaceDecls when recordNamespaceDecls is set and onto the namespace stack. Attributes
    /// already collected whose g() equals that prefix get t(val).
    /// </summary>
    private void EndAttribute() {
        string val;

      if (strictMode && attributeName.StartsWith("xmlns", StringComparison.Ordinal))
      {
          string prefix;
          prefix = "";
          int colon = attributeName.IndexOf(":", StringComparison.Ordinal);
          if (colon > 0)
            prefix = StringHelper.Aw(attributeName, colon + 1);

          val = GetNameText();
          NamespaceBinding attr = new  NamespaceBinding(val, prefix);
          if ( recordNamespaceDecls )
            namespaceDecls.Add(attr);
          namespaceStack.V(attr);
          for (int i=0; i < attributes.O(); i++) {
              AttributeInfo currAttr = (AttributeInfo)(attributes.g(i));
            if (currAttr != null && prefix.Equals(currAttr.g()) ) {
                currAttr.t(val);
            }
          }
          NotifyNamespaceDecl(prefix, val);
      }
      else {
        // Ordinary attributes go to NotifyDeclaredAttribute when collectAttributes is set;
        // otherwise they enter the attributes list with their prefix resolved.
        if (collectAttributes) {
            NotifyDeclaredAttribute(attributeName, GetPendingValue());
        }
        else {
            TagInfo tag;
            try {
              // A ParseException from prefix resolution is caught here, and the attribute is kept
              // under its full name through the one-argument TagInfo.
              tag = CreateAttributeTag(attributeName);
            }
            catch (ParseException) {
              tag = new TagInfo(attributeName);
            }
            AddAttribute(tag.eng, tag.x, tag.v, GetPendingValue());
        }
      }
      attributeName = "";
      tokenStart = position;
      // Clearing the flag makes the next attribute value start from plain token text rather than
      // from valueBuilder.
      hasEscapedValue = false;
    }

    /// <summary>
    /// A self-closing tag is a start immediately followed by an end, both with isEndTag true, so
    /// EndElement reuses currentTag instead of reading a token.
    /// </summary>
    private void EndEmptyElement() {
        StartElement(true);
        EndElement(true);
    }

    /// <summary>
    /// position is just past '&gt;', so position - 2 is the character before it; a '/' there means
    /// the tag closes itself.
    /// </summary>
    private void FinishStartTag() {
        if (buffer[position - 2] == '/') {
            EndEmptyElement();
        } else {
            StartElement(false);
        }
    }

    /// <summary>
    /// In strict mode the prefix is resolved through LookupElementTag, which also pushes onto
    /// prefixStack; in DOM-only mode the name is wrapped without a URI; with neither, the handler
    /// gets an empty URI.
    /// </summary>
    private void StartElement( bool isEndTag ) {
        TagInfo tag;
        if (currentTag.Length == 6 && StringHelper.Au("SCRIPT", currentTag)) {
            inScript = true;
        }

        if (buildDom || strictMode) {
            if (strictMode) {
                tag = LookupElementTag(currentTag, true);
            }
            else {
                tag = new TagInfo(useNameTable ? currentTag : GetLocalName(currentTag));
            }

            NotifyStartElement(tag.x, tag.eng, currentTag, isEndTag);
            if (buildDom) {
                // The new ElementNode receives the current attributes and namespace lists plus
                // elementStart and position, then becomes currentNode. A node whose n() is null
                // becomes domRoot; any other node is passed to its n().R.
                currentNode = new ElementNode(currentNode, tag, attributes, namespaceDecls, elementStart, position);
                if (currentNode.n() == null) {
                    domRoot = currentNode;
                } else {
                    currentNode.n().R(currentNode);
                }
                // When the last lookup found nothing, the remembered path is cleared so the same
                // path is searched again now that the tree has grown.
                if ( lastXPathNode == null  &&  lastXPath != null  &&  lastXPath.Length > 0 )
                    lastXPath = "";
            }
        } else {
            NotifyStartElement( "", (useNameTable ? currentTag : GetLocalName(currentTag)), currentTag, isEndTag );
        }

        rawStart = rawEnd;
    }

    /// <summary>
    /// Text is flushed first, so element content is reported before the end event. For an explicit
    /// end tag (isEndTag false) the name is read from the token span; for a self-closed element it
    /// is currentTag.
    /// </summary>
    private void EndElement( bool isEndTag ) {
        FlushText(0);
        string    tmp = isEndTag  ?  currentTag  :  nameTable.L(buffer, tokenStart, tokenEnd);

        TagInfo  tag_end;
        if (inScript && StringHelper.Au(tmp, "SCRIPT")) {
            inScript = false;
        }

        if (buildDom || strictMode) {
            if( strictMode ) {
                tag_end = LookupElementTag(tmp, false);
            }
            else {
                tag_end = new TagInfo(useNameTable ? tmp : GetLocalName(tmp));
            }

            if (buildDom && currentNode != null) {
                // Q becomes position. o becomes A for a self-closed element, and otherwise
                // elementStart, which is the '<' of the end tag.
                currentNode.Q = position;
                if ( isEndTag ) {
                    currentNode.o = currentNode.A;
                }
                else {
                    currentNode.o = elementStart;
                }

                // With whitespace preserved, a node whose E() is empty and whose span from A to o
                // holds only whitespace gets that whitespace through V(s).
                if (preserveWhitespace && currentNode.E().Length == 0 && currentNode.o > currentNode.A)
                {
          bool lbNoText = true;
          for (int ii = currentNode.A ; lbNoText && ii < currentNode.o ; ii++)
            if ((charTypes[buffer[ii]] & 0x1) == 0) {
              lbNoText = false;
            }
          string s = GetTextSpan(currentNode.A, currentNode.o);
          if (lbNoText)
            currentNode.V(s);
                }
            }

            // The parent is read before the end notification. The root has no parent, so
            // currentNode stays on the root after the document closes, and later relative XPath
            // lookups start there.
            ElementNode prevOde = currentNode == null ? null : currentNode.n();
            NotifyEndElement( tag_end.x, tag_end.eng, tmp, isEndTag );

            if (buildDom && prevOde != null )
                currentNode = prevOde;
            if (strictMode) {
                // Closing with openElements.L() true, or with a name different from
                // openElements.t(), throws 201. The comparison uses Equals, so case matters.
                if (openElements.L() || !tmp.Equals(openElements.t())) {
                    throw new ParseException(201, "Unbalanced element tag: " + tmp);
                }
                openElements.V(openElements.O() - 1);
                // Each binding from namespaceStack.t() is reported through NotifyEndNamespace with
                // its b() value, then namespaceStack.U() runs.
                List<NamespaceBinding> bindings = namespaceStack.t();
                if (bindings != null) {
                    for (int i = 0; i < bindings.Count; i++) {
                        NotifyEndNamespace(bindings[i].b());
                    }
                }
                namespaceStack.U();
            }
        } else {
            NotifyEndElement( "", useNameTable ? tmp : GetLocalName(tmp), tmp, isEndTag );
        }

        tokenStart = position;
        rawStart = rawEnd;
    }

    /// <summary>
    /// Reports the comment body, which excludes the dashes, after any pending text.
    /// </summary>
    private void EndComment() {
        FlushText(0);
        NotifyComment(GetNameText());
        rawStart = rawEnd;
    }

    /// <summary>
    /// The body lies between '&lt;?' and '?&gt;'. Text after its first space is matched pair by
    /// pair, and the value of a name passing StringHelper.Au against "encoding" is stored in
    /// declaredEncoding, so encoding="utf-8" stores utf-8.
    /// </summary>
    private void EndXmlDeclaration() {
        FlushText(0);

        string xml;
        xml = tokenStart < tokenEnd  ?  GetTextRange(tokenStart, tokenEnd)  :  "";

        int verStart = xml.IndexOf(" ", StringComparison.Ordinal);
        if (verStart > -1) {
            string    encoding = StringHelper.Aw(xml, verStart + 1);

            MatchResult m = xmlDeclAttributePattern.D(encoding);

            if (m.E()) {
                do {
                    string AttrName = m.O(1);
                    string val = m.O(3);
                    if (StringHelper.Au(AttrName, "encoding")) {
                      declaredEncoding = val;
                    }
                    if (collectAttributes) {
                        NotifyDeclaredAttribute(AttrName, val);
                    } else {
                        // Without collectAttributes, the pairs are in the attributes list only
                        // while NotifyXmlDecl runs; they are cleared right after it.
                        attributes.Add(new AttributeInfo(AttrName, "", "", val));
                    }
                } while (m.b());
            }
        }

        NotifyXmlDecl(xml);
        if (collectAttributes == false)
          attributes.Clear();

        rawStart = rawEnd;
        tokenStart = position;
    }

    /// <summary>
    /// Reports everything between '&lt;!' and the closing '&gt;', including any internal subset, as
    /// one string.
    /// </summary>
    private void EndDocType() {
        FlushText(0);
        NotifyDocType(GetNameText());
        rawStart = rawEnd;
    }

    /// <summary>
    /// Reports a '&lt;![' section: the trimmed name token is the name, and the bracketed content
    /// from state 24, when present, is the data. For the name EVDEFEN with a DOM, the data is also
    /// appended to the current node's text.
    /// </summary>
    private void EndEvdeFen() {
        string str = GetNameText();
        string data = "";
        if (textEnd > textStart) {
            data = GetValueText();
        }
        NotifyProcessingInstruction(str.Trim(), data);
        if ( buildDom  &&  str.Equals("EVDEFEN")  &&  currentNode != null)
            currentNode.ene += data;

        rawStart = rawEnd;
        textStart = position;
        tokenStart = position;
    }

    /// <summary>
    /// A start tag builds a TagInfo and pushes it. An end tag peeks and pops only when the top's l
    /// equals the name; on a mismatch it builds a fresh TagInfo without popping. Peeking an empty
    /// stack is turned into ParseException 201.
    /// </summary>
    private TagInfo LookupElementTag(string _tagName, bool tagStart) {
      TagInfo tag = null;
      if ( tagStart ) {
        tag = CreateElementTag(_tagName);
        prefixStack.Push(tag);
      } else {
        try {
          tag = prefixStack.Peek();
        } catch (Exception) {
          throw new ParseException(201, "Unbalanced element tag: " + _tagName);
        }
        if (tag.l.Equals(_tagName)) {
          prefixStack.Pop();
        } else {
          tag = CreateElementTag(_tagName);
        }
      }

      return (tag);
    }

    /// <summary>
    /// Splits at the first colon, so "a:b" gives prefix a and local name b; a colon at index 0
    /// counts as no prefix. The empty prefix is resolved too, like any other.
    /// </summary>
    private TagInfo CreateElementTag(string _tagName) {
        string strTagName;
        string tagPrefix;
        int csn = _tagName.IndexOf(':');

        if (csn > 0) {
            strTagName = StringHelper.Aw(_tagName, csn + 1);
            tagPrefix = StringHelper.II(_tagName, 0, csn);
        } else {
            strTagName = _tagName;
            tagPrefix = "";
        }

        string uri = ResolveElementPrefix(tagPrefix);
        return new TagInfo( tagPrefix, strTagName, uri, _tagName );
    }

    // function returns URI for element prefix in the current context
    private string ResolveElementPrefix(string prefix) {
        // Every element prefix, the empty one included, needs a binding from namespaceStack.c.
        // Without one, bit 0x02 decides between throwing 202 and reporting through RaiseError and
        // using an empty URI.
        NamespaceBinding uri = namespaceStack.c(prefix);
        if (uri == null) {
            string ErrMsg = "Unknown element prefix (can't find namespace).";
            if (!IsIgnoreBadElementPrefixes())
                throw new ParseException(202,  ErrMsg );
            RaiseError(202, ErrMsg);
            return "";
        }
        return uri.b();
    }

    // returns namespace associated with attribute's prefix.
    private string ResolveAttributePrefix(string prefix) {
        NamespaceBinding prefixUri;
        string uri;

        if (prefix == null ||  prefix.Length == 0) {
          uri = "";
        }
        else {
          prefixUri = namespaceStack.c(prefix);
          if (prefixUri == null) {
              string ErrMsg = "Unknown attribute prefix (can't find namespace).";
              if (!IsIgnoreBadAttributePrefixes())
                  throw new ParseException(203,  ErrMsg );
              RaiseError(203, ErrMsg);
              uri = "";
          } else {
              uri = prefixUri.b();
          }
        }
        return uri;
    }

    // returns local name w/o prefix
    private string GetLocalName(string _str) {
        int idx = _str.IndexOf(':');
        if (idx > 0) {
          return StringHelper.Aw(_str, idx + 1);
        }
        else return _str;
    }

    /// <summary>
    /// Removes consumed characters from the front of buffer. In text state with pending text
    /// starting before rawStart, only the characters before textStart go, so that text survives;
    /// otherwise the first rawStart characters go.
    /// </summary>
    private void DiscardProcessed() {
        int count;
        if (state == 0 && textStart < rawStart) {
            buffer.Remove(0, textStart);
            rawStart = textStart;
            discardedLength += textStart;
        } else if (rawStart > 0) {
            count = rawStart < buffer.Length ? rawStart : buffer.Length;
            buffer.Remove(0, count);
            discardedLength += count;
        }

      // Shifts every offset down by the removed amount, clamping to 0 any that fell inside the
      // removed part: with 120 removed, position 150 becomes 30.
      if (rawStart > 0) {
          tokenStart = (tokenStart < rawStart) ? 0 : tokenStart - rawStart;
          tokenEnd = (tokenEnd < rawStart) ? 0 : tokenEnd - rawStart;
          textStart = (textStart < rawStart) ? 0 : textStart - rawStart;
          textEnd = (textEnd < rawStart) ? 0 : textEnd - rawStart;
          rawEnd = (rawEnd < rawStart) ? 0 : rawEnd - rawStart;
          position = (position < rawStart) ? 0 : position - rawStart;
          elementStart = (elementStart < rawStart) ? 0 : elementStart - rawStart;
          entityStart = (entityStart < rawStart) ? 0 : entityStart - rawStart;
          entityEnd = (entityEnd < rawStart) ? 0 : entityEnd - rawStart;
          // In the preserve-whitespace DOM case, the open node's A is shifted too, so its content
          // span stays aligned with the trimmed buffer.
          if (preserveWhitespace && buildDom && currentNode != null && currentNode.o == 0 && currentNode.A >= rawStart) {
              currentNode.A -= rawStart;
          }
          rawStart = 0;
      }
    }

    /// <summary>
    /// The reserved "xml" prefix gets its fixed namespace without a lookup; any other prefix, and
    /// no prefix, goes through ResolveAttributePrefix.
    /// </summary>
    private TagInfo CreateAttributeTag( string tag ) {
        string qtag = tag;
        string uri = "";
        string prefix = "";
        int csn = qtag.IndexOf(':');

        if (csn > 0) {
            prefix = StringHelper.II(tag, 0, csn);
            if (prefix.Equals("xml")) {
                uri = "http://www.w3.org/XML/1998/namespace";
            }

            qtag = StringHelper.Aw( tag, csn + 1);
        }

        if (uri.Length == 0)
            uri = ResolveAttributePrefix(prefix);

        TagInfo pAttr = new TagInfo( prefix, qtag, uri, tag );
        return (pAttr);
    }

    /// <summary>
    /// Scans the new characters, then calls the base g() when checkPendingException is set.
    /// </summary>
    private void Advance(int end) {
        Scan(end);
        if (checkPendingException)
            g();
    }

    /// <summary>
    /// Returns false once the chunk is exhausted; callers then return with state unchanged, so the
    /// next append continues the same construct.
    /// </summary>
    private bool NextChar(int end, ref char ch) {
        if (position == end)
            return false;
        ch = buffer[position];
        position++;
        return true;
    }

    /// <summary>
    /// Each iteration reads one character and hands it to the handler for the current state.
    /// Handlers may read further through NextChar, and may step position back one so a character is
    /// rescanned in a new state. Because state persists between calls, any construct can span chunk
    /// boundaries.
    /// </summary>
    private void Scan(int end) {
        while (position != end) {
            char ch = buffer[position];
            position++;
            switch (state) {
                case 8:
                    ScanAfterMarkup(ch, end);
                    break;

                case 0:
                    ScanText(ch, end);
                    break;

                case 14:
                    ScanTextEntity(ch, end);
                    break;

                case 15:
                    ScanUnquotedEntity(ch, end);
                    break;

                case 16:
                    ScanQuotedEntity(ch, end, 11);
                    break;

                case 17:
                    ScanQuotedEntity(ch, end, 12);
                    break;

                case 21:
                    // Declaration or processing-instruction body: runs until a '>' preceded by
                    // '?', and tokenEnd excludes the "?>".
                    while (ch != '>' || buffer[position - 2] != '?') {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    rawEnd = position;
                    tokenEnd = position - 2;
                    EndXmlDeclaration();
                    state = 8;
                    break;

                // "<!-" has been seen: a second '-' starts a comment body; anything else is
                // handled as DOCTYPE-like markup in state 23.
                case 19:
                    if (ch == '-') {
                        tokenStart = position;
                        state = 20;
                        break;
                    }
                    state = 23;
                    break;

                // Comment body: skips to the next '-'.
                case 20:
                    while (ch != '-') {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    state = 30;
                    break;

                // After one '-', a second one moves to state 31; anything else returns to the
                // body.
                case 30:
                    if (ch == '-') {
                        state = 31;
                    } else {
                        state = 20;
                    }
                    break;

                // After "--". In HTML comment mode, another '-' returns to state 19, and
                // whitespace directly after "--" reports the comment while staying in this state.
                case 31:
                    if (htmlComments) {
                        if (ch == '-') {
                            state = 19;
                            break;
                        }
                        if (char.IsWhiteSpace(ch)) {
                            if( buffer[position - 3] == '-' && buffer[position - 2] == '-' ) {
                                rawEnd = position;
                                tokenEnd = position - 3;
                                EndComment();
                            }
                            break;
                        }
                    }
                    // Anything but '>' after "--" throws 204, in lenient mode as well.
                    if (ch != '>')
                        throw new ParseException(204, "Invalid XML: extra characters in comment declaration.");
                    rawEnd = position;
                    tokenEnd = position - 3;
                    EndComment();
                    textStart = position;
                    state = 8;
                    break;

                // After "<![": the name runs up to '[', and the section can also end at "]>" with
                // no content.
                case 25:
                    while (true) {
                        if (ch == '[') {
                            state = 24;
                            textStart = position;
                            tokenEnd = position - 1;
                            break;
                        }
                        if (ch == '>' && buffer[position - 2] == ']') {
                            rawEnd = position;
                            tokenEnd = position - 2;
                            EndEvdeFen();
                            state = 0;
                            break;
                        }
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    break;

                // Bracketed content runs up to "]]>", and textEnd excludes those three characters.
                case 24:
                    while (ch != '>' || buffer[position - 2] != ']' || buffer[position - 3] != ']') {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    rawEnd = position;
                    textEnd = position - 3;
                    EndEvdeFen();
                    state = 0;
                    break;

                // After "<!": '[' starts a bracketed section, '-' a possible comment, '>' an empty
                // declaration that is dropped, and anything else a DOCTYPE.
                case 22:
                    switch( ch ) {
                        case '[':
                            tokenStart = position;
                            state = 25;
                            break;

                        case '-':
                            state = 19;
                            break;

                        case '>':
                            textStart = position;
                            state = 8;
                            break;

                        default:
                            state = 23;
                            break;
                    }
                    break;

                // DOCTYPE body: runs to '>', but quoted strings and a bracketed internal subset
                // are skipped in states 26 to 28, so a '>' inside them does not end it.
                case 23:
                    while (state == 23) {
                        switch( ch ) {
                            case '>':
                                rawEnd = position;
                                tokenEnd = position - 1;
                                EndDocType();
                                state = 8;
                                break;

                            case '[':
                                state = 28;
                                break;

                            case '"':
                                state = 27;
                                break;

                            case '\'':
                                state = 26;
                                break;

                            default:
                                if (!NextChar(end, ref ch))
                                    return;
                                break;
                        }
                    }
                    break;

                case 28:
                    while (ch != ']') {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    state = 23;
                    break;

                case 26:
                    while (ch != '\'') {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    state = 23;
                    break;

                case 27:
                    while (ch != '"') {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    state = 23;
                    break;

                // Just after '<'. A character that cannot start a name and is not '/', '?' or '!'
                // makes the '<' plain text: text restarts at the '<' and the character is
                // rescanned. In strict mode with validateLessThan this throws 204 instead.
                case 2:
                    elementStart = position - 2;
                    if ((charTypes[ch] & 0x2) == 0 && ch != '/' && ch != '?' && ch != '!') {
                        textStart = position - 2;
                        state = 0;
                        position--;
                        if (!IsLenient() && validateLessThan && buffer[position - 1] == '<')
                            throw new ParseException(204, "Unescaped character < in the XML");
                        break;
                    }
                    state = 1;
                    ScanTagStart(ch, end);
                    break;

                case 1:
                    ScanTagStart(ch, end);
                    break;

                // Between attributes: skips whitespace and '/'. A '>' completes the tag, and
                // FinishStartTag checks whether a '/' came just before it.
                case 3:
                    while ((charTypes[ch] & 0x1) != 0 || ch == '/') {
                        textStart = position;
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    if (ch == '>') {
                        rawEnd = position;
                        textStart = position;
                        FinishStartTag();
                        state = 8;
                    } else {
                        if (!IsLenient() && (charTypes[ch] & 0x2) == 0)
                            throw new ParseException(204, "Invalid character " + ch + " used as the Attribute Name");
                        tokenStart = position - 1;
                        state = 4;
                    }
                    break;

                case 4:
                    ScanAttributeName(ch, end);
                    break;

                // After an attribute name and whitespace: '=' expects a value. '>' or another name
                // ends the attribute with tokenStart equal to tokenEnd, so its value is empty.
                case 5:
                    while ((charTypes[ch] & 0x1) != 0) {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    tokenStart = position - 1;
                    switch( ch ) {
                        case '>':
                            rawEnd = position;
                            tokenEnd = position - 1;
                            EndAttribute();
                            FinishStartTag();
                            state = 8;
                            break;

                        case '=':
                            state = 6;
                            break;

                        default:
                            tokenEnd = position - 1;
                            EndAttribute();
                            tokenStart = position - 1;
                            state = 4;
                            break;
                    }
                    break;

                // After '=': a quote starts a quoted value just past the quote, '&' starts a value
                // that begins with an entity, and any other character starts an unquoted value. A
                // '>' here throws 204 in strict mode.
                case 6:
                    while ((charTypes[ch] & 0x1) != 0) {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    switch (ch) {
                        case '>':
                            if (strictMode) {
                               throw (new ParseException(204, "Invalid XML markup."));
                            }
                            rawEnd = position;
                            tokenEnd = position - 1;
                            EndAttribute();
                            FinishStartTag();
                            state = 8;
                            break;
                        case '\'':
                            state = 11;
                            tokenStart = position;
                            break;
                        case '"':
                            state = 12;
                            tokenStart = position;
                            break;
                        case '&':
                            state = 15;
                            entityStart = position;
                            // prepare for escaped attribute value by restarting the value builder
                            hasEscapedValue = true;
                            valueBuilder.k(0);
                            break;
                        default:
                            tokenStart = position - 1;
                            state = 7;
                            break;
                    }
                    break;

                case 7:
                    ScanUnquotedValue(ch, end);
                    break;

                case 11:
                    ScanQuotedValue(ch, end, '\'', 16);
                    break;

                case 12:
                    ScanQuotedValue(ch, end, '"', 17);
                    break;

                // After "</": when the character after '/' cannot start a name, the characters are
                // rescanned as text.
                case 13:
                    if (buffer[position - 2] == '/' && (charTypes[ch] & 0x2) == 0) {
                        textStart--;
                        state = 0;
                        position--;
                        break;
                    }
                    // Name characters are consumed and tokenEnd marks the name's end;
                    // ScanEndTagClose then waits for the first non-whitespace character.
                    while ((charTypes[ch] & 0x4) != 0) {
                        if (!NextChar(end, ref ch))
                            return;
                    }
                    state = 29;
                    tokenEnd = position - 1;
                    ScanEndTagClose(ch);
                    break;

                case 29:
                    ScanEndTagClose(ch);
                    break;

                // Reached when an end tag's name is followed by something other than whitespace or
                // '>': strict mode throws 204, and otherwise input up to '>' is skipped.
                case 18:
                    if (strictMode) {
                        throw (new ParseException(204, "Invalid XML markup."));
                    }
                    if (ch == '>') {
                        state = 0;
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Skips whitespace after markup. That run is reported as a segment when the next character is
    /// '&lt;' or whitespace is not preserved; otherwise it stays at the start of the following
    /// text.
    /// </summary>
    private void ScanAfterMarkup(char ch, int end) {
        while ((charTypes[ch] & 0x1) != 0) {
            if (!NextChar(end, ref ch))
                return;
        }
        if (ch == '<' || !preserveWhitespace) {
            rawEnd = position - 1;
            textEnd = position - 1;
            tokenStart = position - 1;
            FlushText(1);
        }
        state = 0;
        ScanText(ch, end);
    }

    /// <summary>
    /// A '&amp;' ends the text span before it and enters entity state. A '&lt;' flushes the text
    /// with its trailing whitespace split off and enters tag-start state, giving the tag a new
    /// attributes list unless attributes are collected.
    /// </summary>
    private void ScanText(char ch, int end) {
        while (true) {
            switch (ch) {
                case '&':
                    if (!treatEntityAsText) {
                        textEnd = position - 1;
                        entityStart = position;
                        state = 14;
                        return;
                    }
                    break;

                case '<':
                    rawEnd = position - 1;
                    textEnd = position - 1;
                    tokenStart = position;
                    FlushText(2);
                    state = 2;
                    if (!collectAttributes)
                        attributes = new NodeList();
                    return;

                case '\n':
                    if (normalizeNewlines) {
                        rawEnd = position;
                        textEnd = position;
                        FlushText(3);
                    }
                    break;
            }
            if (!NextChar(end, ref ch))
                return;
        }
    }

    /// <summary>
    /// An entity name is made of name characters and '#'. Text before the '&amp;' is flushed, then
    /// the resolved entity is pushed as text. A terminator other than ';' is stepped back and
    /// textStart decremented with it, so that character begins the next text run.
    /// </summary>
    private void ScanTextEntity(char ch, int end) {
        while ((charTypes[ch] & 0x4) != 0 || ch == '#') {
            if (!NextChar(end, ref ch))
                return;
        }
        rawEnd = position;
        entityEnd = position - 1;
        FlushText(0);
        string s = ResolveEntity(ch);
        textEnd = position;
        PushText(s);
        state = 0;
        if (ch != ';') {
            textStart--;
            position--;
        }
    }

    /// <summary>
    /// The literal text before the '&amp;' and then the resolved entity are passed to
    /// valueBuilder.pd in that order, and scanning returns to the unquoted value. After ';' the
    /// next literal starts past it; otherwise the terminator is rescanned, where whitespace or
    /// '&gt;' can end the value.
    /// </summary>
    private void ScanUnquotedEntity(char ch, int end) {
        while ((charTypes[ch] & 0x4) != 0 || ch == '#') {
            if (!NextChar(end, ref ch))
                return;
        }
        rawEnd = position;
        entityEnd = position - 1;
        string s = ResolveEntity(ch);
        if (tokenEnd > tokenStart)
            valueBuilder.pd(GetTextRange(tokenStart, tokenEnd));
        valueBuilder.pd(s);
        state = 7;
        if (ch != ';')
            position--;
        else
            tokenStart = position;
    }

    /// <summary>
    /// Same steps as for unquoted values, but valueState returns to the single- or double-quoted
    /// state, so only the matching quote ends the value.
    /// </summary>
    private void ScanQuotedEntity(char ch, int end, int valueState) {
        while ((charTypes[ch] & 0x4) != 0 || ch == '#') {
            if (!NextChar(end, ref ch))
                return;
        }
        rawEnd = position;
        entityEnd = position - 1;
        string s = ResolveEntity(ch);
        valueBuilder.pd(GetTextRange(tokenStart, tokenEnd));
        valueBuilder.pd(s);
        tokenStart = tokenEnd = entityEnd;
        state = valueState;
        if (ch != ';')
            position--;
        else
            tokenStart = position;
    }

    /// <summary>
    /// Consumes name characters after '&lt;'. '!' and '?' flush text and enter declaration states,
    /// and '/' directly after '&lt;' enters end-tag state. Inside a script any other tag is
    /// rescanned as text; otherwise the name is recorded and '&gt;' finishes the tag.
    /// </summary>
    private void ScanTagStart(char ch, int end) {
        while ((charTypes[ch] & 0x4) != 0) {
            if (!NextChar(end, ref ch))
                return;
        }
        rawEnd = position;
        switch (ch) {
            case '!':
                tokenStart = position;
                FlushText(0);
                state = 22;
                return;

            case '?':
                tokenStart = position;
                FlushText(0);
                state = 21;
                return;

            case '/':
                if (buffer[position - 2] == '<') {
                    state = 13;
                    tokenStart = position;
                    return;
                }
                break;
        }
        if (inScript) {
            textStart--;
            state = 0;
            position--;
            return;
        }
        tokenEnd = position - 1;
        ReadTagName();
        if (ch == '>') {
            textStart = position;
            FinishStartTag();
            state = 8;
        } else {
            state = 3;
        }
    }

    /// <summary>
    /// A name ends at whitespace, '=', '&gt;' or '/'; '&gt;' and '/' end the attribute with no
    /// value. In strict mode a character that cannot continue a name throws 204.
    /// </summary>
    private void ScanAttributeName(char ch, int end) {
        while (true) {
            bool whitespace = (charTypes[ch] & 0x1) != 0;
            bool acbrack = ch == '>';
            bool acequal = ch == '=';
            bool acslash = ch == '/';

            if (whitespace || acbrack || acequal || acslash) {
                tokenEnd = position - 1;
                ReadAttributeName();

                if (whitespace) {
                    state = 5;
                    tokenStart = position;
                } else if (acequal) {
                    state = 6;
                } else {
                    tokenEnd = position - 1;
                    EndAttribute();
                    if (acbrack) {
                        textStart = position;
                        FinishStartTag();
                        state = 8;
                    } else {
                        // attribute with no value
                        state = 5;
                    }
                }
                return;
            }
            if (!IsLenient() && (charTypes[ch] & 0x4) == 0)
                throw new ParseException(204, "Invalid character " + ch + " used as the Attribute Name");
            if (!NextChar(end, ref ch))
                return;
        }
    }

    /// <summary>
    /// The value ends at whitespace or '&gt;'. A '/' directly before '&gt;' is left out of the
    /// value and makes the element self-closing, so &lt;a b=c/&gt; gives value c and an empty
    /// element.
    /// </summary>
    private void ScanUnquotedValue(char ch, int end) {
        while (true) {
            bool acbrack = ch == '>';
            if (ch == '&') {
                if (!hasEscapedValue) {
                    // prepare for escaped attribute value
                    hasEscapedValue = true;
                    valueBuilder.k(0);
                }
                tokenEnd = position - 1;
                state = 15;
                entityStart = position;
                return;
            }
            if ((charTypes[ch] & 0x1) != 0 || acbrack) {
                tokenEnd = position - 1;
                bool selfClosing = buffer[position - 2] == '/';
                if (acbrack && selfClosing)
                    tokenEnd = position - 2;
                rawEnd = position;
                EndAttribute();
                if (acbrack) {
                    textStart = position;
                    if (selfClosing) {
                        EndEmptyElement();
                    } else {
                        StartElement(false);
                    }
                    state = 8;
                } else {
                    state = 3;
                }
                return;
            }
            if (!NextChar(end, ref ch))
                return;
        }
    }

    /// <summary>
    /// Only the matching quote ends the value, so the other quote kind and '&gt;' are literal
    /// inside it; '&amp;' switches to entityState unless treatEntityAsText is set.
    /// </summary>
    private void ScanQuotedValue(char ch, int end, char quote, int entityState) {
        while (true) {
            if (ch == '&' && !treatEntityAsText) {
                if (!hasEscapedValue) {
                    // prepare for escaped attribute value
                    hasEscapedValue = true;
                    valueBuilder.k(0);
                }
                tokenEnd = position - 1;
                entityStart = position;
                state = entityState;
                return;
            }
            if (ch == quote) {
                tokenEnd = position - 1;
                EndAttribute();
                state = 3;
                return;
            }
            if (!NextChar(end, ref ch))
                return;
        }
    }

    /// <summary>
    /// Whitespace keeps waiting in state 29. The first other character ends the element, and if it
    /// is not '&gt;' the scanner moves to state 18 to skip up to the '&gt;'.
    /// </summary>
    private void ScanEndTagClose(char ch) {
        if ((charTypes[ch] & 0x1) == 0) {
            rawEnd = position;
            EndElement(false);
            state = ch != '>' ? 18 : 8;
        }
    }

    /// <summary>
    /// Copies the shared table the first time this instance changes character classes; later calls
    /// do nothing, because charTypes no longer refers to the shared array.
    /// </summary>
    private void EnsureOwnCharTable() {
        if (charTypes == CharClassTable) {
            charTypes = new byte[CharClassTable.Length];
            ArrayHelper.m(CharClassTable, 0, charTypes, 0, CharClassTable.Length);
        }
    }

    /// <summary>
    /// Like every Notify method, this returns without effect when no handler was given.
    /// </summary>
    public void NotifyText(string text) {
        if (handler != null) {
            handler.AH(text);
        }
    }

    public void NotifyNamespaceDecl(string prefix, string uri) {
        if (handler != null) {
            handler.Gy(prefix, uri);
        }
    }

    public void NotifyEndNamespace(string uri) {
        if (handler != null) {
            handler.AT(uri);
        }
    }

    public void NotifyTextSegment(string text) {
        if (handler != null) {
            handler.AG(text);
        }
    }

    /// <summary>
    /// The handler gets the text in a one-element array; afterwards _buf.k(0) runs and the element,
    /// possibly replaced by the handler, is passed to _buf.pd.
    /// </summary>
    public void NotifyEntity(string name, TextBuilder _buf) {
        if (handler != null) {
            string[] sArr = new string[1];
            sArr[0] = _buf.c();
            handler.GA(name, sArr);
            _buf.k(0);
            _buf.pd(sArr[0]);
        }
    }

    public void NotifyStartElement(string _uri, string _prefix, string _tag, bool _byStack) {
        if (handler != null) {
            handler.QQ(_uri, _prefix, _tag, _byStack);
        }
    }

    public void NotifyEndElement(string _uri, string _prefix, string _tag, bool _byStack) {
        if (handler != null) {
            handler.Qd(_uri, _prefix, _tag, _byStack);
        }
    }

    public void NotifyDeclaredAttribute(string _attr, string val) {
    }

    public void NotifyXmlDecl(string _val) {
        if (handler != null) {
            handler.Ae(_val);
        }
    }

    public void NotifyComment(string _val) {
        if (handler != null) {
            handler.Aj(_val);
        }
    }

    public void NotifyProcessingInstruction(string _name, string _val) {
        if (handler != null) {
            handler.Gi(_name, _val);
        }
    }

    public void NotifyDocType(string _val) {
        if (handler != null) {
            handler.Al(_val);
        }
    }

    /// <summary>
    /// The prefix resolvers call this instead of throwing when bad prefixes are ignored; it hands
    /// the code and message to handler.GT.
    /// </summary>
    public override void RaiseError(int _code, string _msg) {
        if (handler != null) {
            handler.GT(_code, _msg);
        }
    }
}
}
