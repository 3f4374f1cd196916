// Stand-in for the XML parser the game's code calls (no served package has its API): a node
// of a parsed document, over System.Xml.Linq. node["@name"] is an attribute's value.
using System.Collections.Generic;
using System.Xml.Linq;

public class XMLNode
{
    private readonly XElement element;

    private XMLNode(XElement element)
    {
        this.element = element;
    }

    /// <summary>The root element of a document.</summary>
    public static XMLNode Parse(string xml)
    {
        return new XMLNode(XDocument.Parse(xml).Root);
    }

    public object this[string key]
    {
        get
        {
            XAttribute attribute = key.StartsWith("@") ? element.Attribute(key.Substring(1)) : null;
            return attribute == null ? null : attribute.Value;
        }
    }

    /// <summary>The child elements of a name.</summary>
    public List<XMLNode> GetNodeList(string name)
    {
        List<XMLNode> nodes = new List<XMLNode>();
        foreach (XElement child in element.Elements(name))
        {
            nodes.Add(new XMLNode(child));
        }
        return nodes;
    }
}
