/*
 * Reads and writes a value at the end of a dot-separated path of public fields and properties,
 * starting from a given object. SetValue walks every segment except the last, creating and
 * attaching any intermediate object that is null. A "name:type" segment puts a new instance of the
 * chosen type into a member. Enum and decimal values are converted before the final assignment.
 * GetValue only walks the path, also accepting "name[index]" segments on one-dimensional arrays,
 * and returns the final value without creating anything.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace AlleLio.Reflection
{
	public class UniversalAccessor
	{
		/// <summary>
		/// Example: for "Settings.Mail.Relay", Settings and Mail are read or created in turn, and
		/// Relay is then set on the Mail object.
		/// </summary>
		public static void SetValue(Object startingObject, string objectElementName, Object objectValue)
		{
			if (startingObject == null)
			{
				throw new ArgumentNullException("startingObject");
			}

			if (objectElementName == null)
			{
				throw new ArgumentNullException("objectElementName");
			}

			// Segments are split on '.' only, so a type name inside a segment uses ':' in place of
			// its dots.
			string[] propNames = objectElementName.Split('.');

			object tempObj = startingObject;
			object objIter = null;
			PropertyInfo pi = null;
			FieldInfo fi = null;
			
			for (int i = 0; i < propNames.Length; i++)
			{
                                if (propNames[i].IndexOf(":") == -1)
				{
					pi = tempObj.GetType().GetProperty(propNames[i]);
					fi = tempObj.GetType().GetField(propNames[i]);
				}
				else
				{
					// Example: "Target:MyNs:Foo" becomes "Target.MyNs.Foo". The first dot gives
					// the member name "Target" and the type name "MyNs.Foo". The index is valid in
					// the original string because the replacement keeps its length.
					string newName = propNames[i].Replace(":", ".");
					int separatorIndex = newName.IndexOf(".");
					string typeName = newName.Substring(separatorIndex + 1);
					Type objType = null;
					pi = tempObj.GetType().GetProperty(propNames[i].Substring(0, separatorIndex));
					fi = tempObj.GetType().GetField(propNames[i].Substring(0, separatorIndex));

					object[] atts = null;
					if (pi != null)
					{
						atts = pi.GetCustomAttributes(typeof(XmlElementAttribute), false);
					}
					else if (fi != null)
					{
						atts = fi.GetCustomAttributes(typeof(XmlElementAttribute), false);
					}

					// The type comes from an XmlElement attribute on the member whose ElementName
					// equals the type name; when several attributes match, the last one wins. If
					// none matches, Type.GetType resolves the name. The new instance replaces
					// whatever the member held.
					if (atts != null)
					{
						foreach (object att in atts)
						{
							if (att is XmlElementAttribute)
							{
								XmlElementAttribute elementAttr = att as XmlElementAttribute;
								if (elementAttr.ElementName.CompareTo(typeName) == 0)
								{
									objType = elementAttr.Type;
								}
							}
						}
					}

					if (objType == null)
					{
						objType = System.Type.GetType(typeName);
					}
					
					if (pi != null)
					{
						pi.SetValue(tempObj, System.Activator.CreateInstance(objType), null);
					}
					else if (fi != null)
					{
						fi.SetValue(tempObj, System.Activator.CreateInstance(objType));
					}
				}

				// Only segments before the last are stepped into. The last one's pi and fi are
				// left for the assignment below.
				if (i < propNames.Length - 1)
				{
					if (pi != null || fi != null)
					{
						if (fi != null)
						{
							objIter = fi.GetValue(tempObj);
						}
                        
						if (pi != null)
						{
							if (pi.CanRead)
							{
								objIter = pi.GetValue(tempObj, null);
							}
							else if (i < propNames.Length - 1)
							{
								throw new Exception(propNames[i] + " in " + objectElementName + " is not readable");
							}
						}
					}
					else
					{
						throw new Exception(propNames[i] + " in " + objectElementName + " not found");
					}

					// Instansiate object if not already done.
					if (objIter == null)
					{
						// An array field receives a new one-element array.
						// Activator.CreateInstance needs a public parameterless constructor on the
						// member's type.
						if (fi != null)
						{
							// If not an array.
							if (!fi.FieldType.IsArray)
							{
								// New instance of field class.
								objIter = System.Activator.CreateInstance(fi.FieldType);
								// Attach instance to field.
								fi.SetValue(tempObj, objIter);
							}
							else
							{
								// Get type of array
								Type elementType = fi.FieldType.GetElementType();
								// Create array instance
								Array array = Array.CreateInstance(elementType, 1);
								// Create new object instance
								objIter = System.Activator.CreateInstance(elementType);
								// Set object to first element of array
								array.SetValue(objIter, 0);
								// Connect array to field object
								fi.SetValue(tempObj, array);
							}
						}
						else if(pi != null)
						{
							objIter = System.Activator.CreateInstance(pi.PropertyType);
							
							// A created object that cannot be attached to its owner would be lost,
							// so a read-only property throws here.
							if (pi.CanWrite)
							{
								pi.SetValue(tempObj, objIter, null);
							}
							else
							{
								throw new Exception(propNames[i] + " in " + objectElementName + " can't be connected to its owner(is not writable)");
							}
						}
					}
					else if (fi != null && fi.FieldType.IsArray)
					{
						// An array created by an earlier call: its first element, as when created.
						objIter = (objIter as Array).GetValue(0);
					}
				
					tempObj = objIter;
				}
			}

	
				
			// Enum values are parsed case-sensitively from objectValue.ToString(). Decimals are
			// read with the English number format, so "1.5" means 1.5 whatever the current culture
			// is.
			if (fi != null)
			{
				if (fi.FieldType.IsEnum)
				{
					fi.SetValue(tempObj, Enum.Parse(fi.FieldType, objectValue.ToString(), false));
				}
				else if (fi.FieldType == typeof(decimal))
				{
					System.Globalization.NumberFormatInfo numberFormat = System.Globalization.CultureInfo.CreateSpecificCulture("en").NumberFormat;
					// For a field, text that is not a number, such as "abc", stores 0. The
					// property branch below lets the FormatException through instead.
					decimal decVal = new decimal(0.0);
					try
					{
						decVal = Convert.ToDecimal(objectValue, numberFormat);
					}
					catch (FormatException)
					{
					}
					fi.SetValue(tempObj, decVal);
				}
				else
				{
					fi.SetValue(tempObj, objectValue);
				}
			}
			else if (pi != null)
			{
				if (pi.CanWrite)
				{

					if (pi.PropertyType.IsEnum)
					{
						pi.SetValue(tempObj, Enum.Parse(pi.PropertyType, objectValue.ToString(), false), null);
					}
					else if (pi.PropertyType == typeof(decimal))
					{
						decimal decVal = Convert.ToDecimal(objectValue, System.Globalization.CultureInfo.CreateSpecificCulture("en").NumberFormat);
						pi.SetValue(tempObj, decVal, null);
					}
					else
					{
						pi.SetValue(tempObj, objectValue, null);
					}
				}
				else
				{
					// The message names the last segment of the path.
					throw new Exception(propNames[propNames.GetLength(0) - 1] + " in " + objectElementName + " is not writable");
				}
			}
			else
			{
				throw new Exception(propNames[propNames.GetLength(0) - 1] + " in " + objectElementName + " not found");
			}
		}

		/// <summary>
		/// Returns null when objectElementName is null, without looking at startingObject. Each
		/// segment reads the member's value, taking the property's value when a property of that
		/// name exists. Example: "Items[2].Name" reads the Items array, takes element 2, then
		/// returns its Name.
		/// </summary>
		public static object GetValue(Object startingObject, string objectElementName)
		{
			string[] propNames;
			object tempObj = startingObject;
			object objIter = null;
			PropertyInfo pi = null;
			FieldInfo fi = null;			
            
			if (objectElementName != null)
			{			
				propNames = objectElementName.Split('.');
				
				if (tempObj == null)
				{
					throw new Exception("startingObject is null");
				}

				for (int i = 0; i < propNames.GetLength(0); i++)
				{
					if (i > 0)
					{
						// The null check runs at the start of the next segment, so a null final
						// value is returned and not thrown.
						if (objIter == null)
						{
							throw new Exception(propNames[i] + " in " + objectElementName + " is null");
						}
						else
						{
							tempObj = objIter;
						}
					}

					if (propNames[i].EndsWith("]"))
					{
						// "Items[2]" loses its ']' and splits into "Items" and "2". A segment such
						// as "a[1][2]" splits into three parts and is rejected as not valid.
						string[] objNameIndex = propNames[i].Substring(0, propNames[i].Length - 1).Split('[');
						if (objNameIndex.Length == 2)
						{
							int index = Convert.ToInt32(objNameIndex[1]);
							pi = tempObj.GetType().GetProperty(objNameIndex[0]);
							fi = tempObj.GetType().GetField(objNameIndex[0]);
							if (pi != null || fi != null)
							{
								if (fi != null) 
								{
									objIter = fi.GetValue(tempObj);
								}

								if (pi != null)
								{
									if (pi.CanRead)
									{
										objIter = pi.GetValue(tempObj, null);
									}
									else
									{
										throw new ApplicationException(objNameIndex[0] + " in " + objectElementName + " is not readable");
									}
								}
							}
							else
							{
								throw new ApplicationException(objNameIndex[0] + " in " + objectElementName + " not found");
							}
							// Indexing anything other than a one-dimensional array gives null,
							// which makes the next segment throw, or is returned when it is the
							// last one.
							if (objIter is Array && objIter.GetType().GetArrayRank() == 1)
							{
								objIter = (objIter as Array).GetValue(index);
							}
							else
							{
								// Unsupported type
								objIter = null;
							}
						}
						else
						{
							throw new ApplicationException("objectElementName not valid");
						}
					}
					else
					{
						pi = tempObj.GetType().GetProperty(propNames[i]);
						fi = tempObj.GetType().GetField(propNames[i]);

						if (pi != null || fi != null)
						{
							if (fi != null) 
							{
								objIter = fi.GetValue(tempObj);
							}
						
							if (pi != null)
							{
								if (pi.CanRead)
								{
									objIter = pi.GetValue(tempObj, null);
								}
								else
								{
									throw new Exception(propNames[i] + " in " + objectElementName + " is not readable");
								}
							}
						}
						else
						{
							throw new Exception(propNames[i] + " in " + objectElementName + " not found");
						}
					}
				}
			}

			return objIter;
		}
	}
}
