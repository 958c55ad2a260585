/*
 * Base document that stores its source key and configures the parser for namespace-aware XPath
 * use; DOMSearch compares that key to decide whether a stored document can be reused.
 */
using System;
using System.Management;
using RSSBus;

#pragma warning disable 1591

namespace SharePointConnector {
	//#########################################################################################
	/// <summary> A high performance XML Parser adapter. </summary>
	internal class XmlDocumentBase : XmlReaderWrapper, DomDocument {
	protected internal string SourceKey = null;
	public XmlDocumentBase(string id, bool preserveWhitespace) {
	        this.SourceKey = id;

	        SetNamespaceAware(true);
	    ApplySetting("ResolveXPathOnSet=False");
	    ApplySetting("PreserveWhitespace=" + StringUtil.Yz(preserveWhitespace));
	  }
	
	
	#region "Public Implementation" 
	/// <summary>
	/// Returns ResultText of the first namespace entry for which StringSlicer.b accepts xpath and
	/// that entry's prefix; returns null for an empty xpath or when no entry matches.
	/// </summary>
	public string FindPrefixValue(string xpath) {
		if (StringUtil.IsNullOrEmpty(xpath)) {
			return null;
		}

		int size = NamespaceCount();
		for (int i = 0; i < size; i++) {
			if (StringSlicer.b(xpath, this.NamespacePrefix(i))) {
				return this.ResultText(i);
			}
		}

		return null;
	}

	
	/// <summary>
	/// Uses an exact, case-sensitive string comparison; a document without a key never matches.
	/// </summary>
	public bool IsSource(string id) {
	  return this.SourceKey != null && this.SourceKey.Equals(id);
	
	}
	#endregion
	
	//#########################################################################################
	}
}
