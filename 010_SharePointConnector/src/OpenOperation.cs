/*
 * Implements two operations over XML documents held by DocumentFactory handles. The open operation
 * checks mode and source, opens a document from a URI or from literal text, and outputs its
 * handle. The DOM search operation resolves an XPath against a document. It reuses the document
 * stored under "_xml" when that document came from the same source, streams simple element paths
 * through PathSearchDocument, and otherwise opens a temporary handle, pushes one item per matching
 * path and closes the handle. Both search routes put the previous "_xml" object back before
 * returning.
 */
using System;
using RSSBus;

#pragma warning disable 1591

namespace SharePointConnector {
//#########################################################################################
internal class OpenOperation : RSBOperation {
    public string Info() {
      return "";

  }

    public void Exec(RSBContext rssbContext) {
      string uri = rssbContext.GetInput("uri");
      string text = rssbContext.GetInput("text");
      string handle = null;
      // Mode defaults to READ when empty and is compared uppercased, so "write" is accepted as
      // WRITE.
      string mode = StringUtil.IfEmpty(rssbContext.GetInput("mode"), "READ").ToUpper();

      if (!mode.Equals("READ") && !mode.Equals("WRITE")) {
        throw new RSBException("Open", "Open requires Mode to be READ or WRITE");
      }

      if (StringUtil.IsNullOrEmpty(uri) && StringUtil.IsNullOrEmpty(text)) {
        throw new RSBException("Open", "URI or Text must be supplied.");
      }

      // A URI takes precedence: when both uri and text are given, text is ignored. The first
      // argument to DocumentFactory.w is 1 for a READ URI, 2 for a WRITE URI and 3 for literal
      // text; DOMSearch uses the same codes.
      if (!StringUtil.IsNullOrEmpty(uri)) {
        int m  = (mode.Equals("READ") ? 1 : 2);
        handle = DocumentFactory.w(m, rssbContext.GetInput("uri"), rssbContext.GetInput("schemafile"), rssbContext);
      } else if (!StringUtil.IsNullOrEmpty(text)) {
        handle = DocumentFactory.w(3, text, rssbContext.GetInput("schemafile"), rssbContext);
      }

      // One output item carrying the handle is pushed; other operations, such as the XML write
      // operation, take it back as their handle input.
      rssbContext.SetOutput("handle", handle);

      rssbContext.PushItem();
    }
}

//#########################################################################################

//#########################################################################################
internal class DomSearchOperation : RSBOperation {
    public string Info() {
      return "";

  }

    public void Exec(RSBContext rssbContext) {
      string xpath = rssbContext.GetInput("xpath");

      if (StringUtil.IsNullOrEmpty(xpath)) {
        throw new RSBException("DOMSearch", "XPath required by DOMSearch operation");
      }

      String handle = null;
      // recursenodes defaults to false and is passed both to the streaming parser and to
      // DomHelper.b.
      bool recurse = StringUtil.PA(rssbContext.GetInput("recursenodes"), false);
      // The document left by an earlier call is kept as previousXml so the finally blocks below
      // can restore it.
      object previousXml = rssbContext.GetObject("_xml");
      DomDocument xml = (DomDocument)previousXml;

      string uri  = rssbContext.GetInput("uri");
      string text = rssbContext.GetInput("text");

      if (!StringUtil.IsNullOrEmpty(uri)) {
        // The stored document is reused only when its SourceKey equals this uri exactly; otherwise
        // a fresh source is prepared.
        if (xml == null || !(xml).IsSource(uri)) {
          PathSearchDocument parser = CreatePathSearch(rssbContext, uri);

          if (parser != null) {
            // The streaming parser pushes its own items, so the method returns without opening a
            // handle.
            parser.Run(rssbContext, previousXml, recurse, true);
            return;
          }

          // A handle opened here is temporary and is closed in the outer finally block.
          handle = DocumentFactory.w(1, uri, rssbContext.GetInput("schemafile"), rssbContext);
          xml    = DocumentFactory.q(rssbContext, handle);
        }
      } else if (!StringUtil.IsNullOrEmpty(text)) {
        if (xml == null || !(xml).IsSource(text)) {
          PathSearchDocument parser = CreatePathSearch(rssbContext, text);

          if (parser != null) {
            parser.Run(rssbContext, previousXml, recurse, false);
            return;
          }

          handle = DocumentFactory.w(3, text, rssbContext.GetInput("schemafile"), rssbContext);
          xml    = DocumentFactory.q(rssbContext, handle);
        }
      } else {
        // With neither uri nor text, the search runs against the document already stored under
        // "_xml".
        if (xml == null) {
          throw new RSBException("DOMSearch", "Unable to find XML object, make sure the file has been loaded.");
        }
      }

      try {
        // For a borrowed document the current path is remembered, so each match can move the
        // cursor and then put it back; a freshly opened document is returned to the root.
        string xmlWorkingPath = (handle == null ? xml.CurrentPath() : "/");

        ArnPairList<string> result = DomHelper.b(xml, xpath, recurse);

        rssbContext.SetObject("_xml", xml);

        try {
          // Each pushed item sees the document positioned at the match, because "_xml" points to
          // it and its path is moved before PushItem.
          for (int i = 0; i < result.U(); i++) {
            xml.SetPath(result.s(i));

            rssbContext.SetOutput("xpath", result.s(i));
            rssbContext.SetOutput("xname", xml.CurrentName());

            rssbContext.PushItem();

            if (xmlWorkingPath != null) {
              xml.SetPath(xmlWorkingPath);
            }
          }
        } finally {
          if (xmlWorkingPath != null) {
            xml.SetPath(xmlWorkingPath);
          }

          // Restoring previousXml means a search leaves its caller's document in place.
          rssbContext.SetObject("_xml", previousXml);
        }
      } finally {
        if (handle != null) {
          DocumentFactory.b(handle);
        }
      }
    }

    /// <summary>
    /// Returns a streaming parser only for simple absolute element paths; any other path yields
    /// null and the caller falls back to the DOM route.
    /// </summary>
    private static PathSearchDocument CreatePathSearch(RSBContext rssbContext, string xml) {
      string xpath = rssbContext.GetInput("xpath");

      if (!StringUtil.IsNullOrEmpty(xpath)) {
        // The path must start with '/', contain another '/' after index 1, and have no predicates
        // or attributes. For "/a/b" LastIndexOf('/') is 2, so it qualifies; for "/a" it is 0, so
        // null is returned.
        if ((xpath[0] == '/') && (xpath.LastIndexOf('/') > 1) && (xpath.IndexOf('[') < 0) && (xpath.IndexOf('@') < 0)) {
          string[] pathele = StringUtil.wF(StringSlicer.P(xpath, 1), true, '/');

          // The text after the leading '/' is split by StringUtil.wF on '/'; fewer than two
          // resulting elements also gives null.
          if (pathele != null && pathele.Length > 1) {
            return new PathSearchDocument(xml, StringUtil.PA(rssbContext.GetInput("preservewhitespace"), false), pathele);
          }
        }
      }

      return null;
    }
}
}
