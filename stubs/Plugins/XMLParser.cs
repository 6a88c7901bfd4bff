// Replacement for the XML parser plugin the book shelf uses: turns a document into nested Hashtables, parsed by System.Xml.
using System.Collections;
using System.Xml;

public class XMLNode : Hashtable
{
}

public class XMLParser
{
    public XMLNode Parse(string content)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(content);
        XMLNode root = new XMLNode();
        Add(root, document.DocumentElement);
        return root;
    }

    private static void Add(XMLNode parent, XmlElement element)
    {
        XMLNode node = new XMLNode();
        foreach (XmlAttribute attribute in element.Attributes)
        {
            node["@" + attribute.Name] = attribute.Value;
        }
        string text = string.Empty;
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child is XmlElement)
            {
                Add(node, (XmlElement)child);
            }
            else if (child is XmlText || child is XmlCDataSection)
            {
                text += child.Value;
            }
        }
        node["_text"] = text;

        UnityScript.Lang.Array siblings = parent[element.Name] as UnityScript.Lang.Array;
        if (siblings == null)
        {
            siblings = new UnityScript.Lang.Array();
            parent[element.Name] = siblings;
        }
        siblings.Push(node);
    }
}
