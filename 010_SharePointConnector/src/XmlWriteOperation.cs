/*
 * Adds one node to an XML document identified by the handle input. The type name is mapped to a
 * numeric node kind, the repeated name, value and namespace inputs are gathered in input order,
 * and all of them are passed to DocumentFactory.q together.
 */
using System;
using System.Management;
using RSSBus;

#pragma warning disable 1591

namespace SharePointConnector {
	//#########################################################################################
	internal class XmlWriteOperation : RSBOperation {
	    public string Info() {
	      return "";
	
	  }
	
	    public void Exec(RSBContext rssbContext) {
	      XmlHandle xml = DocumentFactory.n(rssbContext, rssbContext.GetInput("handle"));
	
	      try {
	        // Type defaults to ELEMENT and is matched uppercased; ELEMENT through RAW map to 1
	        // through 7 in the order listed, and any other name throws before anything is written.
	        string type = StringUtil.IfEmpty(rssbContext.GetInput("type"), "ELEMENT").ToUpper();
	
	        int addtype = -1;
	
	        if (type.Equals("ELEMENT")) {
	          addtype = 1;
	        } else if (type.Equals("ENDELEMENT")) {
	          addtype = 2;
	        } else if (type.Equals("ATTRIBUTE")) {
	          addtype = 3;
	        } else if (type.Equals("STRING")) {
	          addtype = 4;
	        } else if (type.Equals("EVDEFEN")) {
	          addtype = 5;
	        } else if (type.Equals("COMMENT")) {
	          addtype = 6;
	        } else if (type.Equals("RAW")) {
	          addtype = 7;
	        } else {
	          throw new AzureConfigException("Unknown input type.");
	        }
	
	        // Each list keeps input order, and the three lists are passed on even when their
	        // lengths differ.
	        ArnPairList<string> name = new ArnPairList<string>();
			int numin;
			numin = rssbContext.GetInputCount("name");
			for (int i = 0;
			i < numin;
			i++) {
			  name.Add((object)rssbContext.GetInput("name", i));
			}
	
	
	        ArnPairList<string> value = new ArnPairList<string>();
			numin = rssbContext.GetInputCount("value");
			for (int i = 0;
			i < numin;
			i++) {
			  value.Add((object)rssbContext.GetInput("value", i));
			}
	
	
	        ArnPairList<string> namespaces = new ArnPairList<string>();
			numin = rssbContext.GetInputCount("namespace");
			for (int i = 0;
			i < numin;
			i++) {
			  namespaces.Add((object)rssbContext.GetInput("namespace", i));
			}
	
	
	        DocumentFactory.q(xml, addtype, name, value, namespaces);
	      } finally {
	        // xml.q() runs only when no handle input was given, so a caller-supplied handle is
	        // left for later operations. It sits in finally, so it is reached even when an unknown
	        // type throws.
	        if (xml != null && StringUtil.IsNullOrEmpty(rssbContext.GetInput("handle"))) {
	          xml.q();
	        }
	      }
	    }
	}
	//#########################################################################################
}
