/*
 * Reads the Facebook SDK version string through reflection over loaded assemblies and types,
 * falling back to "Undefined" when nothing is found, and parses its first dot-separated part as a
 * major version number.
 */
using System;
using System.Reflection;

public class ReflectedValueLookup
{
	public const int UndefinedCode = 0;

	public const string UndefinedLabel = "Undefined";

	public static string SdkVersionText
	{
		get
		{
			string result = "Undefined";
			// The loop stops at the first assembly that defines both types, even if the version
			// lookup inside it yields nothing.
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type attributeType = assembly.GetType("Facebook.FBBuildVersionAttribute");
				Type facebookType = assembly.GetType("Facebook.IFacebook");
				if (facebookType != null && attributeType != null)
				{
					MethodInfo method = attributeType.GetMethod("GetVersionAttributeOfType", BindingFlags.Static | BindingFlags.Public);
					if (method != null)
					{
						object attribute = method.Invoke(null, new object[]
						{
							facebookType
						});
						PropertyInfo versionProperty = attributeType.GetProperty("SdkVersion");
						if (attribute != null && versionProperty != null)
						{
							string version = versionProperty.GetValue(attribute, null) as string;
							if (version != null)
							{
								result = version;
							}
						}
					}
					break;
				}
			}
			// This runs after the assembly scan, so a Build value found here replaces any version
			// found above.
			Type sdkVersionType = Type.GetType("Facebook.Unity.FacebookSdkVersion");
			if (sdkVersionType != null)
			{
				PropertyInfo buildProperty = sdkVersionType.GetProperty("Build", BindingFlags.Static | BindingFlags.Public);
				if (buildProperty != null)
				{
					result = (string)buildProperty.GetValue(null, null);
				}
			}
			return result;
		}
	}

	public static int SdkMajorVersion
	{
		get
		{
			string text = ReflectedValueLookup.SdkVersionText;
			int result = 0;
			// XOR with true negates the check, so this returns 0 when the text equals "Undefined".
			if (!(text.Equals("Undefined") ^ true))
			{
				return result;
			}
			// For example, "7.9.4" splits into "7", "9" and "4" and yields 7; a non-numeric first
			// part makes Convert throw, and the empty catch leaves the result at 0.
			try
			{
				string[] array = text.Split(new char[]
				{
					'.'
				});
				result = Convert.ToInt32(array[0]);
			}
			catch (Exception)
			{
			}
			return result;
		}
	}
}
