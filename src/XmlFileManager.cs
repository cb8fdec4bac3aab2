/*
 * Static XML helpers that load an XML text asset from Resources, count and read elements by
 * prefixed name, word-wrap text, and convert a Vector3 to and from space-separated element text,
 * the form Sticker saves.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;

public class XmlFileManager : MonoBehaviour {
	
	const int WrapTextLength = 65;
	
	public static XmlDocument LoadXmlResource(string filename) {
		
		TextAsset xmlTextAsset = Resources.Load(filename) as TextAsset;
		// A missing asset logs an error and returns null, so callers must check the result.
		if (xmlTextAsset == null) {
			Debug.LogError("ERROR: XmlFileManager:LoadFile file '" + filename + "' not found.");
			return null;
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external resources the document refers to are not fetched.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xmlTextAsset.text);
		
		return xmlDoc;
	}
	
	public XmlFileManager ()
	{ 
	}
	
	public static int GetNodeCount(XDocument xmldoc, string prefix, string nodeName) {
		var nodes = xmldoc.Descendants(prefix + nodeName);
		return nodes.Count();
	}
	
	public static string GetNodeAsString(XDocument xmldoc, string prefix, string nodeName, int nodeIndex = 0) {
		
		var nodes = xmldoc.Descendants(prefix + nodeName);
		// ElementAt throws when nodeIndex is past the last match. The text is returned wrapped at
		// 65 characters.
		return WrapText(nodes.ElementAt(nodeIndex).Value, WrapTextLength);
	}
	
	public static string WrapText(string sentence, int maxLength = 10) 
	{
		var stringArray = sentence.Split(' ');
		var sb = new System.Text.StringBuilder();
		string currentLine = string.Empty;
		
		foreach (var word in stringArray) {
		    // With limit 10, "the quick brown fox" becomes "the quick " and "brown fox ". Each
		    // line ends in a space because the check ignores it.
		    if ((currentLine + word).Length > maxLength) {
		        sb.AppendLine(currentLine);
		        currentLine = string.Empty;
		    }
		    currentLine += string.Format("{0} ", word);
		}
		
		if (currentLine.Length > 0) {
		    sb.AppendLine(currentLine);
		}
		
		return sb.ToString();
	}
	
	public static Vector3 GetVector3FromNode(XElement node) {
		string[] v = node.Value.Split(' ');
		// Needs exactly three space-separated parts, otherwise it logs and returns zero. Parts are
		// parsed with the invariant culture, so decimals use a dot in any locale.
		if (v.Length != 3) {
			Debug.LogError("GetVector3FromNode failed for " + node.Name + " : " + node.Value);
			return Vector3.zero;
		}
		return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
	}
	
	public static Vector3 GetVector3FromNode(XmlNode node) {
		string[] v = node.InnerText.Split(' ');
		if (v.Length != 3) {
			Debug.LogError("GetVector3FromNode failed for " + node.Name + " : " + node.InnerText);
			return Vector3.zero;
		}
		return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
	}
	
	public static XmlNode GetNodeFromVector3(XmlDocument xmlDoc, string nodeName, Vector3 vector) {
		
		XmlNode newNode = xmlDoc.CreateNode(XmlNodeType.Element, nodeName, string.Empty);
		// Writes x, y and z in the invariant culture, so (1.5, 0, -2) becomes "1.5 0 -2", the form
		// GetVector3FromNode reads back.
		newNode.InnerText =  string.Empty + vector.x.ToString(CultureInfo.InvariantCulture) + " " + vector.y.ToString(CultureInfo.InvariantCulture) + " " + vector.z.ToString(CultureInfo.InvariantCulture);
		
		return newNode;
	}
	
}
