/*
 * Loads XML text assets and reads values out of XML nodes, either from an attribute or from a
 * child tag's "value" attribute. The typed getters, GetAttributeAs and GetValueAs, catch every
 * exception and return default(T) instead. So a missing attribute, a missing tag or a failed
 * conversion all give, for example, 0 for int. The string getters GetAttribute and GetValue let
 * those exceptions through.
 */
using System.Xml;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3 {
    public static class XmlUtils {

        public static XmlDocument Load(string filename) {
            // When the resource is absent or is not a TextAsset, the cast yields null and Load
            // returns null.
            var xml = Resources.Load(filename) as TextAsset;
            if (xml == null) {
                return null;
            }

            var doc = new XmlDocument();
            // Trim removes leading whitespace, which would otherwise make LoadXml reject a
            // document that begins with an XML declaration.
            doc.LoadXml(xml.text.Trim());
            return doc;
        }

        public static T GetAttributeAs<T>(XmlNode node, string name) {
            var value = default(T);
            try {
                var attrValue = GetAttribute(node, name);
                value = Utils.ChangeType<T>(attrValue);
            }
            catch { }
            return value;
        }

        public static string GetAttribute(XmlNode node, string name) {
            var attr = node.Attributes[name];
            // A missing attribute makes the indexer return null, and reading .Value on it then
            // throws.
            return attr.Value;
        }

        public static T GetValueAs<T>(XmlNode node, string name) {
            var value = default(T);
            try {
                var nodeValue = GetValue(node, name);
                value = Utils.ChangeType<T>(nodeValue);
            }
            catch { }
            return value;
        }

        /// <summary>
        /// For a node containing &lt;speed value="3"/&gt;, GetValue(node, "speed") returns "3".
        /// </summary>
        public static string GetValue(XmlNode node, string name) {
            return GetAttribute(FindTag(node, name), "value");
        }

        /// <summary>
        /// The name is used as an XPath query relative to the node. Only the first match is
        /// returned, and null comes back when nothing matches.
        /// </summary>
        public static XmlNode FindTag(XmlNode node, string name) {
            var nodes = node.SelectNodes(name);
            if (nodes != null && nodes.Count > 0) {
                return nodes[0];
            }
            return null;
        }
    }
}
