/*
 * \file XmlTool.cs
 * \brief Contains definition of XmlTool class.
 */
using System.Collections.Generic;
using System.Globalization;

/*! \class XmlTool
 *  \brief Reads an XML document into a tree of XmlNode (element name, attributes, child elements).
 */
public class XmlTool
{
	/*! \fn XmlNode Parse(string i_Xml)
	 * \brief Parses a document and returns its root element.
	 */
	public static XmlNode Parse(string i_Xml)
	{
		System.Xml.XmlDocument vDoc = new System.Xml.XmlDocument();
		vDoc.LoadXml(i_Xml);
		return new XmlNode(vDoc.DocumentElement);
	}

	public class XmlNode
	{
		private System.Xml.XmlElement m_Element;

		public XmlNode(System.Xml.XmlElement i_Element)
		{
			m_Element = i_Element;
		}

		public string GetName()
		{
			return m_Element.Name;
		}

		/*! \brief The attribute's value, or null when the element has none of that name. */
		public string GetAttribute(string i_Name)
		{
			return m_Element.HasAttribute(i_Name) ? m_Element.GetAttribute(i_Name) : null;
		}

		public float GetAttributeAsFloat(string i_Name)
		{
			return float.Parse(GetAttribute(i_Name), CultureInfo.InvariantCulture);
		}

		public bool GetAttributeAsBool(string i_Name)
		{
			return bool.Parse(GetAttribute(i_Name));
		}

		/*! \brief The first child element of that name, or null. */
		public XmlNode GetChild(string i_Name)
		{
			foreach (System.Xml.XmlNode vChild in m_Element.ChildNodes)
			{
				if (vChild is System.Xml.XmlElement && vChild.Name == i_Name)
				{
					return new XmlNode((System.Xml.XmlElement)vChild);
				}
			}
			return null;
		}

		public List<XmlNode> GetChildList()
		{
			List<XmlNode> vList = new List<XmlNode>();
			foreach (System.Xml.XmlNode vChild in m_Element.ChildNodes)
			{
				if (vChild is System.Xml.XmlElement)
				{
					vList.Add(new XmlNode((System.Xml.XmlElement)vChild));
				}
			}
			return vList;
		}
	}
}
