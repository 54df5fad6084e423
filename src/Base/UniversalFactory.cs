using System;
using System.Collections;
using System.Configuration;
using System.Reflection;
using System.Security.Permissions;

namespace AlleLio.Base
{
	/// <summary>
	/// Fabric-pattern implemenation for AlleLio concrete objects.
	/// </summary>
	public class UniversalFactory
	{
		/// <summary>
		/// Creates an object using the AssemblyQualifiedName e.g.
		/// "AlleLio.XiObjects.LeafNode, Libs/XiObjects".
		/// </summary>
		/// <param name="assemblyQualifiedName">The complete name including version.</param>
		/// <returns>Returns the created object, null if an error occured.</returns>
		public static object CreateObject(string assemblyQualifiedName)
		{
			try
			{
				// Every failure, including a type that cannot be resolved or created, is swallowed
				// here and turned into null.
				return UniversalFactory.CreateObject(FindType(assemblyQualifiedName));
			}
			catch
			{}
			return null;
		}
		
		/// <summary>
		/// Creates the object corresponding to the parameter objectType by using the
		/// Activator parameters
		/// </summary>
		/// <param name="objectType">Specifies the object that should be created</param>
		/// <returns>The created object, null if failed.</returns>
		[SecurityPermission(SecurityAction.Demand, Unrestricted=true)]
		public static object CreateObject(Type objectType)
		{
			try
			{
				if (objectType == null)
					return null;

				return Activator.CreateInstance(objectType);
			}
			catch(Exception ex)
			{
				// On a null type the method has already returned, so objectType is non-null here
				// and FullName is safe to use.
				throw new Exception("Could not create " + objectType.FullName + ".", ex);
			}
		}


		/// <summary>
		/// Creates an object using the AssemblyQualifiedName e.g.
		/// "AlleLio.XiObjects.LeafNode, Libs/XiObjects".
		/// </summary>
		/// <param name="assemblyQualifiedName">The complete name including version.</param>
		/// <param name="constructorArgument">One string constructor argument.</param>
		/// <returns>Returns the created object, null if an error occured.</returns>
		public static object CreateObject(string assemblyQualifiedName, string constructorArgument)
		{
			try
			{
				return UniversalFactory.CreateObject(FindType(assemblyQualifiedName), constructorArgument);
			}
			catch
			{}
			return null;
		}
		
		/// <summary>
		/// Creates the object corresponding to the parameter objectType by using the
		/// Activator parameters
		/// </summary>
		/// <param name="objectType">Specifies the object that should be created</param>
		/// <param name="constructorArgument">One string constructor argument.</param>
		/// <returns>The created object, null if failed.</returns>
		[SecurityPermission(SecurityAction.Demand, Unrestricted=true)]
		public static object CreateObject(Type objectType, string constructorArgument)
		{
			try
			{
				if (objectType == null)
					return null;

				// The argument goes to Activator.CreateInstance as its only element, so the type
				// needs a public constructor that accepts one string.
				return Activator.CreateInstance(objectType, new object[] {constructorArgument});
			}
			catch(Exception ex)
			{
				throw new Exception("Could not create " + objectType.FullName + ".", ex);
			}
		}

		/// <summary>
		/// Creates the sectionhandler corresponding to the parameter objectType by
		/// using the Create method of Type.
		/// </summary>
		/// <param name="sectionHandlerType">Specifies the IConfigurationSectionHandler that should be created</param>
		/// <returns>The created object.</returns>
		public static IConfigurationSectionHandler CreateSectionHandler(string sectionHandlerType)
		{
			try
			{
				// Failures are wrapped with the type string; unlike CreateObject, this method
				// never returns null.
				return (IConfigurationSectionHandler)Activator.CreateInstance(FindType(sectionHandlerType));
			}
			catch (Exception e)
			{
				throw new Exception("Konnte den ConfigurationSectionHandler " + sectionHandlerType + " nicht erstellen.", e);
			}
		}

		/// <summary>
		/// Removes the second part of the full name of a .Net type that deals how to load the
		/// type. Versionnumbers etc can be removed by this version.
		/// </summary>
		/// <param name="typeString">The string that contains the typename followed by the string
		/// that specifies how to load the type.</param>
		/// <returns>The string without the loadinginformation.</returns>
		private static string RemoveVersion(string typeString)
		{
			// Splits on every comma, so a culture or public key part stays as its own entry.
			ArrayList fullnameParts = new ArrayList(typeString.Split(new char[] {','}));
			int versionpart = -1;
			for(int i = 0;  i < fullnameParts.Count; i ++)
			{
				// Only the first part that starts with "version=" is removed, ignoring case and
				// surrounding spaces.
				if((fullnameParts [i] as string).Trim().ToLower().StartsWith("version="))
				{
					versionpart = i;
					break;
				}
			}
			if(versionpart >= 0)
			{
				fullnameParts.RemoveAt(versionpart);
			}
			else 
				return typeString;
							
			string appendedstring = fullnameParts[0] as string;
			for(int i = 1;  i < fullnameParts.Count; i ++)
			{
				appendedstring += ", " + fullnameParts[i]?.ToString();						
			}
			return appendedstring;
		}

		/// <summary>
		/// Removes the first part of the full name of a .Net type that defines the
		/// typename. The remained part is the return of this function.
		/// </summary>
		/// <param name="fullName">The string that contains the typename followed by the string
		/// that specifies how to load the type.</param>
		/// <returns>The string without the type.</returns>
		private static string RemoveType(string fullName)
		{
			if(fullName == null)
				return fullName;

			int i = fullName.IndexOf(',');
			// A comma as the last character, or no comma at all, leaves the whole string in place.
			if(i >= 0 && i < fullName.Length - 1)
				return fullName.Substring(i + 1).Trim();

			return fullName;
		}

		/// <summary>
		/// Removes the first part of the full name of a .Net type that defines the
		/// remainer of the information. Comparable to RemoveType but returns the
		/// first part.
		/// </summary>
		/// <param name="fullName">The string that contains the typename followed by the string
		/// that specifies how to load the type.</param>
		/// <returns>The string that only contains the typename.</returns>
		private static string GetType(string fullName)
		{
			if(fullName == null)
				return fullName;

			return fullName.Split(new char[] {','})[0].Trim();
		}

		/// <summary>
		/// Loads the Type corresponding to the fullname definition in the
		/// assembly.
		/// </summary>
		/// <param name="fullName">The string that contains the typename followed by the string
		/// that specifies how to load the type.</param>
		private static System.Type FindType(string fullName)
		{
			try
			{
				// First attempt: load the assembly by the full display name after the first comma
				// and resolve the type with case-sensitive lookup, throwing if it is not found.
				return Assembly.Load(RemoveType(fullName)).GetType(GetType(fullName), true, false);
			}
			catch
			{}
			// Fallback: drop the version and load by partial name, so another installed version of
			// the assembly can still satisfy the request.
			return Assembly.LoadWithPartialName(RemoveType(RemoveVersion(fullName))).GetType(GetType(fullName), true, false);
		}
	}
}
