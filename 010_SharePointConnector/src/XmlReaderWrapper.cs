/*
 * Adapts a ParserEngine to the document and event interfaces used by the operations. Settings,
 * navigation and parsing calls are passed to the engine, and a CryptoException from the engine is
 * rethrown as ConnectionException. Index-based accessors read the engine's attribute, namespace
 * and text-node lists. The virtual On* methods forward events to an optional DocumentParserBase,
 * and subclasses such as PathSearchDocument override them.
 */
using System;
using RSSBus;

#pragma warning disable 1591

namespace SharePointConnector {
//#########################################################################################
/// <summary> A high performance XML Parser adapter. </summary>
internal class XmlReaderWrapper : XmlParserBase, System.IDisposable {
public XmlReaderWrapper() :this((DocumentParserBase)null) {
}
public XmlReaderWrapper(DocumentParserBase handler) :this(handler, null) {
}
/// <summary>
/// A null lexicalHandler makes the wrapper itself the engine's second handler. The setup calls
/// match what SetNamespaceAware(true), SetWhitespaceReporting(true) and SetPath("") do. A
/// CryptoException here is caught, so construction still completes.
/// </summary>
public XmlReaderWrapper(DocumentParserBase handler, object lexicalHandler) {
      this.documentHandler = handler;
      try {
          hlsDomBuilder = new ParserEngine(this, (lexicalHandler == null ? this : lexicalHandler));

          hlsDomBuilder.ke(true);

          hlsDomBuilder.kq(true);

          hlsDomBuilder.ky(true);

          hlsDomBuilder.kh("");
      }
      catch (CryptoException) {
      }
}

      #region "Dispose"

/// <summary>
/// Dispose clears the engine reference, so a second call does nothing.
/// </summary>
public void Dispose() {
  if (hlsDomBuilder != null) {
    hlsDomBuilder.Dispose();
    hlsDomBuilder = null;
  }
}

    #endregion

    //#########################################################################################

  #region "Implementation"

	private ParserEngine hlsDomBuilder = null;
		private DocumentParserBase documentHandler = null;
/// <summary>
/// The handler can be replaced at any time; events after the change go to the new handler.
/// </summary>
public void SetHandler(DocumentParserBase handler) {
  documentHandler = handler;
}

public void SetNamespaceAware(bool value) {
  try {
    hlsDomBuilder.ke(value);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

/// <summary>
/// The attribute accessors take an index from 0 to AttributeCount() - 1 and cast entries of the
/// same engine list.
/// </summary>
public int AttributeCount() {
  return hlsDomBuilder.jb().Count;

}

public string AttributeName(int index) {
  return ((AttributeNode)(hlsDomBuilder.jb()[index])).a();

}

public string AttributeValue(int index) {
  return ((AttributeNode)(hlsDomBuilder.jb()[index])).P();

}

public void SetWhitespaceReporting(bool value) {
  try {
    hlsDomBuilder.ky(value);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

/// <summary>
/// The namespace accessors, including ResultText, index into one engine list bounded by
/// NamespaceCount().
/// </summary>
public int NamespaceCount() {
  return hlsDomBuilder.jg().Count;

}

public string NamespacePrefix(int index) {
  return ((ElementNode)(hlsDomBuilder.jg()[index])).P();

}

public string NamespaceUri(int index) {
  return ((ElementNode)(hlsDomBuilder.jg()[index])).J();

}

public string NamespaceDeclName(int index) {
  return ((ElementNode)(hlsDomBuilder.jg()[index])).c();

}

public string ResultText(int index) {
  return ((ElementNode)(hlsDomBuilder.jg()[index])).l();

}

/// <summary>
/// The text-node accessors share another engine list, bounded by TextNodeCount().
/// </summary>
public int TextNodeCount() {
  return hlsDomBuilder.ja().Count;

}

public string TextNodeName(int index) {
  return ((TextNode)(hlsDomBuilder.ja()[index])).w();

}

public string TextNodeValue(int index) {
  return ((TextNode)(hlsDomBuilder.ja()[index])).s();

}

public string TextNodeType(int index) {
  return ((TextNode)(hlsDomBuilder.ja()[index])).U();

}

public string TextNodePath(int index) {
  return ((TextNode)(hlsDomBuilder.ja()[index])).P();

}

public string CurrentName() {
  return hlsDomBuilder.pl();

}

public string CurrentPrefix() {
  return hlsDomBuilder.pg();

}

public string CurrentValue() {
  return hlsDomBuilder.pa();

}

public string CurrentPath() {
  return hlsDomBuilder.pn();

}

/// <summary>
/// DOMSearch and PathSearchDocument call this before each push and again to restore the earlier
/// path.
/// </summary>
public void SetPath(string xpath) {
  try {
    hlsDomBuilder.kh(xpath);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public string CurrentNamespace() {
  return hlsDomBuilder.pU();

}

public string CurrentLocalName() {
  return hlsDomBuilder.ph();

}

public string CurrentText() {
  return hlsDomBuilder.py();

}

public void Feed(char[] ch, int start, int length) {
  try {
    hlsDomBuilder.U(ch, start, length);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public string ResolveEntity(string attrXpath) {
  try {
    return hlsDomBuilder.kl(attrXpath); 
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public string ApplySetting(string value) {
  try {
    return hlsDomBuilder.w(value);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public void Advance() {
  try {
    hlsDomBuilder.jh();
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public bool TryMove(string file) {
  try {
    return hlsDomBuilder.kf(file);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public void SelectPath(string text) {
  try {
    hlsDomBuilder.kA(text);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public void SelectDocument(string file) {
  try {
    hlsDomBuilder.kN(file);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public void SetRecursive(bool clearCache) {
  try {
    hlsDomBuilder.kD(clearCache);
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

public void Restart() {
  try {
    hlsDomBuilder.jX();
  }
  catch (CryptoException e) {
    throw new ConnectionException(e);
  }
}

//#########################################################################################


public virtual void OnComment(string uri) {
  // Each event is forwarded only when a handler is set; otherwise it is dropped.
  if (documentHandler != null) {
    documentHandler.xN(uri);
  }
}

public virtual void OnProcessingInstruction(string uri) {
  if (documentHandler != null) {
    documentHandler.xf(uri);
  }
}

/// <summary>
/// Virtual so that subclasses can react to element ends directly, as PathSearchDocument does.
/// </summary>
public virtual void OnEndElement(string uri, string localName, string qName, bool bIsRoot) {
  if (documentHandler != null) {
    documentHandler.A(uri, localName, qName, bIsRoot);
  }
}

public virtual void OnText(string uri) {
  if (documentHandler != null) {
    documentHandler.xm(uri);
  }
}

public virtual void OnError(int start, string text) {
  if (documentHandler != null) {
    documentHandler.xH(start, text);
  }
}

public virtual void OnDocumentType(string nodename, string[] attr) {
  if (documentHandler != null) {
    documentHandler.xx(nodename, attr);
  }
}

public virtual void OnEntityReference(string uri) {
  if (documentHandler != null) {
    documentHandler.xY(uri);
  }
}

public virtual void OnEvdeFen(string uri) {
  if (documentHandler != null) {
    documentHandler.xp(uri);
  }
}

public virtual void OnWhitespace(string xsl) {
  if (documentHandler != null) {
    documentHandler.xG(xsl);
  }
}

public virtual void OnNotation(string key, string value) {
  if (documentHandler != null) {
    documentHandler.xd(key, value);
  }
}

/// <summary>
/// Virtual so that subclasses can track element starts themselves, as PathSearchDocument does for
/// depth and sibling counts.
/// </summary>
public virtual void OnStartElement(string uri, string localName, string qName, bool bIsRoot) {
  if (documentHandler != null) {
    documentHandler.W(uri, localName, qName, bIsRoot);
  }
}

public virtual void OnNamespaceDecl(string nodename, string attr) {
  if (documentHandler != null) {
    documentHandler.xA(nodename, attr);
  }
}

  #endregion
}
}
