using System;
using System.Collections.Generic;
using System.Xml;

public class AndroidManifest : ManifestElement
{
	private ApplicationElement application;

	private List<PermissionEntry> permissions;

	public ApplicationElement Application => application;

	public List<PermissionEntry> Permissions => permissions;

	public AndroidManifest()
	{
		application = new ApplicationElement();
		permissions = new List<PermissionEntry>();
	}

	public override void ToXmlElement(XmlDocument document, XmlElement element)
	{
		AddAttributesToXml(document, element, this);
		AddPropertiesToXml(document, element, this);
		// The application child is appended before all uses-permission elements.
		XmlElement xmlElement = document.CreateElement("application");
		application.ToXmlElement(document, xmlElement);
		element.AppendChild(xmlElement);
		foreach (PermissionEntry item in Permissions)
		{
			XmlElement xmlElement2 = document.CreateElement("uses-permission");
			item.ToXmlElement(document, xmlElement2);
			element.AppendChild(xmlElement2);
		}
	}

	public bool HasPermission(string name)
	{
		foreach (PermissionEntry item in Permissions)
		{
			// Exact, case-sensitive name match.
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
			// Removing from the list inside the foreach would break its enumeration, so each pass
			// removes one match, breaks out, and the outer loop rescans until no duplicates
			// remain.
			foreach (PermissionEntry item in Permissions)
			{
				if (item.Name.Equals(name))
				{
					RemovePermission(item);
					break;
				}
			}
		}
	}

	public void AddPermission(PermissionEntry permission)
	{
		permissions.Add(permission);
	}

	public void RemovePermission(PermissionEntry permission)
	{
		permissions.Remove(permission);
	}

	public void AddPermission(string name)
	{
		// Only this overload skips names already present; AddPermission(PermissionEntry) appends
		// duplicates.
		if (!HasPermission(name))
		{
			PermissionEntry permission = new PermissionEntry("uses-permission");
			permission.Name = name;
			AddPermission(permission);
		}
	}
}
