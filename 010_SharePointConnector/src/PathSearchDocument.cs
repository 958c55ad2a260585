/*
 * Matches a simple element path while the XML is parsed, without running a DOM query. Run resets
 * the per-level arrays, installs this object as "_xml", selects the source as a file or as text,
 * and calls Advance. The element callbacks then track the depth, each level's element name and its
 * position among siblings. When an element at the full path depth closes with all names matching,
 * an indexed path is built, set on the document and pushed as an item with xpath and xname.
 */
using System;
using System.Management;
using RSSBus;

#pragma warning disable 1591

namespace SharePointConnector {
	//#########################################################################################
	/// <summary> A high performance XML Parser adapter. </summary>
	internal sealed class PathSearchDocument : XmlDocumentBase {
	public PathSearchDocument(string id, bool preserveWhitespace, string[] pathele) :base(id, preserveWhitespace) {
	    this.pathElements = pathele;
	
	 }
	
	      #region "Private Members"
	
	  private RSBContext context = null;
	  private string[] pathElements = null;
	private string[] elementNames = null;
	private int[] elementCounts = null;
	private int[] matchCounts = null;
	private PathBuilder pathBuilder = new PathBuilder();
	private bool recurse = false;
	private int depth = 0;
	#endregion
	
	      #region "Simple XML implementation --------------------------------"
	  
	  public void Run(RSBContext rssbContext, object parserObject, bool recurse, bool isXmlFile) {
	    this.context = rssbContext;
	    this.recurse = recurse;
	
	    int size = pathElements.Length;
	
	    this.elementNames = new String[size];
	    // One extra slot is needed because OnStartElement clears elementCounts[depth + 1] even at
	    // the deepest tracked level.
	    this.elementCounts = new int[size + 1];
	    this.matchCounts = new int[size];
	
	    elementCounts[0] = matchCounts[0] = 0;
	    this.depth = 0;
	
	    try {
	      rssbContext.SetObject("_xml", this);
	
	      if (isXmlFile) {
	        SelectDocument(this.SourceKey);
	      } else {
	        SelectPath(this.SourceKey);
	      }
	
	      Advance();
	
	    } finally {
	      rssbContext.SetObject("_xml", parserObject);
	    }
	  }
	
	  //StartElement Event
	  public override void OnStartElement(string uri, string localName, string qName, bool bIsRoot) {
	    // Elements deeper than the path only change depth; they are not recorded.
	    if (depth < this.pathElements.Length) {
	      this.elementNames[depth] = qName;
	
	      // elementCounts[depth] becomes the 1-based position of this element among its siblings,
	      // and the child counter restarts at 0.
	      elementCounts[depth]++;
	      elementCounts[depth + 1] = 0;
	
	      // Without recurse, matchCounts records how many elements at each level carried the
	      // expected name.
	      if (!this.recurse && qName.Equals(this.pathElements[depth])) {
	        matchCounts[depth]++;
	      }
	    }
	
	    depth++;
	  }
	
	  public override void OnEndElement(string uri, string localName, string qName, bool bIsRoot) {
	    // This check runs before depth is decremented, so depth equals the path length only when
	    // an element at the target level closes.
	    if (this.IsMatch()) {
	      pathBuilder.D(0);
	      pathBuilder.mA('/');
	
	      // For /a/b over <a><b/><b/></a>, the pushes carry "/[1]/[1]/" and then "/[1]/[2]/".
	      for (int j = 0; j < this.pathElements.Length; j++) {
	        pathBuilder.mA('[').mA((object)elementCounts[j]).mA("]/");
	      }
	
	      string xpath = pathBuilder.ToString();
	
	      this.SetPath(xpath);
	
	      try {
	        this.context.SetOutput("xpath", xpath);
	        this.context.SetOutput("xname", qName);
	
	        this.context.PushItem();
	      } catch (System.Exception e) {
	        // Exceptions from item consumers are rethrown as a plain Exception built with
	        // StringUtil.Td.
	        throw new System.Exception(StringUtil.Td(e));
	      } finally {
	        this.SetPath(xpath);
	      }
	
	      this.SetRecursive(false);
	    }
	
	    this.depth--;
	  }
	
	  private bool IsMatch() {
	    if (this.depth != pathElements.Length) {
	      return false;
	    }
	
	    for (int j = 0; j < pathElements.Length; j++) {
	      // Every level must match by name. Without recurse, each non-final level also needs a
	      // matchCounts value of at most 1, so once a second same-named element appears at such a
	      // level, no later element matches.
	      if (!(pathElements[j].Equals(elementNames[j]) && ((this.recurse || j >= pathElements.Length - 1) || (matchCounts[j] <= 1)))) {
	        return false;
	      }
	    }
	
	    return true;
	  }
	
		#endregion
	}
}
