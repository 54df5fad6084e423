using System;
using System.Collections;
using System.Text;
using System.Xml;

namespace AlleLio.Base
{

	public class XiConfigXmlNode : XmlElement
	{
		public XiConfigXmlNode(XmlNode node)
			: this(node, false)
		{
		}

		/// <summary>
		/// Without replace the element lives in a new XmlDocument, so edits stay local until
		/// WriteToNode copies them onto a node.
		/// </summary>
		public XiConfigXmlNode(XmlNode node, bool replace)
			: base(node.Prefix, node.LocalName, node.NamespaceURI, replace ? node.OwnerDocument : new XmlDocument())
		{
			// Assigning InnerXml reparses the markup in this node's owner document, so the
			// children are new nodes and the source keeps its own.
			this.InnerXml = node.InnerXml;

			// Copies of the attributes, made in this node's document, so the source keeps its own.
			foreach (XmlAttribute attrib in node.Attributes)
			{
				this.Attributes.Append((XmlAttribute)OwnerDocument.ImportNode(attrib, true));
			}

			// Only with replace does this node share the source's document, which ReplaceChild
			// needs; a source without a parent is left where it is.
			if (replace && node.ParentNode != null)
			{
				node.ParentNode.ReplaceChild(this, node);
			}
		}

		/// <summary>
		/// The string is parsed in a throwaway document, and its root is then copied into another
		/// new document because replace is false.
		/// </summary>
		public XiConfigXmlNode(string configNodeOuterXml)
			: this(CreateNodeFromString(configNodeOuterXml))
		{
		}

		internal XiConfigXmlNode(string prefix, string lname, string nsuri, XmlDocument doc)
			: base(prefix, lname, nsuri, doc)
		{ }

		/// <summary>
		/// Returns null when xPath matches nothing. Otherwise it appends an element holding an
		/// empty configSections under the match and returns a detached copy, so edits to the result
		/// reach xmlDocument only through WriteToNode.
		/// </summary>
		public static XiConfigXmlNode Create(XmlDocument xmlDocument, string elementName, string xPath)
		{
			XmlNode mainNode = xmlDocument.SelectSingleNode(xPath);
			if (mainNode is null)
				return null;
			XmlNode elementNode = xmlDocument.CreateElement(elementName);
			elementNode.InnerXml = "<configSections></configSections>";
			mainNode.AppendChild(elementNode);
			return new XiConfigXmlNode(elementNode);
		}

		static XmlNode CreateNodeFromString(string configNodeOuterXml)
		{
			XmlDocument temp = new XmlDocument();
			temp.LoadXml(configNodeOuterXml);
			return temp.DocumentElement;
		}

		/// <summary>
		/// RemoveAll clears the target's children and its attributes before the copy. Skipping self
		/// matters because clearing would otherwise wipe the content before it is copied. The
		/// target keeps its own element name.
		/// </summary>
		public void WriteToNode(XmlNode node)
		{
			if (this == node)
			{
				return;
			}

			node.RemoveAll();
			node.InnerXml = InnerXml;

			foreach (XmlAttribute attrib in this.Attributes)
			{
				node.Attributes.Append((XmlAttribute)node.OwnerDocument.ImportNode(attrib, true));
			}
		}

		public XmlNode CreateNode(string name)
		{
			return OwnerDocument.CreateElement(name);
		}

		#region section handling

		/// <summary>
		/// GetChildElement creates configSections when it is absent. Names are not checked, so
		/// adding the same name twice gives two section entries.
		/// </summary>
		public void AddSectionDeclaration(string name, string type)
		{
			XmlNode declarations = GetChildElement("configSections");

			XmlNode nodeSection = OwnerDocument.CreateElement("section");
			XmlAttribute attrName = OwnerDocument.CreateAttribute("name");
			XmlAttribute attrType = OwnerDocument.CreateAttribute("type");

			attrName.Value = name;
			attrType.Value = type;

			nodeSection.Attributes.Append(attrName);
			nodeSection.Attributes.Append(attrType);

			declarations.AppendChild(nodeSection);
		}

		/// <summary>
		/// Adds the declaration, then an empty direct child named after the section, and returns
		/// that child.
		/// </summary>
		public XmlNode AddSection(string name, string type)
		{
			AddSectionDeclaration(name, type);

			XmlNode nodeSection = OwnerDocument.CreateElement(name);
			AppendChild(nodeSection);

			return nodeSection;
		}

		public void RemoveConfigSections()
		{
			if (this["configSections"] != null)
			{
				this.RemoveChild(this["configSections"]);
			}
		}

		/// <summary>
		/// Names are collected first so every declared section can be removed before the
		/// declarations themselves are cleared. A missing configSections is created, so the method
		/// ends with an empty one.
		/// </summary>
		public void ClearConfigSections()
		{
			ArrayList nodes = new ArrayList();

			if (this["configSections"] == null)
			{
				AppendElement("configSections");
			}

			if (this["configSections"].HasChildNodes)
			{
				foreach (XmlNode section in this["configSections"].ChildNodes)
				{
					string sectionName = section.Attributes["name"].Value;
					nodes.Add(sectionName);
				}
			}

			foreach (string name in nodes)
			{
				if (name != null)
				{
					// The indexer returns only the first child with that name, so the loop repeats
					// until none is left.
					while (this[name] != null)
					{
						this.RemoveChild(this[name]);
					}
				}
			}

			this["configSections"].RemoveAll();
		}

		/// <summary>
		/// Uses string.CompareTo, a culture-sensitive comparison, and only matches entries in
		/// configSections, not the section elements themselves.
		/// </summary>
		public bool SectionExists(string sectionName)
		{

			if (this["configSections"] != null)
			{
				foreach (XmlNode sectionNode in this["configSections"].ChildNodes)
				{
					if (sectionNode.Attributes["name"].Value.CompareTo(sectionName) == 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		#endregion

		#region further XML methods

		/// <summary>
		/// The first child element with that name is returned, and an empty one is appended when
		/// there is none. An exception from the indexer also leads to appending.
		/// </summary>
		public XmlNode GetChildElement(string name)
		{
			XmlNode ret;
			try
			{
				ret = this[name];
				if (ret == null)
				{
					ret = AppendElement(name);
				}
			}
			catch
			{
				ret = AppendElement(name);
			}
			return ret;
		}

		public XmlNode AppendElement(string name)
		{
			XmlNode ret = OwnerDocument.CreateElement(name);
			AppendChild(ret);
			return ret;
		}

		/// <summary>
		/// Only the root's name, namespace and inner content carry over; the root's attributes are
		/// dropped.
		/// </summary>
		public XmlNode AppendElementFromOuterXml(string outerXml)
		{
			XmlDocument temp = new XmlDocument();
			temp.LoadXml(outerXml);

			XmlNode newNode = OwnerDocument.CreateElement(temp.DocumentElement.Name, temp.DocumentElement.NamespaceURI);
			newNode.InnerXml = temp.DocumentElement.InnerXml;

			AppendChild(newNode);
			return newNode;
		}


		public XmlAttribute AppendAttribute(string name, string attributeValue)
		{
			XmlAttribute attribute = OwnerDocument.CreateAttribute(name);
			attribute.Value = attributeValue;

			this.Attributes.Append(attribute);

			return attribute;
		}


		/// <summary>
		/// A null array stores an empty element, so GetBinary then returns an empty array rather
		/// than null; null means the element is missing. For example, bytes 1,2,3 are stored as
		/// "AQID".
		/// </summary>
		public void SetBinary(string elementName, byte[] data)
		{
			if (data is null)
				SetValue(elementName, null);
			else
				SetValue(elementName, Convert.ToBase64String(data));
		}

		public byte[] GetBinary(string elementName)
		{
			string strValue = GetValue(elementName);
			if (strValue is null)
				return null;
			else if (strValue == string.Empty)
				return new byte[] { }; // empty
			else
				return Convert.FromBase64String(strValue);
		}

		/// <summary>
		/// elementName is first tried as XPath. If nothing matches, it is split at '/' and each
		/// missing step is created as an element. For example, "db/port" on an empty node creates
		/// db and then port.
		/// </summary>
		public void SetValue(string elementName, string nodeValue)
		{
			if (elementName is null || elementName.Length == 0)
				throw new ArgumentNullException("elementName must not be null or empty!");

			if (nodeValue is null)
				nodeValue = string.Empty;

			XmlNode nodeElement = SelectSingleNode(elementName);
			if (nodeElement is null)
			{
				string[] subelements = elementName.Split(new char[] { '/' });
				XmlNode node = this;
				foreach (string elem in subelements)
				{
					nodeElement = node.SelectSingleNode(elem);
					if (nodeElement is null)
					{
						nodeElement = node.OwnerDocument.CreateElement(elem);
						node.AppendChild(nodeElement);
					}
					node = nodeElement;
				}
			}

			// A base64 marker of an earlier value would make GetValue decode the new one.
			if (nodeElement is XmlElement)
				((XmlElement)nodeElement).RemoveAttribute("encoding");

			// inhalt einfügen.
			if (nodeValue.IndexOf(">") == -1) // xml reserved zeichen >
			{
				nodeElement.InnerText = nodeValue;
			}
			else
			{
				// Clearing first leaves the CDATA section or base64 text as the only content.
				nodeElement.InnerText = string.Empty; // vorherigen Inhalt löschen

				// "]]>" would end a CDATA section early, so a value such as "a]]>b" goes to base64
				// instead.
				if (nodeValue.IndexOf("]]>") == -1) // darf nicht in cdata-section auftreten.
				{
					XmlCDataSection cdatanode = this.OwnerDocument.CreateCDataSection(nodeValue);
					nodeElement.AppendChild(cdatanode);
				}
				else // oufff!
				{
					// binary encoding (sloooow)
					XmlAttribute nodeAttrib = OwnerDocument.CreateAttribute("encoding");
					nodeAttrib.Value = "base64";
					nodeElement.Attributes.Append(nodeAttrib);
					// UTF-8 bytes are base64 encoded here, which GetValue reverses when it finds
					// the encoding attribute.
					byte[] data = Encoding.UTF8.GetBytes(nodeValue);
					nodeElement.InnerText = Convert.ToBase64String(data);
				}
			}
		}

		/// <summary>
		/// An existing element loses its old children, and each value becomes a Value child. A null
		/// entry in nodeValues throws at IndexOf.
		/// </summary>
		public void SetArray(string elementName, string[] nodeValues)
		{
			if (elementName is null || elementName.Length == 0)
				throw new ArgumentNullException("elementName must not be null or empty!");

			if (nodeValues is null)
				nodeValues = new string[] { };

			XmlNode nodeElement = SelectSingleNode(elementName);
			if (nodeElement is null)
			{
				string[] subelements = elementName.Split(new char[] { '/' });
				XmlNode node = this;
				foreach (string elem in subelements)
				{
					nodeElement = node.SelectSingleNode(elem);
					if (nodeElement is null)
					{
						nodeElement = node.OwnerDocument.CreateElement(elem);
						node.AppendChild(nodeElement);
					}
					node = nodeElement;
				}
			}
			else
			{
				nodeElement.InnerXml = ""; // alte subelemente löschen
			}

			foreach (string nodeValue in nodeValues)
			{
				XmlNode valuenode = nodeElement.AppendChild(OwnerDocument.CreateElement("Value"));

				// inhalt einfügen.
				if (nodeValue.IndexOf(">") == -1) // xml reserved zeichen >
				{
					valuenode.InnerText = nodeValue;
				}
				else
				{
					if (nodeValue.IndexOf("]]>") == -1) // darf nicht in cdata-section auftreten.
					{
						XmlCDataSection cdatanode = OwnerDocument.CreateCDataSection(nodeValue);
						// The Value wrapper is swapped for a bare CDATA section, which GetArray's
						// CDATA branch reads back in the same position.
						valuenode.ParentNode.ReplaceChild(cdatanode, valuenode);
					}
					else // oufff!
					{
						// binary encoding (sloooow)
						XmlAttribute nodeAttrib = OwnerDocument.CreateAttribute("encoding");
						nodeAttrib.Value = "base64";
						valuenode.Attributes.Append(nodeAttrib);
						byte[] data = System.Text.Encoding.UTF8.GetBytes(nodeValue);
						valuenode.InnerText = Convert.ToBase64String(data);
					}
				}
			}
		}

		/// <summary>
		/// Writes plain decimal, for example -42 as "-42", the form GetIntValue parses.
		/// </summary>
		public void SetIntValue(string elementName, int nodeValue)
		{
			SetValue(elementName, Convert.ToString(nodeValue, 10));
		}


		/// <summary>
		/// Returns null for a missing path and an empty string for an empty element. An element
		/// holding CDATA falls through to InnerText, which includes the CDATA text; the CDATA
		/// branch applies only when the path selects the section itself.
		/// </summary>
		public string GetValue(string elementName)
		{
			XmlNode node = SelectSingleNode(elementName);
			if (node is null)
				return null;
			// node vorhanden
			if (node.NodeType == XmlNodeType.CDATA)
			{
				return ((XmlCDataSection)node).Data;
			}
			// normales element
			if (node.Attributes["encoding"] != null && node.Attributes["encoding"].Value.CompareTo("base64") == 0)
			{
				byte[] bytes = Convert.FromBase64String(node.InnerText);
				return Encoding.UTF8.GetString(bytes);
			}
			return node.InnerText;
		}


		/// <summary>
		/// A missing element gives null, and an element without children gives an empty array.
		/// Every child is read whatever its name.
		/// </summary>
		public string[] GetArray(string elementName)
		{
			XmlNode node = SelectSingleNode(elementName);
			if (node is null)
				return null;
			if (node.HasChildNodes)
			{
				var al = new ArrayList();
				foreach (XmlNode subnode in node.ChildNodes)
				{
					if (subnode.NodeType == XmlNodeType.CDATA)
					{
						al.Add(((XmlCDataSection)subnode).Data);
					}
					else if (subnode.Attributes["encoding"] != null && subnode.Attributes["encoding"].Value.CompareTo("base64") == 0)
					{
						byte[] bytes = Convert.FromBase64String(subnode.InnerText);
						al.Add(Encoding.UTF8.GetString(bytes));
					}
					else
					{
						al.Add(subnode.InnerText);
					}
				}

				return (string[])al.ToArray(typeof(string));
			}
			return new string[] { };
		}

		/// <summary>
		/// Throws when the value is missing and also when it is not a decimal Int32. For example,
		/// "12a" fails, and "3000000000" overflows.
		/// </summary>
		public int GetIntValue(string elementName)
		{
			string s = GetValue(elementName);
			if (s is null)
				throw new Exception("Der Wert von " + elementName + " wurde nicht in der Konfiguration gespeichert.");
			try
			{
				return Convert.ToInt32(s, 10);
			}
			catch (Exception)
			{
				throw new Exception("Der Wert von " + elementName + " ist fehlerhaft. Es wird eine dezimale ganze Zahl erwartet");
			}
		}

		/// <summary>
		/// Lower-casing and trimming make " TRUE " read as true; anything else but true or false
		/// throws.
		/// </summary>
		public bool GetBoolValue(string elementName)
		{
			string s = GetValue(elementName);
			if (s is null)
				throw new Exception("Der Wert von " + elementName + " wurde nicht in der Konfiguration gespeichert.");
			s = s.ToLower();
			s = s.Trim();
			if (s.CompareTo("true") == 0)
			{
				return true;
			}
			else if (s.CompareTo("false") == 0)
			{
				return false;
			}
			else
				throw new Exception("Der Wert von " + elementName + " ist fehlerhaft. Es wird 'true' oder 'false' erwartet.");
		}

		public void SetBoolValue(string elementName, bool boolValue)
		{
			if (boolValue)
			{
				SetValue(elementName, "true");
			}
			else
			{
				SetValue(elementName, "false");
			}
		}

		#endregion

	}
}
