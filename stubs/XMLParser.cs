// Stand-in for XMLParser, XMLNode and XMLNodeList, a community XML helper: a small working replacement
// written from the game's calls. A node is a table with "_name", "_text" and one list per child tag;
// System.Xml does the reading.
using System.Collections;
using System.Xml;

public class XMLNode : Hashtable
{
}

public class XMLNodeList : ArrayList
{
}

public class XMLParser
{
    /// <summary>
    /// The returned node stands for the document: its lists hold the top-level elements.
    /// </summary>
    public XMLNode Parse(string content)
    {
        var doc = new XmlDocument();
        doc.LoadXml(content);
        var root = new XMLNode();
        root["_name"] = string.Empty;
        root["_text"] = string.Empty;
        AddChild(root, doc.DocumentElement);
        return root;
    }

    static void AddChild(XMLNode parent, XmlElement element)
    {
        var node = new XMLNode();
        node["_name"] = element.Name;
        node["_text"] = string.Empty;
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child is XmlElement)
                AddChild(node, (XmlElement)child);
            else if (child is XmlText || child is XmlCDataSection)
                node["_text"] = (string)node["_text"] + child.Value;
        }
        if (!parent.ContainsKey(element.Name))
            parent[element.Name] = new XMLNodeList();
        ((XMLNodeList)parent[element.Name]).Add(node);
    }
}
