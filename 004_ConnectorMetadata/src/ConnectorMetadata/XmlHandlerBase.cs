using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Text;
using System.Xml;

namespace ConnectorMetadata
{
    /// <summary>
    /// Walks an XML part element by element, calling OnStartElement and OnEndElement. While an
    /// element is open its attributes read through W or N, and u gives the text read since it
    /// opened. R starts copying the raw XML of what follows; K stops and returns it.
    /// </summary>
    internal abstract class XmlHandlerBase
    {
        private XmlReader reader;
        private readonly StringBuilder text = new StringBuilder();
        private StringBuilder capture;
        private int captureDepth = -1;

        protected internal abstract void OnStartElement(string xmlns_uri, string localname, string qname, bool EMPTY_ELEMENT);

        protected internal abstract void OnEndElement(string xmlns_uri, string localname, string qname, bool EMPTY_ELEMENT);

        public void Parse(TextReader input)
        {
            using (reader = XmlReader.Create(input, new XmlReaderSettings { IgnoreWhitespace = false, DtdProcessing = DtdProcessing.Prohibit }))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            bool empty = reader.IsEmptyElement;
                            if (capture != null) capture.Append(StartTag(empty));
                            text.Length = 0;
                            OnStartElement(reader.NamespaceURI, reader.LocalName, reader.Name, empty);
                            if (empty) OnEndElement(reader.NamespaceURI, reader.LocalName, reader.Name, true);
                            break;
                        case XmlNodeType.EndElement:
                            OnEndElement(reader.NamespaceURI, reader.LocalName, reader.Name, false);
                            if (capture != null && reader.Depth >= captureDepth) capture.Append("</").Append(reader.Name).Append('>');
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.SignificantWhitespace:
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.CDATA:
                            text.Append(reader.Value);
                            if (capture != null) capture.Append(System.Security.SecurityElement.Escape(reader.Value));
                            break;
                    }
                }
            }
            reader = null;
        }

        private string StartTag(bool empty)
        {
            StringBuilder tag = new StringBuilder("<").Append(reader.Name);
            if (reader.MoveToFirstAttribute())
            {
                do tag.Append(' ').Append(reader.Name).Append("=\"").Append(System.Security.SecurityElement.Escape(reader.Value)).Append('"');
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            return tag.Append(empty ? "/>" : ">").ToString();
        }

        /// <summary>An attribute of the open element, or null.</summary>
        protected string GetAttribute(string name)
        {
            return reader == null ? null : reader.GetAttribute(name);
        }

        /// <summary>The text read since the last element opened.</summary>
        protected string GetText()
        {
            return text.ToString();
        }

        /// <summary>Starts copying the raw XML inside the open element.</summary>
        protected void StartCapture()
        {
            capture = new StringBuilder();
            captureDepth = reader == null ? 0 : reader.Depth + 1;
        }

        /// <summary>Stops copying and returns what was copied.</summary>
        protected string EndCapture()
        {
            string result = capture == null ? null : capture.ToString();
            capture = null;
            captureDepth = -1;
            return result;
        }
    }
}
