/*
 * Models an Android manifest as one application element plus a list of uses-permission entries,
 * and writes them into an XmlDocument. ToXmlElement puts the manifest's own attributes and
 * properties on the given element, then appends the application child and one uses-permission
 * child per entry, in list order. Permission lookups compare names exactly and case-sensitively.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class AndroidManifest : AN_BaseTemplate
{
	private AN_ApplicationTemplate application;

	private List<AN_PropertyTemplate> permissions;

	public AN_ApplicationTemplate Application => application;

	public List<AN_PropertyTemplate> Permissions => permissions;

	public AndroidManifest()
	{
		application = new AN_ApplicationTemplate();
		permissions = new List<AN_PropertyTemplate>();
	}

	public override void ToXmlElement(XmlDocument document, XmlElement element)
	{
		AddAttributesToXml(document, element, this);
		AddPropertiesToXml(document, element, this);
		XmlElement xmlElement = document.CreateElement("application");
		application.ToXmlElement(document, xmlElement);
		element.AppendChild(xmlElement);
		foreach (AN_PropertyTemplate item in Permissions)
		{
			XmlElement xmlElement2 = document.CreateElement("uses-permission");
			item.ToXmlElement(document, xmlElement2);
			element.AppendChild(xmlElement2);
		}
	}

	public bool HasPermission(string name)
	{
		foreach (AN_PropertyTemplate item in Permissions)
		{
			if (item.Name.Equals(name))
			{
				return true;
			}
		}
		return false;
	}

	public void RemovePermission(string name)
	{
		while (HasPermission(name))
		{
			// Each pass removes only the first match and breaks at once, because changing the list
			// during foreach would throw; the while loop then rescans until no entry with that
			// name is left.
			foreach (AN_PropertyTemplate item in Permissions)
			{
				if (item.Name.Equals(name))
				{
					RemovePermission(item);
					break;
				}
			}
		}
	}

	public void AddPermission(AN_PropertyTemplate permission)
	{
		permissions.Add(permission);
	}

	public void RemovePermission(AN_PropertyTemplate permission)
	{
		// List.Remove drops only the first equal entry and does nothing if none is present.
		permissions.Remove(permission);
	}

	public void AddPermission(string name)
	{
		// Only this overload skips names already present; AddPermission(AN_PropertyTemplate) appends
		// duplicates.
		if (!HasPermission(name))
		{
			AN_PropertyTemplate permission = new AN_PropertyTemplate("uses-permission");
			permission.Name = name;
			AddPermission(permission);
		}
	}
}
