/*
 * Wraps an XmlDocument that loads the given file when constructed, then answers XPath queries with
 * the first matching node, that node's text, or its child nodes.
 */
using System.Xml;

namespace NorlaDor
{
    public class XmlFiles : XmlDocument
    {
        private string _xmlFileName;
        public string XmlFileName { get { return _xmlFileName; } set { _xmlFileName = value; } }
        public XmlFiles(string xmlFile)
        {
            XmlFileName = xmlFile;
            this.Load(xmlFile);
        }
        public XmlNode FindNode(string xPath)
        {
            return this.SelectSingleNode(xPath);
        }
        public string GetNodeValue(string xPath)
        {
            // With no match SelectSingleNode returns null, so reading InnerText throws;
            // GetNodeList behaves the same way.
            XmlNode foundNode = this.SelectSingleNode(xPath);
            return foundNode.InnerText;
        }
        public XmlNodeList GetNodeList(string xPath)
        {
            return this.SelectSingleNode(xPath).ChildNodes;
        }
    }
}
